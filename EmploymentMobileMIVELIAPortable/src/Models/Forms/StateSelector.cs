/*
 * Configures a state selector: header, footer, an optional all-states entry and what is being
 * chosen.
 */
namespace Employment.Mobile.MIVELIA.Portable.Models.Forms
{
    public class StateSelector
    {
        public bool HasAllStatesItem { get; set; }

        public string Header { get; set; }

        public string Footer { get; set; }

        public string SelectingAStateFor { get; set; }
    }
}
