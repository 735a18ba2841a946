using LitJson;

public static class LitJsonHelper
{
    /// <summary>
    /// True if data is a JSON object holding key; false for null, arrays and plain values.
    /// </summary>
    public static bool JsonDataContainsKey(JsonData data, string key)
    {
        if (data == null || !data.IsObject)
        {
            return false;
        }
        return data.ContainsKey(key);
    }
}
