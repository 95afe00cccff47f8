/*
 * Compiled XAML page code-behind exposing its binding context as the attendance view model.
 */
using Employment.Mobile.MIVELIA.XForms.VMs.ToDo;
using Employment.Mobile.MIVELIA.XForms.Views.Common;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Employment.Mobile.MIVELIA.XForms.Views.ToDo
{
	[XamlCompilation(XamlCompilationOptions.Compile)]    
	public partial class RecordAttendance : BaseContentPage
	{
        /// <summary>
        /// Yields null if the binding context is unset or another type.
        /// </summary>
        public RecordAttendanceVM VM => BindingContext as RecordAttendanceVM;
        public RecordAttendance ()
		{
			InitializeComponent ();
		}
	}
}
