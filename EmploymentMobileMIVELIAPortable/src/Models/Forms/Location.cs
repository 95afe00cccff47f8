/*
 * Holds a map location's address, description and coordinates, turns it into a Xamarin.Forms.Maps
 * pin and formats it as text.
 */
using Xamarin.Forms.Maps;

namespace Employment.Mobile.MIVELIA.Portable.Models.Forms
{
	public class Location
	{
		public string Address { get; set; }
		public string Description { get; set; }
		public double Latitude { get; set; }
		public double Longitude { get; set; }

		public Location(string address, string description, double latitude, double longitude)
		{
			Address = address;
			Description = description;
			Latitude = latitude;
			Longitude = longitude;
		}

		/// <summary>
		/// Builds a new Pin on every call, using Description as the pin's label and the latitude
		/// and longitude as its position.
		/// </summary>
		public Pin GetPin()
		{
			return new Pin
			{
				Address = Address,
				Label = Description,
				Position = new Position(Latitude, Longitude)
			};
		}

		/// <summary>
		/// Puts all four fields into one string; the numbers are formatted using the current
		/// culture.
		/// </summary>
		public override string ToString()
		{
			return $"Address:{Address}, Description:{Description}, Latitude:{Latitude}, Longitude:{Longitude}";
		}
	}
}
