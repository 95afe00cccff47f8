/*
 * View contract for occupation indicators: set a write-only loading flag, fill the title and
 * descriptions, add indicators one at a time, and open a website by URI.
 */
using Employment.Mobile.MIVELIA.Portable.Models.JobOutlook;
using Employment.Mobile.Base.Portable;

namespace Employment.Mobile.MIVELIA.Portable.ViewInterfaces.JobOutlook
{
    public interface IOccupationIndicatorsView : IBaseView
    {
        bool Loading { set; }

        void PopulateView(string title, string educationDescription, string occupationDescription);

        void AddIndicator(OccupationIndicator indicator);

        void GoToWebsite(string uri);
    }
}
