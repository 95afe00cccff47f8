/*
 * Xamarin.Forms page binding its compiled XAML to a supplied skill view model.
 */
using Employment.Mobile.MIVELIA.XForms.VMs.CareerProfile;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Employment.Mobile.MIVELIA.XForms.Views.CareerProfile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SkillPage : Common.BaseContentPage
    {
        internal SkillPage ()
		{
			InitializeComponent ();	
        }
        /// <summary>
        /// Chains to the internal constructor so controls exist before bindings resolve.
        /// </summary>
        public SkillPage(SkillVM skill) : this()
        {
            BindingContext = skill;
        }
    }
}
