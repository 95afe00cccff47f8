/*
 * Extends a generic list row with provider-specific display state: a star rating image, a
 * favourite glyph and a new-site flag, all read from a Provider held in the model's UserData.
 * ModelUpdated refreshes these after the base row update has run. The favourite command flips the
 * flag, adds or removes the provider through the favourite service, writes the new flag back to
 * the provider and then reruns ModelUpdated.
 */
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.MIVELIA.Portable.Models;
using Employment.Mobile.MIVELIA.Portable.Models.Providers;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.IoC;
using Serilog;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.VMs.Common
{
    public class ProviderListItemVM : GenericListItemVM
    {
        /// <summary>
        /// Resolved from the service factory on every access rather than stored.
        /// </summary>
        private IFavouriteService _favouriteService => ServiceFactory.Resolve<IFavouriteService>();

        public ICommand FavouriteProvider_Touch => new Command(async () => await FavouriteProvider());

        private string _starRatingIcon;
        public string StarRatingIcon
        {
            get { return _starRatingIcon; }
            set { SetProperty(ref _starRatingIcon, value); }
        }

        /// <summary>
        /// Computed from IsFavourite with no backing field, which is why the IsFavourite setter
        /// raises a change notice for this property.
        /// </summary>
        public string FavouriteIcon
        {
            get
            {
                return IsFavourite ? "\uF005" : "\uF006";
            }
        }

        private bool _isFavourite;
        public bool IsFavourite
        {
            get { return _isFavourite; }
            set
            {
                if (SetProperty(ref _isFavourite, value))
                {
                    OnPropertyChanged(nameof(FavouriteIcon));
                }
            }
        }

        private bool _isNewSite;
        public bool IsNewSite
        {
            get { return _isNewSite; }
            set { SetProperty(ref _isNewSite, value); }
        }

        public ProviderListItemVM()
        {
            if (DesignMode.IsDesignModeEnabled)
            {
                SetStarRatingIcon("3");
                IsFavourite = Utilities.RandomBool();
            }
        }

        protected override async Task ModelUpdated()
        {
            await base.ModelUpdated();

            if (Model?.UserData is Provider provider)
            {
                SetStarRatingIcon(provider.SiteRating);
                IsFavourite = provider.IsFavourite;
                IsNewSite = provider.IsNewSite;
            }
        }

        /// <summary>
        /// Rows whose UserData is not a Provider ignore the command. The flag is flipped before the
        /// service call and copied to the provider before ModelUpdated runs, so rereading the
        /// provider keeps the new state instead of restoring the old one.
        /// </summary>
        private async Task FavouriteProvider()
        {
            if (Model?.UserData is Provider provider)
            {
                IsFavourite = !IsFavourite;

                if (IsFavourite)
                {
                    await _favouriteService.AddFavourite("FP", provider.Key, string.Empty, provider);
                }
                else
                {
                    await _favouriteService.RemoveFavourite("FP", provider.Key, string.Empty);
                }

                provider.IsFavourite = IsFavourite;

                Log.Verbose($"ProviderListItemVM.FavouriteProvider: Provider {(IsFavourite ? "favourited" : "un-favourited")} {provider.Key}");

                await ModelUpdated();
            }
        }

        /// <summary>
        /// Only the strings "1" to "5" map to an embedded star image; anything else, including null
        /// or "0", sets the icon to an empty string. For example, "3" selects star_3.png.
        /// </summary>
        private void SetStarRatingIcon(string siteRating)
        {
            switch (siteRating)
            {
                case "1":
                    StarRatingIcon = "Employment.Mobile.MIVELIA.Portable.Files.images.star_1.png";
                    break;
                case "2":
                    StarRatingIcon = "Employment.Mobile.MIVELIA.Portable.Files.images.star_2.png";
                    break;
                case "3":
                    StarRatingIcon = "Employment.Mobile.MIVELIA.Portable.Files.images.star_3.png";
                    break;
                case "4":
                    StarRatingIcon = "Employment.Mobile.MIVELIA.Portable.Files.images.star_4.png";
                    break;
                case "5":
                    StarRatingIcon = "Employment.Mobile.MIVELIA.Portable.Files.images.star_5.png";
                    break;

                default:
                    StarRatingIcon = string.Empty;
                    break;
            }
        }
    }
}
