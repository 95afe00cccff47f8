/*
 * Code-behind for a Xamarin.Forms participation history details view, whose controls are declared
 * in XAML.
 */
using Employment.Mobile.MIVELIA.XForms.VMs.ParticipationHistory;
using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Employment.Mobile.MIVELIA.XForms.Views.ParticipationHistory
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public partial class ParticipationHistoryDetails
	{
		public ParticipationHistoryDetails ()
		{
			// Builds the XAML-declared controls, so it must run before any code uses them.
			InitializeComponent ();
		}
	}
}
