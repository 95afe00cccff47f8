/*
 * Hosts a Skia-drawn progress bar for a JobSearchEffortVM binding context. Whenever that context
 * is set, it hands the VM a SkiaProgressBar built on the progressCanvas element, and it forwards
 * the canvas's paint events to that bar.
 */
using Employment.Mobile.MIVELIA.XForms.VMs.JobSeekerDashboard;
using Employment.Mobile.MIVELIA.XForms.Views.Common;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Employment.Mobile.MIVELIA.XForms.Views.JobSeekerDashboard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class JobSearchEffortView : ContentView
    {
        /// <summary>
        /// Yields null when the binding context is missing or of another type.
        /// </summary>
        public JobSearchEffortVM VM => BindingContext as JobSearchEffortVM;

        public JobSearchEffortView()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (VM != null)
            {
                // Each binding-context change gives the VM a fresh SkiaProgressBar, replacing any
                // earlier one.
                VM.SkiaProgressBar = new SkiaProgressBar(progressCanvas);
            }
        }

        void OnCanvasViewPaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            // Does nothing if the binding context is not a JobSearchEffortVM or it has
            // no SkiaProgressBar.
            VM?.SkiaProgressBar?.OnCanvasViewPaintSurface(sender, args);
        }
    }
}
