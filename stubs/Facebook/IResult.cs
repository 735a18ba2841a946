// Stand-in for the Facebook SDK for Unity's IResult: the common part of every SDK answer.
namespace Facebook.Unity
{
    public interface IResult
    {
        string RawResult { get; }

        string Error { get; }

        bool Cancelled { get; }
    }
}
