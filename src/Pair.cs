/// <summary>
/// Two values of the same type, in order.
/// </summary>
public class Pair<T>
{
    public T First { get; private set; }

    public T Second { get; private set; }

    public Pair(T first, T second)
    {
        First = first;
        Second = second;
    }
}
