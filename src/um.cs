/// <summary>
/// A single value sent to the backend as a JSON object: {"Value": ...}.
/// </summary>
public class um<T>
{
    public T Value;

    public um(T value)
    {
        Value = value;
    }
}
