/*
 * Email application form with job and contact fields that the presenter fills and reads back, plus
 * resume and cover letter choices.
 */
using Employment.Mobile.Base.Portable;
namespace Employment.Mobile.MIVELIA.Portable
{
    public interface IJobApplyEmailView
    {
        string JobID { set; get; }

        string JobName { set; get; }

        string JobLocation { set; get; }

        string EmailAddress { set; get; }

        string Name { set; get; }

        string Phone { set; get; }

        /// <summary>
        /// The options are write-only and only the chosen index can be read, so the presenter maps
        /// it back to its own array; for example, index 1 is the second entry set.
        /// </summary>
        string[] ResumeList { set; }

        int SelectedResumeIndex { get; }

        string[] CoverLetterList { set; }

        int SelectedCoverLetterIndex { get; }

        string AdditionalInfo { set; get; }

        string CoverLetterLabel { set; get; }
    }
}
