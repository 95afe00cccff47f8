using Employment.Mobile.Base.Portable.Models;
using Employment.Mobile.SystemPortable.Helpers;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.VMs.CareerProfile
{
    /// <summary>
    /// Data for one tab button: an icon, a title and the command run when it is tapped.
    /// </summary>
    public class TabButtonVM
    {
        /// <summary>
        /// The text to show on the button
        /// </summary>
        public string Label => Title?.Replace("\n", " ") ?? string.Empty;

        /// <summary>
        /// The icon to show on the button
        /// </summary>
        public string Icon { get; set; }

        /// <summary>
        /// The title to show on the view
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// The command to perform when the button is tapped
        /// </summary>
        public ICommand TappedCommand { get; set; }

        public TabButtonVM() { }
    }
}
