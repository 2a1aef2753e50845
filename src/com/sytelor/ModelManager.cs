using System;
using System.Collections.Generic;

namespace com.sytelor
{
    /// <summary>
    /// The app's data service: the session, and the data the views ask for, answered through callbacks
    /// on the main thread.
    /// </summary>
    public static partial class ModelManager
    {
        /// <summary>
        /// Raised when the session ends; every shown view but the login view deletes itself on it.
        /// </summary>
        public static event Action onLogoutEvent;

        /// <summary>
        /// Logs in; a success saves the credentials (the password only when keepPassword is on).
        /// </summary>
        public static void OnLogin(string account, string password, bool keepPassword, Action<KeyValuePair<bool, TokenResponseModel>> callback)
        {
            ModelInfo.GetToken(account, password, keyValue =>
            {
                if (keyValue.Key && keyValue.Value != null)
                    LoginInfo.Save(account, password, keepPassword);
                callback(keyValue);
            }, false);
        }

        /// <summary>
        /// Ends the session; unless the app is quitting the login view shows again.
        /// </summary>
        public static void OnLogout(bool isQuit)
        {
            ModelInfo.OnLogout(keyValue => { });
            LoginInfo.Clear();
            if (onLogoutEvent != null)
                onLogoutEvent();

            if (!isQuit)
                ViewManager.ShowView(ViewName.LoginView);
        }
    }
}
