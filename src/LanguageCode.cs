/// <summary>
/// Languages of the localization. NONE (the default) means the system language is used;
/// DEBUG shows the keys.
/// </summary>
public enum LanguageCode
{
    NONE,
    EN,
    RU,
    DE,
    FR,
    PT,
    ES,
    JA,
    DEBUG
}
