// Stand-in for Stan's Assets' FB_Result: the Facebook wrapper's result base (raw answer and error text).
public class FB_Result
{
    private string _RawData;
    private string _Error;

    public FB_Result(string RawData, string Error)
    {
        _RawData = RawData;
        _Error = Error;
    }

    public string RawData
    {
        get
        {
            return _RawData;
        }
    }

    public string Error
    {
        get
        {
            return _Error;
        }
    }
}
