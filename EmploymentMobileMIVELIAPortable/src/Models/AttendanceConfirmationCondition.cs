/*
 * Pairs a condition code with its condition text as plain properties.
 */
using Newtonsoft.Json;

namespace Employment.Mobile.MIVELIA.Portable.Models
{
    public class AttendanceConfirmationCondition
    {
        public string Code { get; set; }
        
        public string ConditionText { get; set; }
    }
}
