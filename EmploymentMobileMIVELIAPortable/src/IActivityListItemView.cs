/*
 * Contract for one activity row: its list position, name, address, start and end.
 */
namespace Employment.Mobile.MIVELIA.Portable
{
    public interface IActivityListItemView
    {
        int ItemPosition { get; set; }
        string ActivityName { get; set; }
        string PipeAddress { get; set; }
        string Start { get; set; }
        string End { get; set; }
    }
}
