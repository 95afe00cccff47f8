/*
 * Code-behind for a XAML page that exposes its binding context as a typed view model.
 */
using Employment.Mobile.MIVELIA.XForms.Views.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Employment.Mobile.MIVELIA.XForms.Views.SkillsMatch
{
    public partial class Page : BaseContentPage
    {
        /// <summary>
        /// Yields null while BindingContext is unset or holds another type.
        /// </summary>
        public VMs.SkillsMatch.PageVM VM => BindingContext as VMs.SkillsMatch.PageVM;

        public Page()
        {
            InitializeComponent();
        }
    }
}
