// Stand-in for the game's Facebook sign-in wrapper (FacebookUnity.FacebookManager): there is no
// network, so a login signs nobody in, and a logout leaves nobody signed in.
using UnityEngine;

namespace FacebookUnity
{
    public class FacebookManager : MonoBehaviour
    {
        private static FacebookManager manager;

        public static FacebookManager instance
        {
            get
            {
                if (manager == null)
                {
                    GameObject go = new GameObject("FacebookManager");
                    DontDestroyOnLoad(go);
                    manager = go.AddComponent<FacebookManager>();
                }
                return manager;
            }
        }

        public void LoginFacebook()
        {
            Debug.Log("Facebook: login failed, no network; nobody is signed in");
        }

        public void LogoutFacebook()
        {
            Debug.Log("Facebook: nobody is signed in");
        }
    }
}
