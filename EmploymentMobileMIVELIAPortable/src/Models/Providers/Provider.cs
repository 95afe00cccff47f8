/*
 * Describes a provider site with contract, specialty, address, coordinate and rating fields. It
 * derives a key, a full address and a new-site flag from them; these derived values are JsonIgnore
 * and never serialized.
 */
using Newtonsoft.Json;

namespace Employment.Mobile.MIVELIA.Portable.Models.Providers
{
	public class Provider
	{
		[JsonIgnore()]
		public string Key { get { return SiteCode + ContractType + SpecialtyType; } }

		[JsonIgnore()]
		public string FullAddress { get { return Address + ", " + Location + " " + State + " " + Postcode; } }

		public string Location { get; set; }

		public string State { get; set; }

		public string Postcode { get; set; }

		public string SiteRating { get; set; }

		/// <summary>
		/// This returns false when SiteRating is null. The comparison is ordinal
		/// and case-sensitive.
		/// </summary>
		[JsonIgnore()]
		public bool IsNewSite { get { return "N".Equals(this.SiteRating); } }

		/// <summary>
		/// Longitude and Latitude are doubles, while Lat and Lng below are nullable decimals;
		/// nothing here links the two pairs.
		/// </summary>
		public double Longitude { get; set; }

		public double Latitude { get; set; }

		public decimal? Lat { get; set; }

		public decimal? Lng { get; set; }

		public string SiteCode { get; set; }

		public string ContractCode { get; set; }

		public string ContractType { get; set; }

		public string SpecialtyType { get; set; }

		public string SiteName { get; set; }

		public string ContractDesc { get; set; }

		public string SpecialtyDesc { get; set; }

		public string Address { get; set; }

		public bool IsFavourite { get; set; }
	}
}
