/*
 * Code-behind for an interview practice page that hands its lifecycle and control events to a
 * PageVM view model, which does all the loading, searching and selection work.
 */
using System.Threading.Tasks;
using Employment.Mobile.MIVELIA.XForms.Views.Common;
using Employment.Mobile.MIVELIA.XForms.VMs.InterviewPractice;
using Employment.Mobile.MIVELIA.Portable.Models.Interview;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.Views.InterviewPractice
{
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page : BaseContentPage
    {
        /// <summary>
        /// Null unless BindingContext holds a PageVM, so every method below needs one set first.
        /// </summary>
        public PageVM VM => BindingContext as PageVM;

        public Page()
        {
            InitializeComponent();
        }

        protected override async Task Init()
        {
            // Refresh starts only after Init has completed.
            await VM.Init();
            await VM.Refresh();
        }

        private async void Handle_IndustrySelectedIndexChanged(object sender, System.EventArgs e)
        {
            await VM.SearchForVideos();
        }

        private void Handle_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // The cast yields null when the selection is cleared or the item is not an
            // InterviewPracticeItem.
            VM.SelectedVideo(e.SelectedItem as InterviewPracticeItem);
        }
    }
}
