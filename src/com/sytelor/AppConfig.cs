using System.Text.Json;
using UnityEngine;

namespace com.sytelor
{
    public static class AppConfig
    {
        /// <summary>
        /// The server's address, read each time from the settings file (Resources/Settings).
        /// </summary>
        public static string ServerUrl
        {
            get
            {
                using (JsonDocument settings = JsonDocument.Parse(Resources.Load<TextAsset>("Settings").text))
                    return settings.RootElement.GetProperty("server").GetString();
            }
        }
    }
}
