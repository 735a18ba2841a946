/// <summary>
/// A key-value store of ints, floats, strings and bools; SaveManager reads and writes every key
/// through one of these.
/// </summary>
public interface ISaver
{
    bool HasKey(string key);
    void SaveChanges();
    void Delete(string key);
    void DeleteAll();

    void SaveInt(string key, int value);
    int GetInt(string key, int defVal = 0);
    void SaveFloat(string key, float value);
    float GetFloat(string key, float defVal = 0f);
    void SaveString(string key, string value);
    string GetString(string key, string defVal = null);
    void SaveBool(string key, bool value);
    bool GetBool(string key, bool defVal = false);
}
