using System;

/// <summary>
/// POST calls send an input object to an endpoint and return a text result or error, with a
/// 5-second default limit.
/// </summary>
public interface IPostAsyncCall
    {
        void Execute(string endpoint, object input, Action<string> success, Action<string> fail, float requestTimeLimitSeconds = 5, bool needTicket = true);
    }
