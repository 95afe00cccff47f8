/*
 * Represents a bookable time slot that sorts by start time and builds a display address from
 * location, street and suburb. An async lookup through IAdwService can turn its format code into a
 * readable description.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using Employment.Mobile.Base.Portable;
using Newtonsoft.Json;
using SQLite;

namespace Employment.Mobile.MIVELIA.Portable
{
	public class Timeslot : IComparable<Timeslot>
	{
	    public string Suburb = string.Empty;
		public string StreetAdress;
		public string Postcode;
		public string State;

		public int TimeslotId { get; set; }

		public DateTime StartDateTime { get; set; }

		public DateTime EndDateTime { get; set; }

		public string Contact { get; set; }

		public string ContactPhone { get; set; }

		[JsonProperty("AppointmentFormat")]
		public string Format { get; set; }

		public string Location { get; set; }

	    [JsonProperty]
	    [Ignore]
		public string FullAddress
		{
			get
			{
                // Location and street are joined with ", " and the suburb follows after a space,
                // so location "A", street "B" and suburb "C" give "A, B C". With neither location
                // nor street, the result is empty even when Suburb is set.
                string fullAddress = string.Empty;

			    string suburb = string.IsNullOrWhiteSpace(Suburb) ? string.Empty : " " + Suburb;

                if (!string.IsNullOrEmpty(Location) && !string.IsNullOrEmpty(StreetAdress))
			    {
                    fullAddress = Location + ", " + StreetAdress + suburb;
			    }
                else if (!string.IsNullOrEmpty(StreetAdress))
			    {
                    fullAddress = StreetAdress + suburb;
			    }
                else if (!string.IsNullOrEmpty(Location))
			    {
			        fullAddress = Location + suburb;
			    }

                return fullAddress;
			}
		}

	    [JsonProperty]
		[Ignore]
	    public string FormatDescription { get; set; }

		public override string ToString()
		{
            // An id of 0 shows "Select" instead of a time range.
            if (TimeslotId == 0)
            {
                return "Select";
            }

			return string.Format(CultureInfo.InvariantCulture, "{0:dd/MM/yyyy hh:mm tt}-{1:hh:mm tt}", StartDateTime, EndDateTime);
		}

		public async Task GetAdwDescriptions(IAdwService adwService)
		{
            if (!String.IsNullOrEmpty(Format))
            {
				// This is skipped when Format is null or empty, which leaves FormatDescription as
				// it was.
				FormatDescription = await adwService.GetAdwDescription("FTS", Format, true);
            }

		}

		public int CompareTo(Timeslot other)
		{
			return this.StartDateTime.CompareTo(other.StartDateTime);
		}
	}
}
