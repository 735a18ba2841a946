/// <summary>
/// Pass-through: neither encrypts nor decrypts. The save file and the bundled data files are
/// plain text; both methods return the text unchanged.
/// </summary>
public static class Encrypting
{
    public static string Encrypt(string text)
    {
        return text;
    }

    public static string Decrypt(string text)
    {
        return text;
    }
}
