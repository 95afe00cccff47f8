/*
 * Downloads an appointment notification letter through the appointment service while a progress
 * dialog is shown, then records a tracking event for the screen before returning the file.
 */
using System.Threading.Tasks;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.IoC;

namespace Employment.Mobile.MIVELIA.Portable
{
    public class AppointmentNotificationLetterController
    {
        private IMessageService _messageService => ServiceFactory.Resolve<Base.Portable.IMessageService>();
        private ITrackService _trackService => ServiceFactory.Resolve<Base.Portable.ITrackService>();

        private IAppointmentService service => ServiceFactory.Resolve<IAppointmentService>();

        public async Task<DownloadFile> GetNotificationLetterPDF(long printRequestId)
        {
            // Starts as an empty object so the method has something to return unless the lambda
            // replaces it.
            DownloadFile file = new DownloadFile();

            // Call the API service method on a "background" thread
            await _messageService.ExecuteTaskWithProgressDialogAsync(
                    string.Empty,
                    $"Downloading file ...",
                    async () =>
                    {
                        // The file name comes from the request id, so id 42 gives
                        // AppointmentNotificationLetter_42.
                        file = await service.GetFileAppointmentNotificationAsync($"AppointmentNotificationLetter_{printRequestId}", printRequestId);
                    });

            // Record tracking
            _trackService.TrackEvent("Read_Appointment_Notification_Letter", new System.Collections.Generic.Dictionary<string, string> { { "screen", "AppointmentNotificationLetter" } });
            return file;
        }
    }
}
