/*
 * GET calls by function name, optionally against a given url; the result or error arrives as a
 * string, with a 5-second default limit.
 */
using System;

public interface IGetAsyncCall
    {
        void Execute(string functionName, Action<string> success, Action<string> fail, float requestTimeLimitSeconds = 5, bool needTicket = true);

        void Execute(string url, string functionName, Action<string> success, Action<string> fail, float requestTimeLimitSeconds = 5, bool needTicket = true);
    }
