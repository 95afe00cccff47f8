/*
 * Holds AdwCode items as a list, with long and short names set after construction.
 */
using System.Collections.Generic;
using Employment.Mobile.Base.Portable;

namespace Employment.Mobile.MIVELIA.XForms.Models
{
    public class GroupedAdwCode : List<AdwCode>
    {
        public string LongName { get; set; }
        public string ShortName { get; set; }

        public GroupedAdwCode() { }
    }
}
