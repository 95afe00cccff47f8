/*
 * Loads one occupation's details and indicators for the code given at construction and pushes them
 * into the view. Initialise sets the view's Loading flag, runs the fetch from the vacancy service
 * inside a progress dialog, then clears the flag once that dialog call returns.
 * MoreInformationPressed sends the view to an external page built from the same stored code.
 */
using System;
using System.Threading.Tasks;

using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Controllers;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.MIVELIA.Portable.Services.Interface;
using Employment.Mobile.MIVELIA.Portable.ViewInterfaces.JobOutlook;

namespace Employment.Mobile.MIVELIA.Portable.Controllers.JobOutlook
{
    public class OccupationIndicatorsController : GenericController<IOccupationIndicatorsView, IVacancyService>
    {
        private string anzscoCode;

        /// <summary>
        /// Resolved from ServiceFactory on each access rather than held in a field.
        /// </summary>
        private IMessageService _messageService
        {
            get
            {
                return ServiceFactory.Resolve<IMessageService>();
            }
        }

        public OccupationIndicatorsController(IOccupationIndicatorsView view, string anzscoCode) : base(view, ServiceFactory.Resolve<IVacancyService>())
        {
            this.anzscoCode = anzscoCode;
            // The code is stored before the check, but the throw still stops construction, so a
            // created controller always has a non-null code.
            if (this.anzscoCode == null)
            {
                throw new ArgumentNullException("anzscoCode", "You must pass an anzsco_code in!");
            }
        }

        public override async Task Initialise()
        {
            view.Loading = true;
            // The fetch runs as the dialog's task, so Loading is cleared only after the dialog
            // call has awaited it.
            await _messageService.ExecuteTaskWithProgressDialogAsync("Loading..", string.Empty, async () =>
            {
                var occupationIndicators = await model.GetOccupationIndicators(anzscoCode);
                // A null result leaves the view unpopulated, and a null indicator list skips only
                // the indicators, not the name, education and description.
                if (occupationIndicators != null)
                {
                    view.PopulateView(occupationIndicators.Name, occupationIndicators.Education, occupationIndicators.Description);
                    if (occupationIndicators.Indicators != null)
                    {
                        foreach (var indicator in occupationIndicators.Indicators)
                        {
                            view.AddIndicator(indicator);
                        }
                    }
                }
            }, null);
            view.Loading = false;
        }

        public void MoreInformationPressed()
        {
            // The page address takes the stored code as its query value, unencoded.
            view.GoToWebsite($"http://joboutlook.gov.au/occupation.aspx?code={anzscoCode}");
        }
    }
}
