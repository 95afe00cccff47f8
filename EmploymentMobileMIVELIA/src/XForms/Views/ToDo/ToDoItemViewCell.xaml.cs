using Employment.Mobile.MIVELIA.XForms.VMs.ToDo;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Employment.Mobile.MIVELIA.XForms.Views.ToDo
{
    /// <summary>
    /// One to-do row: coloured stripe, icon, title, time, attendance and action button. The list
    /// gives each cell a ToDoCellVM as BindingContext.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ToDoItemViewCell : ViewCell
    {
        public ToDoCellVM VM => BindingContext as ToDoCellVM;

        public ToDoItemViewCell()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // A reused cell gets another to-do, so its stripe is painted again.
            stripeCanvas.InvalidateSurface();
        }

        private void OnStripePaintSurface(object sender, SKPaintSurfaceEventArgs e)
        {
            VM?.PaintStripe(e.Surface.Canvas, e.Info.Rect);
        }
    }
}
