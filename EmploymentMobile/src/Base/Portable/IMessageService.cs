using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Employment.Mobile.Base.Portable
{
    /// <summary>
    /// Dialogs, action sheets, popups and modal progress with the same behaviour across platforms.
    /// delayTillReady defaults to false, so dialogs show immediately. An action sheet returns an
    /// empty string when nothing is pressed. Popup messages are native and do not reach the log
    /// file.
    /// </summary>
    public interface IMessageService
    {
        /// <summary>
        /// Provide a platform specific interface as per the platform layout
        /// </summary>
        IBaseView TopMostView { get; }

        /// <summary>
        /// Event that handles result of an Alert Message Dialog Result
        /// </summary>
        public event EventHandler<bool> AlertMessageDialogCompleted;

        /// <summary>
        /// Reports a dialog's bool result to AlertMessageDialogCompleted subscribers.
        /// </summary>
        public void OnAlertMessageDialogCompleted(object sender, bool dialogResult);

        /// <summary>
        /// Only needed by android and ios
        /// </summary>
        Task ExecuteTaskWithProgressDialogAsync(string progressTitle, string progressMessage,
            Func<Task> taskFunction, Progress<IProgressStatus> progressReporter = null,
            CancellationTokenSource cts = null, EventHandler cancelHandler = null);

        /// <summary>
        /// Hook into native alert message dialog
        /// https://docs.microsoft.com/en-gb/xamarin/android/platform/dialogs
        /// </summary>
        /// <param name="alertTitle">Title of alert dialog</param>
        /// <param name="alertMessage">Main message of alert dialog</param>
        /// <param name="delayTillReady">(default) display immediately or wait for page to willappear</param>
        void DisplayAlertMessageDialog(string alertTitle, string alertMessage, bool delayTillReady = false);

        /// <summary>
        /// Hook into native alert message dialog with positive and negative response
        /// </summary>
        /// <param name="alertTitle">Title of alert dialog</param>
        /// <param name="alertMessage">Main message of alert dialog</param>
        /// <param name="positiveButtonText">Positive response text, e.g. "Yes", "Delete", "Okay", etc.</param>
        /// <param name="negativeButtonText">Negative response text, e.g. "No", "Cancel", "Back", etc.</param>
        /// <param name="delayTillReady">(default) display immediately or wait for page to willappear</param>
        Task<bool> DisplayAlertMessageDialogForResult(string alertTitle, string alertMessage,
            string positiveButtonText, string negativeButtonText, bool delayTillReady = false);

        /// <summary>
        /// Hook into native messages as action sheet controls with array of options to select and return from
        /// https://docs.microsoft.com/en-gb/xamarin/android/user-interface/controls/dialogs#alertdialog
        /// </summary>
        /// <param name="title">Dialog title</param>
        /// <param name="options">Key/Value options i.e. Display,Value or Value if same</param>
        /// <returns>Task<string> pressed value if any or empty</returns>
        Task<string> DisplayActionSheetForResult(string title, List<string> options, bool delayTillReady = false);

        /// <summary>
        /// Display a non-blocking pop up bottom of screen native message
        /// https://developer.xamarin.com/api/type/Android.Widget.Toast
        /// https://docs.microsoft.com/en-gb/xamarin/android/app-fundamentals/notifications/local-notifications
        /// Note that these are native and so do not make it into logging file
        /// </summary>
        /// <param name="message">Message to be displayed</param>
        void DisplayPopupMessage(string message);

        /// <summary>
        /// Show a modal progress message so that the behaviour is consistant accross platforms
        /// </summary>
        /// <param name="progressMessage">Progress message</param>
        /// <param name="progressReporter">Progress report</param>
        void ShowProgress(string progressMessage, Progress<IProgressStatus> progressReporter = null);

        /// <summary>
        /// Remove the modal progress message box
        /// </summary>
        void HideProgress();
    }
}
