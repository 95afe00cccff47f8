/*
 * Draws the to-do page's classification bar by passing SkiaSharp paint events to the page's view
 * model with the canvas and bounds.
 */
using Employment.Mobile.MIVELIA.XForms.VMs.ToDo;
using Employment.Mobile.MIVELIA.XForms.Views.Common;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Employment.Mobile.MIVELIA.XForms.Views.ToDo
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ToDoDetails : BaseContentPage
	{
		public ToDoDetailsVM VM => this.BindingContext as ToDoDetailsVM;

		public ToDoDetails()
		{
			InitializeComponent();
		}

		private void OnClassificationBarPaintSurface(object sender, SKPaintSurfaceEventArgs args)
		{
			if (args != null) {
				VM?.PaintStripe(args.Surface?.Canvas, args.Info.Rect, true);
			}
		}
	}
}
