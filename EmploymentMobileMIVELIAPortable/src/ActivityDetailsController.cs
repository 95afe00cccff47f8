/*
 * Loads an activity's details from the activity service, fills an HTML template read from file
 * storage with them, and pairs the result with a map location. The work runs inside the message
 * service's progress dialog call, and the lambda writes into a local that the method returns once
 * that call completes.
 */
using System;
using System.Threading.Tasks;
using Employment.Mobile.MIVELIA.Portable.Helpers;
using Employment.Mobile.MIVELIA.Portable.Models.Activity;
using Employment.Mobile.MIVELIA.Portable.Models.Forms;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.IoC;

namespace Employment.Mobile.MIVELIA.Portable
{
    public class ActivityDetailsController
    {
        /// <summary>
        /// Each of these properties resolves its service from the factory on every access instead
        /// of keeping it.
        /// </summary>
        private IActivityService _activityService => ServiceFactory.Resolve<MIVELIA.Portable.IActivityService>();
        private IFileStorageService _fileStorageService => ServiceFactory.Resolve<Base.Portable.IFileStorageService>();
        private IMessageService _messageService => ServiceFactory.Resolve<Base.Portable.IMessageService>();

        public async Task<DetailsAndMap> GetActivityDetails(ActivityModel activity)
        {
            DetailsAndMap detailsAndMap = null;

            await _messageService.ExecuteTaskWithProgressDialogAsync(
               "Loading display",
               "Loading data...", async () =>
               {
                   ActivityDetails activityDetails = await _activityService.GetDetails(activity.Id, activity.LocationSequence);
                   if (activityDetails != null)
                   {
                       //Get the HTML Template file and load it.
                       string htmlContent = await _fileStorageService.LoadFileContentAsync("ActivityDetailsTemplate.html");
                       // Returns null when the service gives no details or the template file is
                       // missing or empty.
                       if (!string.IsNullOrEmpty(htmlContent))
                       {
                           //Map the details to the HTML
                           detailsAndMap = new DetailsAndMap()
                           {
                               Title = "Activity Details",
                               HtmlContent = activityDetails.GenerateHtmlContent(htmlContent),
                               Location = new Location(activityDetails.FullAddress, activityDetails.Name,
                                activityDetails.Latitude.HasValue ? Convert.ToDouble(activityDetails.Latitude.Value) : 0,
                                activityDetails.Longitude.HasValue ? Convert.ToDouble(activityDetails.Longitude.Value) : 0)
                           };
                       }
                   }
               });

            // Read only after the awaited dialog call returns, so it holds whatever the lambda
            // assigned, or null.
            return detailsAndMap;
        }
    }
}
