/*
 * An exception that carries a list of errors to show the user, each with a message, id and key,
 * plus an optional Continuation.
 */
using System;
using System.Collections.Generic;

namespace Employment.Mobile.Base.Portable.Models
{
    public class PresentableException : Exception
    {
        public List<PresentableError> Errors { get; set; }
        public Continuation Continuation { get; set; }
    }

    public class PresentableError
    {
        public string Message { get; set; }
        public string Id { get; set; }
        public string Key { get; set; }
    }
}
