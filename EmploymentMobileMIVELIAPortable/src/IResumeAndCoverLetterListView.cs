/*
 * View contract for the list screen: refresh its layout, or open a DownloadFile for display.
 */
using Employment.Mobile.Base.Portable;

namespace Employment.Mobile.MIVELIA.Portable
{
    public interface IResumeAndCoverLetterListView
    {
        void SetLayoutDisplay();
        void NavigateToFileContentTypeDisplay(DownloadFile file);
    }
}
