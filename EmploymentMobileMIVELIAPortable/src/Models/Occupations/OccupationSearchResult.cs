/*
 * Occupation match with a title, a code and an integer score. ToString returns only Title, so
 * anything that prints the object shows the title alone.
 */
namespace Employment.Mobile.MIVELIA.Portable.Models.Occupations
{
	public class OccupationSearchResult
	{
		public string Title { get; set; }

		public string Code { get; set; }

		public int Score { get; set; }

		public override string ToString()
		{
			return Title;
		}
	}
}
