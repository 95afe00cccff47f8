/*
 * Contract for a view showing one activity's address, map position and HTML content, with binding
 * and closing.
 */
using Employment.Mobile.Base.Portable;

namespace Employment.Mobile.MIVELIA.Portable
{
    public interface IActivityDetailsView
    {
        string Address { get; set; }

        GeoPosition Location { get; set; }

        string HtmlContent { get; set; }

        void BindData();

        void CloseView();
    }
}
