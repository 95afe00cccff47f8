/*
 * Hosts two child view models, one for internship search and one for the user's own internships,
 * both registered as pages through AddVMPage. PageLoaded starts false. While the page is on screen
 * it listens for "BasePageLoadedPropertyChanged" from any BaseViewModel, and sets PageLoaded true
 * only when both children report loaded. The listener is removed when the page disappears.
 */
using Employment.Mobile.SystemPortable;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.VMs.Internships
{
    public class InternshipSearchVM : BaseViewModel
    {
        int _selectedTabIndex;

        public int SelectedTabIndex
        {
            get { return _selectedTabIndex;}
            set { SetProperty(ref _selectedTabIndex, value); }
        }

        public InternshipSearchViewVM InternshipSearchViewVM { get; set; } = new InternshipSearchViewVM();

        public MyInternshipsVM MyInternshipsVM { get; set; } = new MyInternshipsVM();

        public InternshipSearchVM()
        {
            PageLoaded = false;

            //Bindings don't work in previewer....
            if (DesignMode.IsDesignModeEnabled)
            {
                SelectedTabIndex = Constants.Random.Next(1);
            }

            AddVMPage(InternshipSearchViewVM);
            AddVMPage(MyInternshipsVM);
        }

        public override async Task OnAppearing()
        {
            MessagingCenter.Subscribe<BaseViewModel>(this, "BasePageLoadedPropertyChanged", sender =>
            {
                // Any sender triggers a recheck of both children, so the message's sender itself
                // is never inspected.
                PageLoaded = InternshipSearchViewVM.PageLoaded && MyInternshipsVM.PageLoaded;
            });
        }

        public override async Task OnDisappearing()
        {
            MessagingCenter.Unsubscribe<BaseViewModel>(this, "BasePageLoadedPropertyChanged");
        }
    }
}
