/*
 * Plain content page listing favourite jobs, whose constructor only loads its declared layout.
 */
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.Views.Jobs
{
    // FavouriteJobsPage
    public partial class FavouriteJobsPage : ContentPage
    {
        // FavouriteJobsPage
        public FavouriteJobsPage()
        {
            InitializeComponent();
        }
    }
}
