/// <summary>
/// A single value sent to the backend as a JSON object: {"Value": ...}.
/// </summary>
public class ValueModel<T>
{
    public T Value;

    public ValueModel(T value)
    {
        Value = value;
    }
}
