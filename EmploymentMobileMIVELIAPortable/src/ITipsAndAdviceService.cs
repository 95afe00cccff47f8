/*
 * Declares async access to tips and advice, either as a list of TipsAndAdvice items or as a
 * ready-made GenericList model.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Employment.Mobile.MIVELIA.Portable
{
    using Models;
	using Employment.Mobile.MIVELIA.Portable.Models.Forms;
	using Employment.Mobile.Base.Portable;
	using Employment.Mobile.Base.Portable.Helpers;
	using Employment.Mobile.Base.Portable.Models.Forms;

	public interface ITipsAndAdviceService
    {
        Task<List<TipsAndAdvice>> GetTipsAndAdvice();
        Task<GenericList> GetGenericListModel();
    }
}
