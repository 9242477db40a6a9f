// Stand-in for the parts of the Facebook SDK for Unity that src/Facebook/Unity/AccessToken.cs needs:
// the MiniJSON serializer, the LoginResult keys and the seconds-since-epoch helper.
using System;
using System.Collections;
using System.Globalization;
using System.Text;

namespace Facebook.Unity
{
    public class LoginResult
    {
        public const string AccessTokenKey = "access_token";
        public const string ExpirationTimestampKey = "expiration_timestamp";
        public const string PermissionsKey = "permissions";
        public const string UserIdKey = "user_id";
    }

    public static class Utilities
    {
        static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static long TotalSeconds(this DateTime dateTime) { return (long)(dateTime - Epoch).TotalSeconds; }
    }
}

namespace Facebook.MiniJSON
{
    public static class Json
    {
        public static string Serialize(object obj)
        {
            StringBuilder builder = new StringBuilder();
            Write(builder, obj);
            return builder.ToString();
        }

        static void Write(StringBuilder b, object value)
        {
            switch (value)
            {
                case null: b.Append("null"); break;
                case string s: WriteString(b, s); break;
                case bool flag: b.Append(flag ? "true" : "false"); break;
                case char c: WriteString(b, c.ToString()); break;
                case float f: b.Append(f.ToString("R", CultureInfo.InvariantCulture)); break;
                case double d: b.Append(d.ToString("R", CultureInfo.InvariantCulture)); break;
                case IConvertible n when value.GetType().IsPrimitive || value is decimal:
                    b.Append(n.ToString(CultureInfo.InvariantCulture)); break;
                case IDictionary dict:
                    b.Append('{');
                    bool first = true;
                    foreach (DictionaryEntry entry in dict)
                    {
                        if (!first) b.Append(',');
                        first = false;
                        WriteString(b, entry.Key.ToString());
                        b.Append(':');
                        Write(b, entry.Value);
                    }
                    b.Append('}');
                    break;
                case IEnumerable list:
                    b.Append('[');
                    bool head = true;
                    foreach (object item in list)
                    {
                        if (!head) b.Append(',');
                        head = false;
                        Write(b, item);
                    }
                    b.Append(']');
                    break;
                default: WriteString(b, value.ToString()); break;
            }
        }

        static void WriteString(StringBuilder b, string s)
        {
            b.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': b.Append("\\\""); break;
                    case '\\': b.Append("\\\\"); break;
                    case '\b': b.Append("\\b"); break;
                    case '\f': b.Append("\\f"); break;
                    case '\n': b.Append("\\n"); break;
                    case '\r': b.Append("\\r"); break;
                    case '\t': b.Append("\\t"); break;
                    default:
                        if (c < ' ') b.Append("\\u").Append(((int)c).ToString("x4"));
                        else b.Append(c);
                        break;
                }
            }
            b.Append('"');
        }
    }
}
