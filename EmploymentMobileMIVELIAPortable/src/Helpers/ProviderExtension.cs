/*
 * Provider helpers: one tests a contract type against a fixed list of codes, and one fills a
 * provider list item view from a Provider. That view fill maps the site rating code to an icon and
 * label through GetSiteRatingObjectFromNumber.
 */
using Employment.Mobile.MIVELIA.Portable.Models.Providers;
using System.Collections.Generic;

namespace Employment.Mobile.MIVELIA.Portable.Helpers
{
    public static class ProviderExtension
    {
        /// <summary>
        /// Contains compares strings ordinally, so only exact, case-matching "DESA" or "DESB"
        /// match, and null gives false.
        /// </summary>
        private static readonly List<string> _desContractCodes = new List<string> { "DESA", "DESB" };

        public static bool IsDesContract(this string contractType)
        {
            return _desContractCodes.Contains(contractType);
        }

        public static void BindView(this Provider provider, IProviderListItemView itemView)
        {
            itemView.Title = provider.SiteName;
            // Joined even when a part is empty, e.g. Location "" and State "B" give " | B".
            itemView.Location = provider.Location + " | " + provider.State;
            // The specialty is appended only when present, e.g. contract "C" and specialty "S"
            // give "C - S".
            if (!string.IsNullOrEmpty(provider.SpecialtyDesc))
            {
                itemView.Description = provider.ContractDesc + " - " + provider.SpecialtyDesc;
            }
            else
            {
                itemView.Description = provider.ContractDesc;
            }
            var SiteRating = GetSiteRatingObjectFromNumber(provider.SiteRating);
            // Only code "0" yields "N/A", which gets a longer label here; unknown codes keep empty
            // text and icon.
            if (SiteRating.Text == "N/A")
            {
                SiteRating.Text = "Site Rating N/A";
            }
            itemView.StarRating = SiteRating;
            itemView.IsFavorite = provider.IsFavourite;
        }
        /// <summary>
        /// Maps codes "0" to "5" and "N" to an icon file and label; any other value, including
        /// null, falls to default with empty icon and text.
        /// </summary>
        public static Models.SiteRating GetSiteRatingObjectFromNumber(string rating)
        {
            Models.SiteRating siteRating = new Models.SiteRating();

            switch (rating)
            {
                case "0":
                    siteRating.Icon = string.Empty;
                    siteRating.Text = "N/A";
                    break;
                case "1":
                    siteRating.Icon = "star_1.png";
                    siteRating.Text = "One star";
                    break;
                case "2":
                    siteRating.Icon = "star_2.png";
                    siteRating.Text = "Two stars";
                    break;
                case "3":
                    siteRating.Icon = "star_3.png";
                    siteRating.Text = "Three stars";
                    break;
                case "4":
                    siteRating.Icon = "star_4.png";
                    siteRating.Text = "Four stars";
                    break;
                case "5":
                    siteRating.Icon = "star_5.png";
                    siteRating.Text = "Five stars";
                    break;
                case "N":
                    siteRating.Icon = string.Empty;
                    siteRating.Text = "New Site";
                    break;
                default:
                    siteRating.Icon = string.Empty;
                    siteRating.Text = string.Empty;
                    break;
            }
            return siteRating;
        }
    }
}
