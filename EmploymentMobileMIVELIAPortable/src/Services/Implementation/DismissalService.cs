using Serilog;
using Employment.Mobile.MIVELIA.Portable.Models;
using Employment.Mobile.MIVELIA.Portable.Services.Interface;
using Employment.Mobile.Base.Portable;
using System.Collections.Generic;

namespace Employment.Mobile.MIVELIA.Portable.Services.Implementation
{
    /// <summary>
    /// Class of Dismissal Service for communication with back-end wrapper service to call HYDRA clients
    /// </summary>
    public class DismissalService : BaseService, IDismissalService
    {
        /// <summary>
        /// Creates a dismissal for a specific user
        /// </summary>
        /// <param name="dismissal">Job seeker dismissal data to create with</param>
        /// <returns>true if successful</returns>
        public async System.Threading.Tasks.Task<bool> CreateDismissal(Dismissal dismissal)
        {
            // Logging dereferences the dismissal before the request, so a null argument throws
            // here.
            Log.Verbose($"DismissalService.CreateDismissal: for DismissalType:{dismissal.DismissalType}, ResourceId:{dismissal.ResourceId}");
            return await Post<Dismissal, bool>("Dismissal/create", dismissal);
        }

        /// <summary>
        /// Deletes a dismissal for a specific user
        /// </summary>
        /// <param name="dismissal">Job seeker dismissal data to delete with</param>
        /// <returns>true if successful</returns>
        public async System.Threading.Tasks.Task<bool> DeleteDismissal(Dismissal dismissal)
        {
            Log.Verbose($"DismissalService.DeleteDismissal: for DismissalType:{dismissal.DismissalType}, ResourceId:{dismissal.ResourceId}");
            // Delete is a POST to its own route, with the whole dismissal object as the body.
            return await Post<Dismissal, bool>("Dismissal/delete", dismissal);
        }

        /// <summary>
        /// Retrieves a collection of dismissals for a specific user
        /// </summary>
        /// <param name="dismissal">Job seeker dismissal data to search for with</param>
        /// <returns>a collection of dismissals for the jobseeker</returns>
        public async System.Threading.Tasks.Task<List<Dismissal>> SearchDismissals(Dismissal dismissal)
        {
            Log.Verbose($"DismissalService.SearchDismissals: for DismissalType:{dismissal.DismissalType}, ResourceId:{dismissal.ResourceId}");
            // Search posts the same dismissal shape and uses its fields as the search criteria.
            return await Post<Dismissal, List<Dismissal>>("Dismissal/search", dismissal);
        }
    }
}
