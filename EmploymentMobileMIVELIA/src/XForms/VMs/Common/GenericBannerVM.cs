/*
 * Drives a dismissable, tappable banner. Assigning GenericBanner copies its text, icon, colours
 * and flags into bindable properties. The two commands each turn a dismiss or a tap into an
 * analytics event plus a MessagingCenter message whose name ends with BannerType. Before acting,
 * each command checks a per-type flag in the cache and then sets it with the provider's OneSecond
 * lifetime, so repeats within that window are dropped. Neither command changes the banner's own
 * state; subscribers to the message must react, for example by setting IsDismissed or replacing
 * GenericBanner.
 */
using Employment.Mobile.MIVELIA.Portable.Models.Forms;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.Models;
using Employment.Mobile.Base.Portable.Models.Cache;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.VMs.Common
{
    public class GenericBannerVM : DashboardBaseVM
    {
        private string _icon;
        /// <summary>
        /// This is the same default background that the GenericBanner setter restores when the
        /// banner is set to null.
        /// </summary>
        private Color _backgroundColor = Color.FromHex("#F9F0DF");
        private Color _iconColor = Color.DarkGray;
        private string _bannerTitle;
        private Color _titleColor = Color.Black;
        private string _bannerDescription;
        private Color _descriptionColor = Color.DarkGray;
        private bool _isDismissable;
        // No banner yet counts as dismissed, as a null banner does (setting null again changes nothing).
        private bool _isDismissed = true;
        private GenericBanner _genericBanner;
        private string _accessibleTextForDismiss = "Dismiss banner";

        /// <summary>
        /// Both commands are built anew on every read; the handlers they wrap keep no state of
        /// their own.
        /// </summary>
        public virtual ICommand DismissCommand => new Command(DismissBanner);
        public virtual ICommand NavigateCommand => new Command(OnBannerTapped);

        /// <summary>
        /// Recomputed on each read; the Icon setter raises its change notification, since nothing
        /// else would tell a binding that it moved.
        /// </summary>
        public bool IconVisible => !string.IsNullOrEmpty(Icon);

        /// <summary>
        /// DataModel and BannerType are plain auto properties with no change notification; the
        /// commands read BannerType when they run.
        /// </summary>
        public object DataModel { get; set; }

        public string BannerType { get; set; }

        public Color BackgroundColor
        {
            get => _backgroundColor;
            set => SetProperty(ref _backgroundColor, value);
        }
        public Color IconColor
        {
            get => _iconColor;
            set => SetProperty(ref _iconColor, value);
        }
        public string Icon
        {
            get => _icon;
            set
            {
                if(SetProperty(ref _icon, value))
                {
                    OnPropertyChanged(nameof(IconVisible));
                }
            }
        }
        public string BannerTitle
        {
            get => _bannerTitle;
            set => SetProperty(ref _bannerTitle, value);
        }
        public Color TitleColor
        {
            get => _titleColor;
            set => SetProperty(ref _titleColor, value);
        }
        public string BannerDescription
        {
            get => _bannerDescription;
            set => SetProperty(ref _bannerDescription, value);
        }
        public Color DescriptionColor
        {
            get => _descriptionColor;
            set => SetProperty(ref _descriptionColor, value);
        }
        public bool IsDismissable
        {
            get => _isDismissable;
            set => SetProperty(ref _isDismissable, value);
        }

        public bool IsDismissed
        {
            get => _isDismissed;
            set => SetProperty(ref _isDismissed, value);
        }

        public string AccessibleTextForDismiss
        {
            get => _accessibleTextForDismiss;
            set => SetProperty(ref _accessibleTextForDismiss, value);
        }

        public GenericBanner GenericBanner
        {
            get => _genericBanner;
            set
            {
                // SetProperty returns false for the same reference, so reassigning the current
                // banner does not refresh the copied values.
                if (SetProperty(ref _genericBanner, value))
                {
                    // A null banner resets every field: strings to empty, DataModel to null,
                    // colours to the same defaults as the field initialisers, IsDismissable to
                    // false and IsDismissed to true. A non-null banner's hex strings go straight
                    // to Color.FromHex.
                    BannerTitle = _genericBanner?.BannerTitle ?? string.Empty;
                    BannerDescription = _genericBanner?.BannerDescription ?? string.Empty;
                    Icon = _genericBanner?.Icon ?? string.Empty;
                    IsDismissable = _genericBanner?.IsDismissable ?? false;
                    IconColor = _genericBanner == null ? Color.DarkGray : Color.FromHex(_genericBanner.IconColorHex);
                    BackgroundColor = _genericBanner == null ? Color.FromHex("#F9F0DF") : Color.FromHex(_genericBanner.BackgroundColorHex);
                    TitleColor = _genericBanner == null ? Color.Black : Color.FromHex(_genericBanner.TitleTextColorHex);
                    DescriptionColor = _genericBanner == null ? Color.DarkGray : Color.FromHex(_genericBanner.DescriptionTextColorHex);
                    AccessibleTextForDismiss = _genericBanner?.AccessibleTextForDismiss ?? string.Empty;
                    BannerType = _genericBanner?.BannerType ?? string.Empty;
                    IsDismissed = _genericBanner?.IsDismissed ?? true;
                    DataModel = _genericBanner?.DataModel;

                }
            }
        }

        public GenericBannerVM() : base()
        {
            // Fills random sample text, icon and dismissability only in the designer previewer, so
            // the layout can be seen without a banner.
            if(DesignMode.IsDesignModeEnabled)
            {
                BannerTitle = Utilities.GenerateSentences(1, particle: " ");
                BannerDescription = Utilities.GenerateSentences(2, particle: " ");
                Icon = Utilities.RandomFontAwesomeCode();
                IsDismissable = Utilities.RandomBool();
            }
        }
        
        private void DismissBanner()
        {
            // A banner type is needed to build the keys; nothing happens during a refresh or when
            // the banner is not dismissable; a set cache flag means this type was dismissed within
            // the last OneSecond period. With BannerType "X" the key is
            // "GenericBannerDismissed_Partial.X".
            if (!string.IsNullOrEmpty(BannerType) && !_busyRefreshing && IsDismissable && !_cacheProvider.Get<bool>(string.Concat("GenericBannerDismissed_Partial", ".", BannerType), CacheClassification.Unclassified))
            {
                // The flag is set before the event and message, so a second dismiss raised while
                // those run already finds it set.
                _cacheProvider.Set(string.Concat("GenericBannerDismissed_Partial", ".", BannerType), true, _cacheProvider.OneSecond, CacheClassification.Unclassified);

                _trackService.TrackEvent("generic_banner_dismissed", new Dictionary<string, string>
                {
                    {"screen", "JobsOfInterest" },
                    {"banner_type", BannerType }
                });
                
                // The message name carries the type, e.g. "GenericBanner.DismissGenericBanner.X",
                // so each listener hears only its own banner type; this VM is the sender.
                MessagingCenter.Send(this, string.Concat("GenericBanner.DismissGenericBanner.", BannerType));
            }
        }

        private void OnBannerTapped()
        {
            // This is the same guard as DismissBanner without the IsDismissable check. It uses its
            // own flag key, so a recent dismiss does not block a tap.
            if (!string.IsNullOrEmpty(BannerType) && !_busyRefreshing && !_cacheProvider.Get<bool>(string.Concat("GenericBannerTapped_Partial", ".", BannerType), CacheClassification.Unclassified))
            {
                _cacheProvider.Set(string.Concat("GenericBannerTapped_Partial", ".", BannerType), true, _cacheProvider.OneSecond, CacheClassification.Unclassified);

                _trackService.TrackEvent("generic_banner_tap", new Dictionary<string, string>
                {
                    {"screen", "JobsOfInterest" },
                    {"banner_type", BannerType }
                });

                // Sent as "GenericBanner.GenericBannerTapped." plus the type; any navigation is
                // left to the subscriber.
                MessagingCenter.Send(this, string.Concat("GenericBanner.GenericBannerTapped.", BannerType));
            }
        }
    }
}
