/*
 * Backs a developer test page. The constructor fills HtmlText with generated HTML and ABool with a
 * random value, so controls bound to them have content to show. ActivityCmd opens the
 * "ActivitySearch" view through the navigation helper.
 */
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Helpers;
using System.Windows.Input;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.VMs.Testing
{
    public class PageVM : BaseViewModel
    {
        #region Properties
        public ICommand ActivityCmd
        {
            // A new LinkItem is built on every execution from the labels "Activity Search" and
            // "ActivitySearch".
            get { return new Command(() => { _navigateToScreen.StartView(new LinkItem("Activity Search", "ActivitySearch")); }); }
        }

        public string Introduction => "This is a testing page for any controls we need to check work without having to go through authentication and already wired up with a VM and page correctly<br><br>It is not available in production automagically.";
        
        string _htmlText;
        public string HtmlText
        {
            get { return _htmlText;}
            set { SetProperty(ref _htmlText, value); }
        }

        bool _aBool;
        public bool ABool
        {
            get { return _aBool;}
            set { SetProperty(ref _aBool, value); }
        }
        #endregion
        
        public PageVM()
        {
            HtmlText = Utilities.GenerateHtml(null, true);
            ABool = Utilities.RandomBool();
        }
    }
}
