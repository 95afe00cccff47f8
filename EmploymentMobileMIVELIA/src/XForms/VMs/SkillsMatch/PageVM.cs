/*
 * Gives a page two labelled buttons whose commands open external web pages on the device through
 * Utilities.OpenUrlOnDevice.
 */
using Employment.Mobile.MIVELIA.XForms.Views.SkillsMatch;
using System.Windows.Input;
using Xamarin.Forms;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.SystemPortable.Helpers;

namespace Employment.Mobile.MIVELIA.XForms.VMs.SkillsMatch
{
    public class PageVM : BaseViewModel
    {
        /// <summary>
        /// Both labels are fixed strings: a glyph code point, two spaces, then the caption.
        /// </summary>
        public string MySkillsButtonText => "\uF08E  My Skills";

        public string SkillsMatchButtonText => "\uF08E  Skills Match";

        public ICommand MySkillsTapped => new Command(() => RedirectToMySkills());

        public ICommand SkillsMatchTapped => new Command(() => RedirectToSkillsMatch());

        private void RedirectToMySkills()
        {
            // Besides the address, it passes the page name and this method's name as strings, and
            // null as the last argument.
            Utilities.OpenUrlOnDevice("https://www.myskills.gov.au/courses/search", "SkillsMatch", "RedirectToMySkills", null);
        }

        private void RedirectToSkillsMatch()
        {
            Utilities.OpenUrlOnDevice("https://joboutlook.gov.au/skills-match.aspx", "SkillsMatch", "RedirectToSkillsMatch", null);
        }
    }
}
