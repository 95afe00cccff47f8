/*
 * A service call outcome with a message; Operation starts at 1, so an unset Result (0) matches no
 * named value.
 */
namespace Employment.Mobile.Base.Portable.Models
{
    public class WebServiceResult
    {
        public string Message { get; set; }

        public Operation Result { get; set; }

        public enum Operation
        {
            Success = 1,
            PartialSuccess = 2,
            Failed = 3
        }
    }
}
