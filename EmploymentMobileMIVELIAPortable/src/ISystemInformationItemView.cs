/*
 * View contract for one type and value row of system information.
 */
namespace Employment.Mobile.MIVELIA.Portable
{
    public interface ISystemInformationItemView
    {
        string Type { get; set; }
        string Value { get; set; }
    }
}
