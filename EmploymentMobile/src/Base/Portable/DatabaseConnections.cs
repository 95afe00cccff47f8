using Employment.Mobile.SystemPortable.Models;
using SQLite;

namespace Employment.Mobile.Base.Portable
{
	/// <summary>
	/// Connection specific to Standard Career Portal app
	/// </summary>
	public class AppDatabaseConnection : Connection
	{
		#region Construction

		/// <summary>
		/// Default constructor
		/// </summary>
		public AppDatabaseConnection() : base($"{AppMetaData.Current.AppDatabaseName}.db3", !AppMetaData.Current.UseLegacyDateTimeFormat) { }

		#endregion
	}

	/// <summary>
	/// Connection specific to ADW only
	/// </summary>
	public class AdwConnection : Connection
	{
		#region Construction

		/// <summary>
		/// Default constructor
		/// </summary>
		public AdwConnection() : base("adw.db", true) { }

		#endregion
	}
}
