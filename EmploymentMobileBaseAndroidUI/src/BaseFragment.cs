/*
 * Base fragment that exposes IMessageService and ITrackService, resolved from ServiceFactory on
 * each read, clears all caches when memory trimming reaches Moderate or above, and hides any
 * progress indicator when the fragment is destroyed.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.IoC;
using System;

namespace Employment.Mobile.Base.AndroidUI
{
    public class BaseFragment : Fragment, IBaseView
    {
        protected IMessageService _messageService { get => ServiceFactory.Resolve<IMessageService>(); }

        protected ITrackService _trackService { get => ServiceFactory.Resolve<ITrackService>(); }

        #region Constructors without parameters

        public BaseFragment() : base()
        {
        }

        #endregion Constructors without parameters

        #region Auto Generated

        /// <summary>
        /// Constructor the Xamarin runtime uses to wrap an existing Java instance.
        /// </summary>
        public BaseFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        #endregion Auto Generated

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override void OnTrimMemory([GeneratedEnum] TrimMemory level)
        {
            if (level >= TrimMemory.Moderate)
                Portable.Helpers.Utilities.ClearAllCaches();
            base.OnTrimMemory(level);
        }

        public override void OnDestroy()
        {
            // Hiding the progress here keeps an indicator from staying on screen after the
            // fragment is gone.
            _messageService.HideProgress();
            base.OnDestroy();
        }
    }
}
