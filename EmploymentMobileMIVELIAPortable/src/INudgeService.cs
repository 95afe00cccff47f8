/*
 * Loads, filters, dismisses and opens nudge messages, and shapes them into GenericList items, a
 * GenericList and a GenericBanner.
 */
using Employment.Mobile.MIVELIA.Portable.Models.JobSeeker;
using Employment.Mobile.MIVELIA.Portable.Models.Forms;
using Employment.Mobile.Base.Portable.Models.Forms;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Employment.Mobile.MIVELIA.Portable
{
    public interface INudgeService
    {
        /// <summary>
        /// Both getters default nudgeLimit to 3; because it is nullable, an explicit null overrides
        /// that default.
        /// </summary>
        Task<List<NudgeMessage>> GetNudges(int? nudgeLimit = 3);
        Task<List<NudgeMessage>> GetFilteredNudges(int? nudgeLimit = 3);
        Task<bool> DismissNudge(NudgeMessage nudgeMessage);
        /// <summary>
        /// Synchronous; openNudgeList defaults to false.
        /// </summary>
        void OpenNudgeMessage(NudgeMessage nudgeMessage, bool openNudgeList = false);
        Task<List<GenericListItem>> GetNudgesForGenericList();
        Task<GenericList> GetNudgeGenericListModel();
        GenericBanner GetGenericBannerModel(NudgeMessage nudgeMessage);
    }
}
