/*
 * Opens a downloaded file for display together with a provider email address and subject.
 */
using Employment.Mobile.Base.Portable;

namespace Employment.Mobile.MIVELIA.Portable
{
    public interface IProviderChoiceLetterView : IBaseView
    {
        void NavigateToFileContentTypeDisplay(DownloadFile file, string providerEmail, string emailSubject);
    }
}
