/*
 * View contract for a group header with an editable display name.
 */
namespace Employment.Mobile.MIVELIA.Portable
{
    public interface IResumeAndCoverLetterGroupView
    {
        string GroupDisplayName { get; set; }
    }
}
