/*
 * Scans raw server text for error markers and turns any match into an exception; otherwise it
 * returns true, so it never returns false.
 */
using System;
using PRIDALOR.PRIDALOR.Exceptions;

namespace PRIDALOR.PRIDALOR.Helpers
{
    public static class ServerResponseValidationHelper
    {
        public static bool Validate(string response)
        {
            // Matching is by substring anywhere in the text. For example, "{\"error_code\":1}"
            // throws BadServerReturnsException, while non-JSON text containing "error_message"
            // throws a plain Exception that carries the text in Data["response"].
            if ((response.IndexOf("error_code") > -1 || response.IndexOf("error_message") > -1))
            {
                if (response.StartsWith("{"))
                {
                    throw new BadServerReturnsException(response);
                }
                throw new Exception("Wrong response", new Exception(response)) { Data = { { "response", response } } };
            }
            return true;
        }
    }
}
