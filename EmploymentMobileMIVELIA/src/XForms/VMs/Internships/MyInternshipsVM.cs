/*
 * Loads the user's internship agreements into Internships for display, with a progress indicator
 * shown while loading. Each non-null agreement has its AgreementStatusCode replaced by the
 * description that _adwService returns under "WJA". It is then wrapped in an InternshipItemVM,
 * added to the list, and initialised. A null or empty result leaves an empty collection.
 */
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.Base.Portable.IoC;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace Employment.Mobile.MIVELIA.XForms.VMs.Internships
{
    public class MyInternshipsVM : BaseViewModel
    {
        /// <summary>
        /// The service is resolved again on every access because this is an expression-bodied
        /// property.
        /// </summary>
        private IInternshipService _internshipService => ServiceFactory.Resolve<IInternshipService>();

        private ObservableCollection<InternshipItemVM> _internships;

        public ObservableCollection<InternshipItemVM> Internships
        {
            get => _internships;
            set => SetProperty(ref _internships, value);
        }

        public override async Task Init()
        {
            PageLoaded = false;
            _messageService.ShowProgress("Loading data...");

            // A new empty collection replaces any earlier one, so running Init again does not
            // duplicate items.
            Internships = new ObservableCollection<InternshipItemVM>();
            var agreements = await _internshipService.GetInternshipAgreements();

            if (agreements != null && agreements.Any())
            {
                foreach (var internshipItem in agreements)
                {
                    if (internshipItem != null)
                    {
                        // This overwrites the code with its description, so the model no longer
                        // holds the original status code after Init.
                        internshipItem.AgreementStatusCode = await _adwService.GetAdwDescription("WJA", internshipItem.AgreementStatusCode);

                        var internshipVM = new InternshipItemVM()
                        {
                            Model = internshipItem,
                        };

                        // The item is added before it is initialised, so it is in the collection
                        // while its own Init runs.
                        Internships.Add(internshipVM);

                        await AddAndInitVMPage(internshipVM);
                    }
                }
            }

            // Progress is hidden, and PageLoaded set, only after every item has been looked up and
            // initialised in sequence.
            _messageService.HideProgress();
            PageLoaded = true;
        }
    }
}
