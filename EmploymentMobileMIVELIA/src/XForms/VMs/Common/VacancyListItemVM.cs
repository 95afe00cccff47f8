/*
 * Turns a vacancy search result, carried in the model's UserData, into the strings and flags a job
 * list row binds to, and lets the user favourite or unfavourite the job. ModelUpdated runs the
 * base update first. Then, only when UserData is a VacancySearchModel, it rewrites every display
 * field from that model. FavouriteJob calls the vacancy service, flips the model's IsFavourite
 * only on a reported success, and reruns ModelUpdated so the icon and colour follow.
 */
using Employment.Mobile.MIVELIA.Portable.Models.Vacancy;
using Employment.Mobile.MIVELIA.Portable.Services.Interface;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.SystemPortable.Helpers;
using Serilog;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using static Employment.Mobile.MIVELIA.Portable.MIVELIAConstants;
using static Employment.Mobile.SystemPortable.Constants;

namespace Employment.Mobile.MIVELIA.XForms.VMs.Common
{
    public class VacancyListItemVM : GenericListItemVM
    {
        private string _external;
        private string _expires;
        private string _jobAge;
        private string _favouriteIcon;
        private string _favouriteColor;
        private string _positionsAvailable;
        private string _applyOnlineText;
        private string _newJobText;
        private bool _isViewed;
        private bool _isInternship;

        /// <summary>
        /// Resolved from the service factory on every access rather than cached.
        /// </summary>
        private IVacancyService _vacancyService => ServiceFactory.Resolve<IVacancyService>();

        public ICommand ToggleFavouriteCommand
        {
            get
            {
                // A new Command is created on each read; each run awaits FavouriteJob inside the
                // lambda.
                return new Command(async () =>
                {
                    await FavouriteJob();
                });
            }
        }

        public bool IsFavouritesEnabled
        {
            get
            {
                // Requires a signed-in user and a non-internship job. Only the IsInternship setter
                // raises a change notification for this property.
                return AuthenticationController.IsAuthenticated && !IsInternship;
            }
        }

        /// <summary>
        /// False when there is at most one position, because ModelUpdated then sets
        /// PositionsAvailable to an empty string.
        /// </summary>
        public bool HasPositionsAvailable => !string.IsNullOrEmpty(PositionsAvailable);

        public string External
        {
            get => _external;
            set => SetProperty(ref _external, value);
        }
        public string Expires
        {
            get => _expires;
            set => SetProperty(ref _expires, value);
        }
        public string JobAge
        {
            get => _jobAge;
            set => SetProperty(ref _jobAge, value);
        }
        public string FavouriteIcon
        {
            get => _favouriteIcon;
            set => SetProperty(ref _favouriteIcon, value);
        }
        public string FavouriteColor
        {
            get => _favouriteColor;
            set => SetProperty(ref _favouriteColor, value);
        }
        public string PositionsAvailable
        {
            get => _positionsAvailable;
            set
            {
                if (SetProperty(ref _positionsAvailable, value))
                {
                    OnPropertyChanged(nameof(HasPositionsAvailable));
                }
            }
        }
        public string ApplyOnlineText
        {
            get => _applyOnlineText;
            set => SetProperty(ref _applyOnlineText, value);
        }
        public string NewJobText
        {
            get => _newJobText;
            set => SetProperty(ref _newJobText, value);
        }
        public bool IsViewed
        {
            get => _isViewed;
            set => SetProperty(ref _isViewed, value);
        }

        public bool IsInternship
        {
            get => _isInternship;
            set
            {
                if (SetProperty(ref _isInternship, value))
                {
                    OnPropertyChanged(nameof(IsFavouritesEnabled));
                }
            }
        }

        public VacancyListItemVM() : base()
        {
            if (DesignMode.IsDesignModeEnabled)
            {
                // Design-time sample values only; here the favourite icon follows a random flag
                // unrelated to External.
                bool isExternal = Utilities.RandomBool();
                External = Utilities.RandomBool() ? "External" : null;
                Expires = "Expires: " + (Utilities.RandomBool() ? "N/A" : Utilities.RandomDateTime()
                    .ToString("dd MMM yyyy"));
                JobAge = DateTimeHelper.PrettyPrintDayShort((short)Random.Next(1, 400));
                FavouriteIcon = isExternal ? "\uF005" : "\uF006";
                FavouriteColor = isExternal ? "#FFD100" : "#7E7E7E";
                NewJobText = Utilities.RandomBool(0.8) ? "New" : string.Empty;
                ApplyOnlineText = Utilities.RandomBool(0.8) ? "apply" : string.Empty;
                PositionsAvailable = Utilities.RandomBool(0.8) ? $"({Random.Next(2, 100)} positions)" : string.Empty;
                IsViewed = Utilities.RandomBool();
            }
        }

        protected async override Task ModelUpdated()
        {
            await base.ModelUpdated();
            // Any other UserData type, or a null model, leaves the current display values as they
            // are.
            if (Model?.UserData is VacancySearchModel model)
            {
                External = model.IsExternalJob ? "External" : string.Empty;
                // DateTimeHelper.IsNullOrEmpty decides whether "N/A" is shown. Otherwise the date
                // is formatted as two-digit day, abbreviated month and four-digit year.
                Expires = "Expires: " + (DateTimeHelper.IsNullOrEmpty(model.ExpiryDate) ? "N/A" : model.ExpiryDate.ToString("dd MMM yyyy"));
                // The icon glyph and hex colour both follow IsFavourite, so they always change
                // together.
                FavouriteIcon = model.IsFavourite ? "\uF005" : "\uF006";
                FavouriteColor = model.IsFavourite ? "#FFD100" : "#7E7E7E";
                NewJobText = model.IsNewJob ? " New " : string.Empty;
                // Padded with spaces for display: 3 positions give " (3 positions) ", while 0 or 1
                // gives an empty string and hides the label through HasPositionsAvailable.
                PositionsAvailable = model.PositionsAvailable > 1 ? $" ({model.PositionsAvailable} positions) " : string.Empty;
                IsViewed = model.IsViewed;
                // Only the two listed how-to-apply codes get the "apply" label; any other code,
                // including null, gets an empty string.
                ApplyOnlineText = (model.HowToApplyCode == "EMAI" || model.HowToApplyCode == "APTR") ? "apply" : string.Empty;
                JobAge = DateTimeHelper.PrettyPrintDayShort(model.DaysOld);
                // Set last; its setter also refreshes IsFavouritesEnabled.
                IsInternship = model.IsInternship;
            }
        }

        private async Task FavouriteJob()
        {
            // Checked here because the command has no can-execute check and stays enabled when
            // favourites are unavailable.
            if (IsFavouritesEnabled)
            {
                if (Model?.UserData is VacancySearchModel model)
                {
                    // The service result decides the local flag: a false result leaves IsFavourite
                    // as it was, so the row keeps showing the old state.
                    if (model.IsFavourite)
                    {
                        if(await _vacancyService.DeleteFavouriteJob(model.VacancyId))
                        {
                            model.IsFavourite = false;
                        }
                    }
                    else
                    {
                        if (await _vacancyService.FavouriteJob(model.VacancyId))
                        {
                            model.IsFavourite = true;
                        }
                    }

                    // Rebuilds every display field from the model, including the base update, so
                    // the icon reflects the stored flag. This runs even when the service call
                    // returned false.
                    await ModelUpdated();
                }
            }
        }
    }
}
