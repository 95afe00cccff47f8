/*
 * A XAML-compiled view that passes each points-type selection change to the view model held in its
 * binding context.
 */
using Employment.Mobile.MIVELIA.XForms.VMs.JobSearchEffort;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Employment.Mobile.MIVELIA.XForms.Views.JobSearchEffort
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PBASReportPointsView : ContentView
    {
        /// <summary>
        /// Null whenever BindingContext is unset or is not a PBASReportPointsVM.
        /// </summary>
        public PBASReportPointsVM VM
        {
            get { return BindingContext as PBASReportPointsVM; }        
        }

        public PBASReportPointsView()
        {
            InitializeComponent();
        }

        void OnSelectedIndexChanged_PointsType(object sender, EventArgs e)
        {
            // Both sender and e are ignored; the view model is left to read the new selection
            // itself.
            VM.ChangeSelectedPointsType();
        }
    }
}
