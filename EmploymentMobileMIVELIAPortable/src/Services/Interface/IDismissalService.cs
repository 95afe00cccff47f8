/*
 * Declares async dismissal operations: create and delete report success as a bool, and search
 * takes a Dismissal as its criteria and returns a list.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using Employment.Mobile.MIVELIA.Portable.Models;

namespace Employment.Mobile.MIVELIA.Portable.Services.Interface
{
    public interface IDismissalService
    {
        Task<bool> CreateDismissal(Dismissal dismissal);

        Task<bool> DeleteDismissal(Dismissal dismissal);

        Task<List<Dismissal>> SearchDismissals(Dismissal dismissal);
    }
}
