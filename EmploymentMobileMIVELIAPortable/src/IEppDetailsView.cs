/*
 * Callbacks a presenter uses to enable acceptance with given button text, show terms and report
 * approval.
 */
namespace Employment.Mobile.MIVELIA.Portable
{
    public interface IEppDetailsView
    {
        void EnableActionAccept(string buttonText);
        void NavigateToTermsAndCondition(string fileName, string message);
        void ApproveCompletedSuccessful();
    }
}
