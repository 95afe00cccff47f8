/*
 * Shows Android alert dialogs, action sheets, toasts and a loading overlay on whichever Activity
 * the top-most view service currently exposes, either directly or as a BaseFragment's Activity.
 * The result-returning methods turn callback dialogs into awaitable tasks: they attach a handler
 * that completes a TaskCompletionSource to a completion event, show the dialog, await the task,
 * and detach the handler in finally. The single loadingOverlay field is shared state: each public
 * dialog method hides it first, ShowProgress and ExecuteTaskWithProgressDialogAsync replace it,
 * and HideProgress always clears it. The delayed variants build the dialog only once the top-most
 * view service has a view.
 */
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.AndroidUI.CustomView;
using Serilog;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Employment.Mobile.Base.AndroidUI
{
    /// <summary>
    /// Android API is made to use Activies or Fragments, we need a helper class to know what is the top view on the stack.
    /// </summary>
    public class MessageService : IMessageService
    {
        public delegate void AlertMessageDialogCompletedEventHandler(object sender, bool dialogResult);


        /// <summary>
        /// Raised with true from the positive button, and with false from the negative button, when
        /// there is no Activity, or when the Activity is finishing. Every handler subscribed at
        /// that moment receives the same value.
        /// </summary>
        public event EventHandler<bool> AlertMessageDialogCompleted;
        /// <summary>
        /// Carries the chosen option's text, or an empty string when the sheet is cancelled, there
        /// is no Activity, or the Activity is finishing.
        /// </summary>
        public event EventHandler<string> ActionSheetDialogCompleted;

        /// <summary>
        /// Resolved on every access, so TopMostView and Activity always reflect the current top
        /// view, not the one present when this service was created.
        /// </summary>
        private ITopMostViewService _topMostViewService => ServiceFactory.Resolve<ITopMostViewService>();
        /// <summary>
        /// Returns the Top most view on the stack
        /// </summary>
        public IBaseView TopMostView => (IBaseView)((object)_topMostViewService?.FormContext ?? _topMostViewService?.view);

        /// <summary>
        /// Using TopMost formcontext, easier to getActivity
        /// </summary>
        Activity Activity => TopMostView is Activity ? TopMostView as Activity : TopMostView is BaseFragment ? (TopMostView as BaseFragment)?.Activity : null;

        /// <summary>
        /// Holds at most one tracked overlay at a time. A new one replaces the old only after
        /// HideProgress has dismissed it and set this field to null.
        /// </summary>
        LoadingOverlay loadingOverlay = null;
        #region ICalls

        /// <summary>
        /// Fire-and-forget alert with a single OK button. The empty negative text means the check
        /// at 549 adds no negative button.
        /// </summary>
        public void DisplayAlertMessageDialog(string alertTitle, string alertMessage, bool delayTillReady = false)
        {
            HideProgress();
            if (delayTillReady)
            {
                // The display runs only once the readiness check (top-most view non-null) passes,
                // so the alert is not built against a missing Activity.
                Portable.Helpers.Utilities.ExecuteWhenReady(() => { return ServiceFactory.Resolve<ITopMostViewService>().view != null; }, () => {
                    ExtensionDisplayAlertMessageDialog(true, alertTitle, alertMessage, "OK", string.Empty);
                });
            }
            else
                ExtensionDisplayAlertMessageDialog(true, alertTitle, alertMessage, "OK", string.Empty);

        }

        public async Task<bool> DisplayAlertMessageDialogForResult(string alertTitle, string alertMessage, string positiveButtonText, string negativeButtonText, bool delayTillReady = false)
        {
            HideProgress();
            // The callee calls HideProgress again. That second call only sets the already-null
            // field to null, because Dismiss runs only while an overlay is showing.
            return await ExtensionDisplayAlertMessageDialogForResult(alertTitle, alertMessage, positiveButtonText, negativeButtonText, delayTillReady);
        }

        public async Task<string> DisplayActionSheetForResult(string title, List<string> options, bool delayTillReady = false)
        {
            HideProgress();
            // The TaskCompletionSource is completed from the dialog's click or cancel callback,
            // which turns the callback-driven sheet into an awaitable string.
            TaskCompletionSource<string> tcs = new TaskCompletionSource<string>();

            EventHandler<string> processActionSheetDialogCompletedEvent = (s, result) =>
            {
                // TrySetResult tolerates the event firing more than once while subscribed; only
                // the first value is kept.
                tcs.TrySetResult(result);
            };

            try
            {
                // The handler must be attached before the sheet is shown, because the no-Activity
                // path at 592 raises the event synchronously and would otherwise be missed.
                ActionSheetDialogCompleted += processActionSheetDialogCompletedEvent;

                if (delayTillReady)
                {
                    Portable.Helpers.Utilities.ExecuteWhenReady(() => { return ServiceFactory.Resolve<ITopMostViewService>().view != null; }, () => {
                        ExtensionDisplayActionSheet(title, options);
                    });
                }
                else
                    ExtensionDisplayActionSheet(title, options);

                // Dismissing the sheet without a choice, or having no Activity to show it on,
                // raises an empty selection.
                return await tcs.Task;

            }
            catch
            {
                // Any exception while showing or awaiting yields an empty string, the same value
                // as a cancelled sheet.
                return string.Empty;
            }
            finally
            {
                // Detaching in finally stops later sheet results from reaching this
                // already-completed task.
                ActionSheetDialogCompleted -= processActionSheetDialogCompletedEvent;
            }
        }

        public void DisplayPopupMessage(string message)
        {
            // Shows nothing when there is no Activity. The toast itself is created on the UI
            // thread.
            Activity?.RunOnUiThread(() => { Toast.MakeText(Activity, message, ToastLength.Short).Show(); });
        }

        /// <summary>
        /// Show an indeterminate progress spinner
        /// <param name="cancellationTokenSource">If passed, then a cancel button will also be shown and onclick will do a cancellationTokenSource.Cancel</param>
        /// </summary>
        public async Task ExecuteTaskWithProgressDialogAsync(string progressTitle, string progressMessage, Func<Task> taskFunction, Progress<IProgressStatus> progressReporter = null, CancellationTokenSource cancellationTokenSource = null, EventHandler cancelHandler = null)
        {
            // Without an Activity, taskFunction is not run at all and the method returns
            // immediately.
            if (Activity == null)
                return;

            HideProgress();

            // The cancellation source and cancel handler go to the overlay, which by the doc
            // comment shows a cancel button when a source is passed.
            loadingOverlay = new LoadingOverlay(Activity, progressReporter, progressTitle, progressMessage, cancellationTokenSource, cancelHandler);
            loadingOverlay.Show();

            try
            {
                await taskFunction();
            }
            catch (OperationCanceledException oce)
            {
                // Cancellation is logged and swallowed, so the caller sees normal completion.
                Log.Error(oce, "ActivityExtention.ExtensionExecuteTaskWithProgressDialogAsync OperationCanceledException:");
            }
            catch (Exception e)
            {
                Log.Error(e, "ActivityExtention.ExtensionExecuteTaskWithProgressDialogAsync Exception:");
                // Any other exception is rethrown after logging. The finally block still removes
                // the overlay first.
                throw;
            }
            finally
            {
                HideProgress();
            }
        }

        public void ShowProgress(string progressMessage, Progress<IProgressStatus> progressReporter = null)
        {
            // For example, ShowProgress(null) or ShowProgress("") displays "Loading Data...".
            if (string.IsNullOrEmpty(progressMessage))
                progressMessage = "Loading Data...";

            // We already have a loadingOverlay with the same text, dont recreate it
            if (Activity != null && loadingOverlay?.IsShowing == true)
            {
                // While an overlay is showing, only its text is changed, and only if it differs,
                // so the overlay is never recreated for a new message.
                if (!progressMessage.Equals(loadingOverlay.LoadingText))
                    Activity?.RunOnUiThread(() => { loadingOverlay.LoadingText = progressMessage; });
            }
            else
                Activity?.RunOnUiThread(() => {
                    // Any stale, non-showing overlay reference is cleared on the UI thread before
                    // the replacement is built.
                    HideProgress();
                    Log.Verbose($"MessageService.ShowProgress: Showing loadingOverlay on Activity:{Activity.Title}");

                    // This overlay has no title and no cancellation support, unlike the one from
                    // ExecuteTaskWithProgressDialogAsync.
                    loadingOverlay = new LoadingOverlay(Activity, progressReporter, string.Empty, progressMessage, null, null);
                    loadingOverlay.Show();
                });
        }

        public void HideProgress()
        {
            try
            {
                // Dismiss is attempted only for a showing overlay. A hidden or null one is simply
                // dropped by the finally block.
                if (loadingOverlay?.IsShowing == true)
                {
                    Log.Verbose($"MessageService.HideProgress: Hiding and nulling previous loadingOverlay");
                    loadingOverlay?.Dismiss();
                }
            }
            catch (Java.Lang.IllegalArgumentException iae)
            {
                // Logged and swallowed, so hiding never fails callers on this Android exception.
                // Every other exception type is rethrown at 460.
                Log.Error(iae, "ActivityExtention.ExtensionExecuteTaskWithProgressDialogAsync IllegalArgumentException:");
            }
            catch (Exception e)
            {
                Log.Error(e, "ActivityExtention.ExtensionExecuteTaskWithProgressDialogAsync Exception(2):");
                throw;
            }
            finally
            {
                // Runs on every path, including a rethrow, so the next ShowProgress always builds
                // a fresh overlay.
                loadingOverlay = null;
            }
        }

        public void OnAlertMessageDialogCompleted(object sender, bool dialogResult)
        {
            AlertMessageDialogCompleted?.Invoke(sender, dialogResult);
        }

        public void OnActionSheetDialogCompleted(object sender, string actionSheetResult)
        {
            ActionSheetDialogCompleted?.Invoke(sender, actionSheetResult);
        }
        #endregion

        /// <summary>
        /// Display an alert dialog to the user
        /// </summary>
        /// <param name="alertTitle">string: The text to be displayed as the Alert Dialog's Title</param>
        /// <param name="alertMessage">string: The text to be displayed as the Alert Dialog's Message body</param>
        /// <param name="positiveButtonText">string: The text to be displayed on the Alert Dialog button [usually some form of 'yes' or 'ok' text]. Following dialogs are not shown until this Alert Dialog is actioned</param>
        /// <returns>async Task<bool> which is true if positiveButtonText actioned [not clicked the Cancel button]</bool></returns>
        public async Task<bool> ExtensionDisplayAlertMessageDialogForResult(string alertTitle, string alertMessage, string positiveButtonText, string negativeButtonText,
                                                                             bool delayTillReady = false)
        {
            HideProgress();
            // Same await-a-callback pattern as DisplayActionSheetForResult, here with a bool: true
            // only for the positive button.
            TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();

            EventHandler<bool> processAlertMessageDialogCompletedEvent = (s, result) =>
            {
                tcs.TrySetResult(result);
            };

            try
            {
                // Subscribed before display because the no-Activity path at 536 completes
                // synchronously.
                AlertMessageDialogCompleted += processAlertMessageDialogCompletedEvent;

                if (delayTillReady)
                {
                    Portable.Helpers.Utilities.ExecuteWhenReady(() => { return ServiceFactory.Resolve<ITopMostViewService>().view != null; }, () => {
                        ExtensionDisplayAlertMessageDialog(true, alertTitle, alertMessage, positiveButtonText, negativeButtonText);
                    });
                }
                else
                    ExtensionDisplayAlertMessageDialog(true, alertTitle, alertMessage, positiveButtonText, negativeButtonText);

                // If no dialog is shown (no Activity, or the Activity is finishing) a negative
                // result is raised so this await still completes.
                return await tcs.Task;

            }
            catch
            {
                // Any exception counts as a negative answer.
                return false;
            }
            finally
            {
                AlertMessageDialogCompleted -= processAlertMessageDialogCompletedEvent;
            }
        }



        /// <param name="alertTitle"></param>
        /// <param name="alertMessage"></param>
        /// <param name="positiveButtonText"></param>
        /// <param name="negativeButtonText"></param>
        /// <param name="centerDisplayText"></param>
        void ExtensionDisplayAlertMessageDialog(bool centerDisplayText, string alertTitle, string alertMessage, string positiveButtonText, string negativeButtonText)
        {
            if (Activity == null)
            {
                // Raising false at once means an awaiting ForResult caller gets false instead of
                // waiting on a dialog that never appears.
                OnAlertMessageDialogCompleted(this, false);
                return;
            }

            AlertDialog.Builder alertDialogBuilder = new AlertDialog.Builder(Activity);
            // The dialog cannot be dismissed by back or an outside touch, so a shown dialog
            // completes a ForResult caller only through a button.
            alertDialogBuilder.SetCancelable(false);
            // Each button dismisses the dialog and then raises the completion event with its own
            // result.
            alertDialogBuilder.SetPositiveButton(positiveButtonText, (sender, e) =>
            {
                (sender as IDialogInterface)?.Dismiss();
                OnAlertMessageDialogCompleted(sender, true);
            });
            // An empty or null negative text leaves the dialog with the positive button only.
            if (!string.IsNullOrEmpty(negativeButtonText)) alertDialogBuilder.SetNegativeButton(negativeButtonText, (sender, e) =>
            {
                (sender as IDialogInterface)?.Dismiss();
                OnAlertMessageDialogCompleted(sender, false);
            });
            alertDialogBuilder.SetTitle(alertTitle);
            alertDialogBuilder.SetMessage(alertMessage);

            // The builder is configured on the calling thread, but creating and showing the dialog
            // happens on the UI thread.
            Activity?.RunOnUiThread(() => {

                AlertDialog alert = alertDialogBuilder.Create();
                try
                {
                    // A finishing Activity cannot host the dialog, so false is raised instead of
                    // showing it.
                    if (!Activity.IsFinishing)
                    {
                        alert.Show();

                        //--apply same tweaks to the contents of the dlalog here
                        if (centerDisplayText && !Extension.UsingMaterialDesign())
                        {
                            // Looks up the platform's own title and message view ids and centres
                            // their text. The null checks cover ids or views that are not found.
                            int alertTitleId = Activity.Resources.GetIdentifier("alertTitle", "id", "android");
                            TextView tvAlertTitle = alert.FindViewById<TextView>(alertTitleId);
                            if (tvAlertTitle != null) tvAlertTitle.Gravity = GravityFlags.Center;

                            int messageTextId = Activity.Resources.GetIdentifier("message", "id", "android");
                            TextView tvMessageText = alert.FindViewById<TextView>(messageTextId);
                            if (tvMessageText != null) tvMessageText.Gravity = GravityFlags.Center;
                        }
                    }
                    else
                        OnAlertMessageDialogCompleted(this, false);
                }
                catch (Exception e)
                {
                    // The error is logged but not rethrown, and no completion event is raised on
                    // this path.
                    Log.Error(new Exception($"{nameof(MessageService)}.{nameof(ExtensionDisplayAlertMessageDialog)}, Context is :{Activity?.GetType().Name}, Error : {e.Message}"), $"{nameof(MessageService)}.{nameof(ExtensionDisplayAlertMessageDialog)}");
                }
            });
        }

        void ExtensionDisplayActionSheet(string title, List<string> buttons)
        {
            if (Activity == null)
            {
                // With no Activity, an empty selection is raised at once so an awaiting caller
                // completes.
                OnActionSheetDialogCompleted(this, string.Empty);
                return;
            }

            AlertDialog.Builder builder = new AlertDialog.Builder(Activity);
            builder.SetTitle(title ?? string.Empty);
            // Cancelable, so a back press or outside touch closes the sheet and raises
            // ActionSheetDialogCompleted with an empty selection.
            builder.SetCancelable(true);
            // e.Which is the clicked item's index into buttons. For example, with ["Save",
            // "Delete"], tapping the second item raises "Delete".
            builder.SetItems(buttons.ToArray(), (sender, e) => OnActionSheetDialogCompleted(sender, buttons[e.Which]));

            Activity.RunOnUiThread(() => {

                AlertDialog alert = builder.Create();
                // A back press or outside touch raises CancelEvent, which reports an empty
                // selection.
                alert.CancelEvent += (s, e) => OnActionSheetDialogCompleted(s, string.Empty);
                try
                {
                    // A finishing Activity is reported as an empty selection rather than showing
                    // the sheet.
                    if (!Activity.IsFinishing)
                    {
                        alert.Show();
                    }
                    else
                        OnActionSheetDialogCompleted(this, string.Empty);
                }
                catch (Exception e)
                {
                    Log.Error(new Exception($"{nameof(MessageService)}.{nameof(ExtensionDisplayActionSheet)}, Context is :{Activity?.GetType().Name}, Error : {e.Message}"), $"{nameof(MessageService)}.{nameof(ExtensionDisplayActionSheet)}");
                }
            });
        }
    }
}
