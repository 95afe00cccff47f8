/*
 * Popup page code-behind that loads its compiled XAML and exposes its binding context as a typed
 * view model.
 */
using Employment.Mobile.MIVELIA.XForms.VMs.Internships;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Employment.Mobile.MIVELIA.XForms.Views.Internships
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class InternshipApproval : PopupPage
  {
    /// <summary>
    /// Returns null when BindingContext is unset or is of another type.
    /// </summary>
    public InternshipApprovalVM VM => BindingContext as InternshipApprovalVM;


    public InternshipApproval()
    {
      InitializeComponent();
    }
  }
}
