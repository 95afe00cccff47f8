/*
 * Shows a redirect notice built from an injected WebsiteRedirectArgs. When the model arrives,
 * ModelInjected copies its title and message into the page, prefixes the call-to-action text with
 * a glyph, and hides the time. ActionCommand then resolves the navigation service and starts the
 * view at the model's CTALink.
 */
using Employment.Mobile.MIVELIA.iOSUI.Shared;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.SystemPortable;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.VMs.WebsiteRedirect
{
    public class PageVM : BaseViewModel<WebsiteRedirectArgs>
    {
        public ICommand ActionCommand
        {
            // Reads Model only when executed, so it depends on ModelInjected having received a
            // model before the button is tapped.
            get { return new Command(() => { ServiceFactory.Resolve<INavigationService>().StartView(Model.CTALink); }); }
        }

        string _time;
        public string Time
        {
            get { return _time;}
            set { SetProperty(ref _time, value); }
        }
        
        bool _showTime;
        public bool ShowTime
        {
            get { return _showTime;}
            set { SetProperty(ref _showTime, value); }
        }
        
        string _actionTitle;
        public string ActionTitle
        {
            get { return _actionTitle;}
            set { SetProperty(ref _actionTitle, value); }
        }

        string _description;
        public string Description
        {
            get { return _description;}
            set { SetProperty(ref _description, value); }
        }

        protected override Task ModelInjected()
        {
            Title = Model.Title;
            Description = Model.Message;
            ActionTitle = $"\uF08E   {Model.CTAMessage}";
            ShowTime = false;

            return base.ModelInjected();
        }
    }
}
