/*
 * Defines code rows for a SQLite table, keyed by an auto-incremented _id and grouped by an indexed
 * CodeType, plus extensions that map between array positions and codes.
 */
using System.Linq;
using SQLite;

namespace Employment.Mobile.Base.Portable
{
	/// <summary>
	/// Codes.
	/// </summary>
	public class AdwCode
	{
        public AdwCode() { }
        public AdwCode(string code, string description)
        {
            Code = code;
            Description = description;
        }

		[PrimaryKey, AutoIncrement, Column( "_id" )]
		public int Id { get; set; }

		[MaxLength(6), Indexed]
		public string CodeType { get; set; }

		[MaxLength(10)]
		public string Code { get; set; }

        /// <summary>
		/// Gets or sets the name of the code.
		/// </summary>
		/// <value>The name of the code.</value>
		[MaxLength(50)]
        public string Description { get; set; }

        public override string ToString()
		{
			return Description;
		}
	}

	public static class AdwCodeExtension
	{
		public static string[] ConvertIndexesToAdwCodes(this int[] indexes, AdwCode[] adwList)
		{
			return indexes.Select(index => adwList[index].Code).ToArray();
		}

		public static int[] ConvertAdwCodesToIndexes(this string[] adwCodes, AdwCode[] adwList)
		{
			var adws = adwList.ToList();
			// FindIndex yields -1 for a code that is not in the list, so unknown codes come back
			// as -1 entries rather than being dropped. A code listed twice maps to its first
			// position.
			return adwCodes.Select(code => adws.FindIndex(adwCode => adwCode.Code == code)).ToArray();
		}
	}
}
