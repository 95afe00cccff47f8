/*
 * Pairs the Resumes and CoverLetters JSON arrays as JobseekerDocumentModel items under different
 * property names.
 */
namespace Employment.Mobile.MIVELIA.Portable
{
    public class ResumeAndCoverLetter
    {
        [Newtonsoft.Json.JsonProperty("Resumes")]
        public JobseekerDocumentModel[] ResumeList { get; set; }

        [Newtonsoft.Json.JsonProperty("CoverLetters")]
        public JobseekerDocumentModel[] CoverLetterList { get; set; }
    }
}
