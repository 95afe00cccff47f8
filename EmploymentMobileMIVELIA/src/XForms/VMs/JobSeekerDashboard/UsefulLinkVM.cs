/*
 * Backs a tips-and-advice tile built from a TipsAndAdvice item. On tap, it either opens an in-app
 * screen named by Screen or opens TargetUrl on the device.
 */
namespace Employment.Mobile.MIVELIA.XForms.VMs.JobSeekerDashboard
{
    using System.Collections.Generic;
    using System.Windows.Input;
    using Employment.Mobile.MIVELIA.Portable.Models;
    using Employment.Mobile.MIVELIA.XForms.VMs.Common;
    using Employment.Mobile.Base.Portable;
    using Employment.Mobile.Base.Portable.Helpers;
    using Employment.Mobile.Base.Portable.IoC;
    using Serilog;
    using Xamarin.Forms;

    public class UsefulLinkVM : DashboardBaseVM
    {
        public ICommand TileTapped => new Command(() => this.NavigateToUrl());

        public string TargetUrl { get; set; }

        public string Screen { get; set; }

        /// <summary>
        /// Copies the item's title, URL and screen name; the parameterless constructor below leaves
        /// all three unset.
        /// </summary>
        public UsefulLinkVM(TipsAndAdvice tipsAndAdvice)
        {
            this.Title = tipsAndAdvice.Title;
            this.TargetUrl = tipsAndAdvice.Url;
            this.Screen = tipsAndAdvice.Screen;
        }

        public UsefulLinkVM()
        {
        }

        public void NavigateToUrl()
        {
            // Taps are ignored while a refresh is running.
            if (_busyRefreshing)
            {
                return;
            }

            // A non-empty Screen takes priority, so TargetUrl is used only when no screen name is
            // given.
            if (!string.IsNullOrEmpty(this.Screen))
            {
                Log.Verbose($"{nameof(UsefulLinkVM)}.OpenScreen");

                this._trackService.TrackEvent("Open Tips and Advice", new Dictionary<string, string>
                {
                    { "screen", nameof(UsefulLinkVM) }
                });

                this._navigateToScreen.StartView(new LinkItem("Tips and Advice", this.Screen));
            }
            else
            {
                // The tracking name passed here labels the external link opening, in place of the
                // TrackEvent call used in the screen branch.
                Utilities.OpenUrlOnDevice(this.TargetUrl, nameof(UsefulLinkVM), "Open_Tips_and_Advice_Link");
            }
        }
    }
}
