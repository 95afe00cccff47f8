/*
 * Holds a JWT string and its expiry, which is kept as a string rather than a number or a time.
 */
namespace Employment.Mobile.MIVELIA.Portable.Models.OIDC
{
	public class ADFSLogin
	{
		public ADFSLogin()
		{
		}
		public string JWTToken { get; set; }
		public string ExpiresIn { get; set; }
	}
}
