/*
 * Contract for one application history row; every member is set-only.
 */
namespace Employment.Mobile.MIVELIA.Portable
{
    public interface IApplicationHistoryItemView
    {
        string JobTitle { set; }

        string DateSent { set; }

        bool IsExternalJob { set; }

        bool IsProviderJob { set; }
    }
}
