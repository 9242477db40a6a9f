/*
 * Bundles a token string, user id, expiration time and permissions, plus a static slot for the
 * current token, and serializes them into a JSON object of strings under keys taken from
 * LoginResult. The constructor validates all four inputs before assigning any; setters are
 * internal, so only code in the same assembly can change them afterward.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.MiniJSON;

namespace Facebook.Unity
{
    public class AccessToken
    {
        public AccessToken(
            string tokenString,
            string userId,
            DateTime expirationTime,
            IEnumerable<string> permissions)
        {
            if (string.IsNullOrEmpty(tokenString))
            {
                throw new ArgumentNullException("tokenString");
            }

            if (string.IsNullOrEmpty(userId))
            {
                throw new ArgumentNullException("userId");
            }

            // default(DateTime) is DateTime.MinValue, so only that exact value counts as
            // unassigned; any other time, even one already past, is accepted.
            if (expirationTime == default(DateTime))
            {
                throw new ArgumentException("Expiration time is unassigned");
            }

            if (permissions == null)
            {
                throw new ArgumentNullException("permissions");
            }

            this.TokenString = tokenString;
            this.ExpirationTime = expirationTime;
            this.Permissions = permissions;
            this.UserId = userId;
        }

        public static AccessToken CurrentAccessToken { get; internal set; }

        public string TokenString { get; internal set; }

        public DateTime ExpirationTime { get; internal set; }

        public IEnumerable<string> Permissions { get; internal set; }

        public string UserId { get; internal set; }

        internal string ToJson()
        {
            var dict = new Dictionary<string, string>();
            // With permissions {"a","b"} this stores "a,b", and an empty sequence stores an empty
            // string; all values are strings, so the timestamp is written as text.
            dict[LoginResult.PermissionsKey] = string.Join(
                ",",
                this.Permissions.ToArray());
            dict[LoginResult.ExpirationTimestampKey] = Utilities.TotalSeconds(this.ExpirationTime).ToString();
            dict[LoginResult.AccessTokenKey] = this.TokenString;
            dict[LoginResult.UserIdKey] = this.UserId;

            return Json.Serialize(dict);
        }
    }
}
