/*
 * Builds a modal progress dialog for an activity, with a spinner and a message. When a Progress
 * reporter is passed, a percentage bar takes over from the spinner once the first report arrives.
 * The constructor only creates the dialog; Show and Dismiss move onto the activity's UI thread and
 * do nothing if the activity is finishing. An optional cancellation source adds a Cancel button
 * that dismisses the dialog, cancels the source and calls the extra handler. Dismiss clears the
 * dialog reference, so that instance cannot be shown again.
 */
using System;
using Android.Widget;
using Android.Graphics;
using Android.Text;
using Android.Text.Style;
using Android.Content;
using Android.App;
using Employment.Mobile.Base.Portable;
using Serilog;

namespace Employment.Mobile.Base.AndroidUI.CustomView
{
    public class LoadingOverlay
    {
        private AlertDialog _alertDialog;
        private Activity _activity;
        private TextView _messageTextView;
        /// <summary>
        /// Reads and writes the message view directly, so like any Android view access it belongs
        /// on the UI thread.
        /// </summary>
        public string LoadingText
        {
            get
            {
                return _messageTextView.Text;
            }
            set
            {
                _messageTextView.Text = value;
            }
        }

        /// <summary>
        /// Reports false once Dismiss has cleared the dialog reference.
        /// </summary>
        public bool IsShowing => _alertDialog?.IsShowing ?? false;

        public LoadingOverlay(Activity activity, Progress<IProgressStatus> progressReporter, string title, string message, System.Threading.CancellationTokenSource cancellationTokenSource = null, EventHandler cancelHandler = null)
        {
            this._activity = activity;

            // A default CancellationToken has CanBeCanceled false, so no Cancel button is added
            // when no source is passed.
            var token = cancellationTokenSource?.Token ?? new System.Threading.CancellationToken();

            var builder = new AlertDialog.Builder(activity);
            builder.SetTitle(title);
            // Back presses and touches outside the dialog do not close it; the Cancel button is
            // the only way for the user to close it.
            builder.SetCancelable(false);

            if (token.CanBeCanceled)
            {
                builder.SetNegativeButton("Cancel", (sender, e) =>
                {
                    // Order on click: dismiss the dialog, then cancel the source, then call the
                    // caller's handler.
                    if (sender is IDialogInterface dialogInterface)
                    {
                        dialogInterface.Dismiss();
                    }

                    if (cancellationTokenSource != null)
                    {
                        cancellationTokenSource.Cancel();
                    }

                    cancelHandler?.Invoke(sender, e);
                });
            }

            var progressBarViewSpinning = new ProgressBar(activity);
            progressBarViewSpinning.SetPadding(0, 0, 20, 0);

            this._messageTextView = new TextView(activity)
            {
                Gravity = Android.Views.GravityFlags.CenterVertical,
                LayoutParameters = new Android.Views.ViewGroup.LayoutParams(Android.Views.ViewGroup.LayoutParams.WrapContent, Android.Views.ViewGroup.LayoutParams.MatchParent),
                Text = message
            };

            var layout = new LinearLayout(activity);
            layout.SetPadding(20, 20, 20, 20);

            // Without a reporter, the spinner sits to the left of the message in one row. With a
            // reporter, the message, spinner, bar and percent text are stacked vertically.
            if (progressReporter == null)
            {
                layout.Orientation = Android.Widget.Orientation.Horizontal;
                layout.AddView(progressBarViewSpinning);
                layout.AddView(_messageTextView);
            }
            else
            {
                var progressBarStatusTextView = new TextView(activity)
                {
                    Typeface = Typeface.DefaultBold
                };

                var progressBarViewHorizontal = new ProgressBar(activity, null, Android.Resource.Attribute.ProgressBarStyleHorizontal)
                {
                    Indeterminate = false,
                    Progress = 0,
                    Max = 100
                };

                // Each report hides the spinner, shows the bar and the text, and writes the
                // percentage. In "##\%" the escaped sign is a literal, so 45 prints "45%" and is
                // not multiplied by 100. Progress<T> raises this event on the context it captured
                // when it was created.
                progressReporter.ProgressChanged += (sender, args) =>
                {
                    progressBarViewSpinning.Visibility = Android.Views.ViewStates.Gone;

                    progressBarViewHorizontal.Visibility = Android.Views.ViewStates.Visible;
                    progressBarStatusTextView.Visibility = Android.Views.ViewStates.Visible;

                    progressBarViewHorizontal.Progress = args.PercentCompleted;
                    progressBarStatusTextView.Text = progressBarViewHorizontal.Progress.ToString(@"##\%");
                };

                // The bar and the text start hidden, so only the spinner shows until the first
                // report.
                progressBarViewHorizontal.Visibility = Android.Views.ViewStates.Gone;
                progressBarStatusTextView.Visibility = Android.Views.ViewStates.Gone;

                layout.Orientation = Android.Widget.Orientation.Vertical;
                layout.AddView(_messageTextView);
                layout.AddView(progressBarViewSpinning);
                layout.AddView(progressBarViewHorizontal);
                layout.AddView(progressBarStatusTextView);
            }

            builder.SetView(layout);

            this._alertDialog = builder.Create();
        }

        public void Show()
        {
            // With no activity nothing happens, because there is no UI thread to run on.
            _activity?.RunOnUiThread(() =>
            {
                if (!_activity.IsFinishing)
                {
                    try
                    {
                        _alertDialog?.Show();
                    }
                    catch (Exception ex)
                    {
                        Log.Error(new Exception("LoadingOverlay.Show, Context is :" + _activity?.GetType().Name + ", Error : " + ex.Message), nameof(LoadingOverlay) + "." + nameof(Show));
                    }
                }
            });
        }

        public void Dismiss()
        {
            _activity?.RunOnUiThread(() =>
            {
                // Dismisses only a dialog that is showing, then drops the reference, which makes
                // IsShowing false from then on.
                if (!_activity.IsFinishing && IsShowing)
                {
                    _alertDialog.Dismiss();
                    _alertDialog = null;
                }
            });
        }
    }
}
