/*
 * Pairs a licence code with a state code; ToString puts the state first, as "StateCode -
 * LicenceCode".
 */
namespace Employment.Mobile.MIVELIA.Portable.Models.JobSeeker
{
	public class Licence
	{
		public string LicenceCode { get; set; }
		public string StateCode { get; set; }

		public override string ToString()
		{
			return StateCode + " - " + LicenceCode;
		}
	}
}
