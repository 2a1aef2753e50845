/*
 * Reports the active localization language as a short code, and the device's system language as
 * one of Chinese, English or Spanish. Each property falls back to English when the language is not
 * one of those three or no instance exists.
 */
using com.sytelor;
using UnityEngine;

namespace com.sytelor
{
    public class LanguageManager : Singleton<LanguageManager>
    {
        public string CurrentLanguageAbbr
        {
            get
            {
                if (null != Instance)
                {
                    // Matches on the localization's language name, so any name other than these
                    // three yields en.
                    switch (Lean.LeanLocalization.CurrentLanguage)
                    {
                        case "Chinese":
                            return LanguageType.zh.ToString();
                        case "English":
                            return LanguageType.en.ToString();
                        case "Spanish":
                            return LanguageType.es.ToString();
                    }
                    return LanguageType.en.ToString();
                }
                return LanguageType.en.ToString();
            }
        }
        public string SystemLanguage
        {
            get
            {
                if (null != LanguageManager.Instance)
                {
                    switch (Application.systemLanguage)
                    {
                        // All three Chinese variants collapse to the single Chinese name.
                        case UnityEngine.SystemLanguage.ChineseSimplified:
                        case UnityEngine.SystemLanguage.ChineseTraditional:
                        case UnityEngine.SystemLanguage.Chinese:
                            return UnityEngine.SystemLanguage.Chinese.ToString();
                        case UnityEngine.SystemLanguage.English:
                            return UnityEngine.SystemLanguage.English.ToString();
                        case UnityEngine.SystemLanguage.Spanish:
                            return UnityEngine.SystemLanguage.Spanish.ToString();
                    }
                    // Any other system language, such as French, reports as English.
                    return UnityEngine.SystemLanguage.English.ToString();
                }
                return UnityEngine.SystemLanguage.English.ToString();
            }
        }
    }
}
