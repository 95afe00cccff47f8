/*
 * Abstract base for the app's fragment activities that registers the running activity with
 * ITopMostViewService on create, start and resume, and runs Forms and application setup before the
 * framework's OnCreate. A layout is inflated only when a subclass overrides ContentLayout. It also
 * clears caches under memory pressure, closes the soft keyboard on taps outside a focused text
 * field, forwards permission results to Xamarin.Essentials and hides the progress indicator when
 * the window detaches. Services are resolved from ServiceFactory on each property read rather than
 * stored.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.SystemPortable.Helpers;
using Employment.Mobile.SystemPortable.Models;
using Serilog;
using System;
using Xamarin.Essentials;

namespace Employment.Mobile.Base.AndroidUI
{
    public abstract class BaseActivity : FragmentActivity, IBaseView
    {
        #region Protected Members

        /// <summary>
        /// Each of these properties calls ServiceFactory.Resolve on every read, so the activity
        /// holds no service reference of its own.
        /// </summary>
        protected IAppInitialiserHelper _appInitialiserHelper { get => ServiceFactory.Resolve<IAppInitialiserHelper>(); }

        protected ITrackService _trackService { get => ServiceFactory.Resolve<ITrackService>(); }

        protected IMessageService _messageService { get => ServiceFactory.Resolve<IMessageService>(); }

        protected ITopMostViewService _topMostViewService { get => (ITopMostViewService)ServiceFactory.Resolve<ITopMostViewService>(); }

        /// <summary>Gets the id of the activity content layout file.</summary>
        protected virtual int ContentLayout { get => -1000; }

        #endregion Protected Members

        /// <summary>
        /// Subclasses set this to true before base OnCreate runs to skip application initialisation
        /// and the redirection check.
        /// </summary>
        public bool IsSplashActivity = false;

        public override void OnTrimMemory([GeneratedEnum] TrimMemory level)
        {
            // Moderate and Complete, the levels at or above Moderate, clear every cache through
            // Utilities.ClearAllCaches; lighter levels only reach the base handler.
            if (level >= TrimMemory.Moderate)
                Portable.Helpers.Utilities.ClearAllCaches();
            base.OnTrimMemory(level);
        }

        protected override void OnStart()
        {
            // Registering again on start and on resume points the service back at this activity
            // whenever it returns to the front, and resets FormContext to null each time.
            _topMostViewService.view = this;
            _topMostViewService.FormContext = null;
            base.OnStart();
        }

        protected override void OnResume()
        {
            _topMostViewService.view = this;
            _topMostViewService.FormContext = null;
            base.OnResume();
        }

        /// <summary>
        /// The base method is not called, so the framework saves no view or fragment state for this
        /// activity.
        /// </summary>
        protected override void OnSaveInstanceState(Bundle outState)
        {
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            _topMostViewService.view = this; //for getting context
            _topMostViewService.FormContext = null;
            // Forms initialisation and Platform.Init run before base OnCreate and before the
            // layout is set.
            _appInitialiserHelper.InitialiseForms();
            Platform.Init(this, savedInstanceState); //do not remove. need to initialise platform for activity to work

            // Application initialisation runs only while AppMetaData.Current is null and never for
            // a splash activity; the redirection check is awaited synchronously, blocking this
            // thread until it ends.
            if (!IsSplashActivity && AppMetaData.Current == null)
            {
                try
                {
                    _appInitialiserHelper.InitialiseApplication();
                    AsyncHelpers.RunSync(async () => await _appInitialiserHelper.CheckForRedirection());
                }
                catch (Exception ex)
                {
                    // Failures are only logged at verbose level, and creation carries on.
                    Log.Verbose(ex.ToString());
                }
            }

            base.OnCreate(savedInstanceState);

            //setting the content layout file
            //show an empty screen when if there is no content layout
            if (ContentLayout != -1000) //if content layout was set, else do not create layout
            {
                SetContentView(ContentLayout);

                // The home button's accessibility text depends on whether the activity implements
                // IFlyoutView.
                if (ActionBar != null)
                    ActionBar.SetHomeActionContentDescription((this is IFlyoutView) ? "Open navigation drawer" : "Navigate to previous screen");
            }
        }

        //...so that when touch on screen, the soft keyboard exits
        public override bool DispatchTouchEvent(MotionEvent motionEvent)
        {
            // Only the initial press is checked; when the focused view is an EditText and the raw
            // touch point falls outside its global visible rectangle, focus is cleared and the
            // keyboard hidden. The event is then always passed to the base, so normal touch
            // handling still runs.
            if (motionEvent.Action == MotionEventActions.Down)
            {
                View v = CurrentFocus;
                if (v is EditText)
                {
                    Android.Graphics.Rect touchedRect = new Android.Graphics.Rect();
                    v.GetGlobalVisibleRect(touchedRect);

                    if (!touchedRect.Contains((int)motionEvent.RawX, (int)motionEvent.RawY))
                    {
                        v.ClearFocus();
                        InputMethodManager imm = GetSystemService(Context.InputMethodService) as InputMethodManager;
                        imm?.HideSoftInputFromWindow(v.WindowToken, 0);
                    }
                }
            }
            return base.DispatchTouchEvent(motionEvent);
        }

        public void ShowCustomDialog(View view, string positiveText, EventHandler<DialogClickEventArgs> positiveEvent = null, string negativeText = null, EventHandler<DialogClickEventArgs> negativeEvent = null)
        {
            AlertDialog.Builder builder = new AlertDialog.Builder(this);
            // Empty delegates stand in for missing handlers so the button still shows and closes
            // the dialog; the negative button is added only when negativeText is given.
            if (positiveEvent == null) positiveEvent = delegate { };

            builder.SetView(view)
                    .SetPositiveButton(positiveText, positiveEvent);

            if (negativeText != null)
            {
                if (negativeEvent == null) negativeEvent = delegate { };
                builder.SetNegativeButton(negativeText, negativeEvent);
            }

            builder.Create().Show();
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            // Xamarin.Essentials receives the result first so its permission requests can
            // complete, then the base dispatches it as usual.
            Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        /// <summary>
        /// In case back button is pressed and loading dialog is still showing we want to make sure it gets hidden
        /// when this screen is not shown anqwmore it gets hidden.
        /// </summary>
        public override void OnDetachedFromWindow()
        {
            _messageService.HideProgress();
            base.OnDetachedFromWindow();
        }

    }
}
