/*
 * Shows the inbox message page in a plain XFBaseActivity, creating the page before base.OnCreate
 * runs.
 */
#region Using Directives

using Android.App;
using Android.Content.PM;
using Android.OS;
using Employment.Mobile.MIVELIA.XForms.Views.Inbox;

#endregion

namespace Employment.Mobile.MIVELIA.AndroidUI
{
	[Activity(Label = "Message", ScreenOrientation = ScreenOrientation.Portrait)]
	public class InboxMessageActivity : XFBaseActivity
	{
		protected override void OnCreate(Bundle savedInstanceState)
		{
			Page = new InboxMessagePage();
			base.OnCreate(savedInstanceState);
		}
	}
}
