using System.IO;
using System.Text.Json;
using UnityEngine;

namespace com.sytelor
{
    /// <summary>
    /// Saved credentials. The session keeps what was typed; the file keeps the password only when
    /// 'remember' was on.
    /// </summary>
    public class LoginInfo
    {
        public string Account { get; set; }
        public string Password { get; set; }
        public bool KeepPassword { get; set; }

        static LoginInfo _session;

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "LoginInfo.json"); }
        }

        public static LoginInfo Read()
        {
            if (_session != null)
                return _session;

            if (!File.Exists(FilePath))
                return new LoginInfo { Account = string.Empty, Password = string.Empty };

            return JsonSerializer.Deserialize<LoginInfo>(File.ReadAllText(FilePath));
        }

        public static void Save(string account, string password, bool keepPassword)
        {
            _session = new LoginInfo { Account = account, Password = password, KeepPassword = keepPassword };

            LoginInfo stored = new LoginInfo { Account = account, Password = keepPassword ? password : string.Empty, KeepPassword = keepPassword };
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(stored));
        }

        /// <summary>
        /// Ends the session's copy, so the next Read comes from the file.
        /// </summary>
        public static void Clear()
        {
            _session = null;
        }
    }
}
