/// <summary>
/// LocalizationsProvider subclass with an empty body; all behaviour comes from the base class.
/// </summary>
public class EmptyLocalizationsProvider : LocalizationsProvider {}
