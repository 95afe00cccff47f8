/*
 * Extends Provider with contact, fax, web and social-link details, a list of service delivery plan
 * documents, three further site ratings, HTML content and flags. It also formats the phone and fax
 * numbers for display.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Employment.Mobile.MIVELIA.Portable.Models.Providers
{
	public class ProviderDetails: Provider
	{
		public string Description { get; set; }
		public string ContactName { get; set; }
		public string ContactPhone { get; set; }
		public string PhoneAreaCode { get; set; }
		public string PhoneNumber { get; set; }
		public string FreecallNumber { get; set; }
		public string FaxAreaCode { get; set; }
		public string FaxNumber { get; set; }
		public string Email { get; set; }
		public string SiteUrl { get; set; }
		public string SocialLink1Title { get; set; }
		public string SocialLink1Url { get; set; }
		public string SocialLink2Title { get; set; }
		public string SocialLink2Url { get; set; }
		public string SocialLink3Title { get; set; }
		public string SocialLink3Url { get; set; }
		public List<ProviderServiceDeliveryPlanDocument> ServiceDeliveryPlan { get; set; }
		public string SiteRatingA { get; set; }
		public string SiteRatingB { get; set; }
		public string SiteRatingC { get; set; }
		public string HtmlContent { get; set; }

		public bool? IsNest { get; set; }

		[JsonIgnore()]
		public string Phone { get { return string.IsNullOrEmpty(PhoneAreaCode) ? PhoneNumber : "(" + PhoneAreaCode + ") " + PhoneNumber; } }

		[JsonIgnore()]
		public string Fax { get { return string.IsNullOrEmpty(FaxAreaCode) ? FaxNumber : "(" + FaxAreaCode + ") " + FaxNumber; } }

		public bool IsDESProviderTransfer { get; set; }

	}
}
