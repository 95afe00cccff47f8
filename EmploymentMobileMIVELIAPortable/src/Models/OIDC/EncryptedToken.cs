/*
 * SQLite row holding one token string under an auto-incremented long key in the "_id" column.
 */
using SQLite;

namespace Employment.Mobile.MIVELIA.Portable.Models.OIDC
{
	public class EncryptedToken
	{
		[PrimaryKey, AutoIncrement, Column("_id")]
		public long Id { get; set; }

		public string Token { get; set; }
	}
}
