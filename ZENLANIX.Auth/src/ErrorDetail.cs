/*
 * Pairs an error message with its exception; both stay settable, and neither is checked for null.
 */
using System;

namespace ZENLANIX.Auth
{
    public class ErrorDetail
    {
        public ErrorDetail(string errorMessage, Exception exception)
        {
            ErrorMessage = errorMessage;
            Exception = exception;
        }

        public string ErrorMessage { get; set; }
        public Exception Exception { get; set; }
    }
}
