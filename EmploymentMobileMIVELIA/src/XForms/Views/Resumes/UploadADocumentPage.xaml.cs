/*
 * Code-behind for a page deriving from BaseContentPage, whose XAML layout is compiled at build
 * time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Employment.Mobile.MIVELIA.XForms.Views.Common;

namespace Employment.Mobile.MIVELIA.XForms.Views.Resumes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UploadADocumentPage : BaseContentPage
    {

        public UploadADocumentPage()
        {
            // Builds the XAML-declared controls, so named elements stay null until this call
            // returns.
            InitializeComponent();            
        }
    }
}
