namespace com.sytelor
{
    /// <summary>
    /// Abbreviations of the three supported languages.
    /// </summary>
    public enum LanguageType
    {
        zh,
        en,
        es,
    }
}
