/*
 * Display data for an attendance result: an icon code and name, a hex colour string, result text
 * and a HasResult flag.
 */
namespace Employment.Mobile.MIVELIA.Portable.Models.Todos
{
    public class AttendanceStatus
    {
        public string FontAwesomeCode { get; set; }

        public string FontAwesomeIcon { get; set; }

        public string ColorHex { get; set; }

        public string ResultText { get; set; }

        public bool HasResult { get; set; }
    }
}
