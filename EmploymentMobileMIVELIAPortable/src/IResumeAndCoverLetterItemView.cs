/*
 * View contract for one list item: an editable title and an enabled flag.
 */
namespace Employment.Mobile.MIVELIA.Portable
{
    public interface IResumeAndCoverLetterItemView
    {
        bool IsEnabled { get; set; }
        string Title { get; set; }
    }
}
