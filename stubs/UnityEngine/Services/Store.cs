// Stand-in for the Unity Channel store service (UnityEngine.Store): initializes, login answers "not connected".
namespace UnityEngine.Store
{
    public class AppInfo
    {
        public string appId, appKey, clientId, clientKey;
        public bool debug;
    }

    public class UserInfo
    {
    }

    public interface ILoginListener
    {
        void OnInitialized();
        void OnLoginFailed(string message);
    }

    public static class StoreService
    {
        public static void Initialize(AppInfo appInfo, ILoginListener listener)
        {
            Debug.Log("[StoreService] Initialize " + (appInfo != null ? appInfo.appId : ""));
            if (listener != null) listener.OnInitialized();
        }

        public static void Login(ILoginListener listener)
        {
            Debug.Log("[StoreService] Login: not connected");
            // Login always fails here with "not connected", while the real store service attempts
            // a sign-in.
            if (listener != null) listener.OnLoginFailed("not connected");
        }
    }
}
