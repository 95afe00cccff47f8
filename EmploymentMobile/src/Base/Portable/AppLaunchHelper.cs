using System;
using System.Collections.Generic;
using System.Linq;

namespace Employment.Mobile.Base.Portable
{
	/// <summary>
	/// Base class for external deep linking to app
	/// This is only a sample structure of the link.
	/// Subclassess need to implement the specific deep linked
	/// pages and parameters.
	/// <para>Structure of the link will be as follows:</para>
	/// <para>{AppName}LaunchScheme://{Package}/{PageToLaunch}/?param=value&param2=value2</para>
	/// <para>e.g: careerquizLaunchScheme://com.example.careerquiz/QuestionController/?questionguid=atskadkjhckzuyi12387asjjsg7&personalityGuid=asdklasdf899asf2341235as</para>
	/// <para>Inheritor class should implement the above url mapping, allowing only specific page to launch based on the host/url. a typical example could be</para>
	/// <para>string[] urlParts = url.split('/');</para>
	/// <para>string command = urlParts[2]; //This will be the name fo the controller (in this example it would be "QuestionController")</para>
	/// <para>switch(command.toLower()) {</para>
	/// <para>case "questions":</para>
	/// <para>//Extract query parameters from url (if any) and place this in a lookup/*</para>
	/// <para>var queries = UrlHelper.ExtractQueryParameters(url);</para>
	/// <para>//Now use the retrieved query parameters to do whatever is needed for the controller</para>
	/// <para>LaunchPage.Index.LaunchQuestionPage(queries);</para>
	/// <para>}</para>
	/// </summary> 
	public static class AppLaunchHelper
	{
		/// <summary>
		/// Constant representing name of the activity to launch in the external app
		/// </summary>
		public const string ACTIVITY_NAME = "LinkName";
		/// <summary>
		/// LinkData property name to launch in a activity, could be a transformed string that could then be parsed to the view model
		/// </summary>
		public const string PARAMETERS = "LinkData";
		/// <summary>
		/// Constant for launch scheme suffix.
		/// </summary>
		public const string LAUNCH_SCHEME_SUFFIX = "LaunchScheme";
		/// <summary>
		/// Constant for careerquiz launch scheme name
		/// </summary>
		public const string CAREER_QIZ_NAME = "careerquiz";
		/// <summary>
		/// Constant for mivelia launch scheme name
		/// </summary>
		public const string MIVELIA_NAME = "mivelia";
		/// <summary>
		/// Constant for employer launch scheme name
		/// </summary>
		public const string EMPLOYER_NAME = "employer";
		/// <summary>
		/// Constant for supervisor launch scheme name
		/// </summary>
		public const string SUPERVISOR_NAME = "supervisor";
		/// <summary>
		/// Constant for career qiz launch scheme
		/// </summary>
		public const string CAREER_QIZ_LAUNCH_SCHEME = "careerquizLaunchScheme";
		/// <summary>
		/// Constant for mivelia launch scheme
		/// </summary>
		public const string MIVELIA_LAUNCH_SCHEME = "miveliaLaunchScheme";
		/// <summary>
		/// Constant for employer launch scheme
		/// </summary>
		public const string EMPLOYER_LAUNCH_SCHEME = "employerLaunchScheme";
		/// <summary>
		/// Constant for supervisor launch scheme
		/// </summary>
		public const string SUPERVISOR_LAUNCH_SCHEME = "supervisorLaunchScheme";

		/// <summary>
		/// Returns the package name unchanged, so callers get the same value they passed in.
		/// </summary>
		public static string ProductionPackageName(string packageName)
		{
			return packageName;
		}

		/// <summary>
		/// Generate the link in the proper structure
		/// </summary>
		/// <param name="schemaName">package name for the launch scheme (e.g "careerquiz" or "mivelia")</param>
		/// <param name="packageName">Name of the target package</param>
		/// <param name="screenName">Name of target screen to launch</param>
		/// <param name="appStoreUrlName">Url to be used if the target package is not found on the phone.</param>
		/// <param name="launchParameters">Collection name value pairs to be passed as query parameters</param>
		public static LinkItem BuildURIForAppLaunch(string schemaName, string packageName, string screenName,
			IDictionary<string, string> launchParameters, string appStoreUrlName = null)
		{
			// All three names must be non-empty and the parameter dictionary non-null. An empty
			// dictionary is allowed and leaves a bare trailing "?".
			if (string.IsNullOrEmpty(schemaName) || string.IsNullOrEmpty(packageName) || string.IsNullOrEmpty(screenName) || launchParameters == null)
			{
				throw new ArgumentNullException("Scheme, package, screen or launch parameters cannot be null or empty");
			}

			//Build the link item...obviously as each inheritor class might implement thier own link structure, this is only an example....
			var link = new LinkItem
			{
				Name = $"{schemaName}://{packageName}/{screenName}?{string.Join("&", launchParameters.Select(a => $"{a.Key}={a.Value}"))}",
				Data = appStoreUrlName != null ? appStoreUrlName : string.Empty
			};
			// Data holds the store URL, or an empty string when none was given, so it is never
			// null.
			return link;
		}

		/// <summary>
		/// Derives the scheme from the last dotted segment of the package. For example,
		/// "com.example.careerquiz" gives "careerquizLaunchScheme".
		/// </summary>
		public static LinkItem BuildURIForAppLaunch(string packageName, string screenName,
			IDictionary<string, string> launchParameters, string appStoreUrlName = null)
		{
			//Package name must be in reverse dns form....
			if (string.IsNullOrEmpty(packageName) ||
				string.IsNullOrEmpty(screenName) ||
				launchParameters == null ||
				packageName.LastIndexOf(".", StringComparison.Ordinal) < 0)
			{
				// A package name with no dot is rejected here too, because it has no last segment
				// to build a scheme from.
				throw new ArgumentNullException("package, screen or launch parameters cannot be null or empty");
			}

			//Get the last part of the package name
			var packageNameStartPos = packageName.LastIndexOf(".", StringComparison.Ordinal);
			// A trailing dot, as in "com.example.", leaves an empty segment, so the scheme becomes
			// just "LaunchScheme".
			var schemaName = $"{packageName.Substring(packageNameStartPos + 1)}{LAUNCH_SCHEME_SUFFIX}";
			return BuildURIForAppLaunch(schemaName, packageName, screenName, launchParameters, appStoreUrlName);
		}
	}
}
