/*
 * Holds the free-text parts of a career profile.
 */
namespace Employment.Mobile.MIVELIA.Portable.Models.CareerProfile
{
	public class MyProfile
	{
        public string AboutMe { get; set; }
        /// <summary>
        /// The partial profile URL is kept as a plain string, with no format check applied here.
        /// </summary>
        public string LinkedInPartialProfileUrl { get; set; }
	}
}
