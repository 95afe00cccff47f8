/*
 * Backs one frequent-action button on the dashboard. ModelUpdated copies the LinkItem's title and
 * icon into bindable text. Navigate bumps the stored click count for the matching cached button,
 * then tracks the tap and opens the linked screen.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.MIVELIA.Portable.Models;
using Employment.Mobile.MIVELIA.XForms.VMs.Common;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Helpers;
using Serilog;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.VMs.JobSeekerDashboard
{
	public class FrequentButtonVM : DashboardBaseVM<LinkItem>
	{
		/// <summary>
		/// Local cache DB
		/// </summary>
		FrequentButtonsDAL _frequentButtonsDAL => IoC.ServiceFactory.Resolve<FrequentButtonsDAL>();

		private string _image;
		private string _label;

		/// <summary>
		/// Invoked when touch is pressed
		/// </summary>
		public ICommand NavigateCommand => new Command(Navigate);

		public string Image
		{
			get => _image;
			set => SetProperty(ref _image, value);
		}

		public string Label
		{
			get => _label;
			set => SetProperty(ref _label, value);
		}

		public FrequentButtonVM()
		{
			if (DesignMode.IsDesignModeEnabled)
			{
				Model = new LinkItem(Utilities.RandomWords(1, 2), "JobSearch", Utilities.RandomFontAwesomeCode(), MenuType.Icon, "#006399", string.Empty, true);
			}
		}

		protected override async Task ModelUpdated()
		{
			if (Model != null)
			{
				Title = Model.Title;
				// Hyphenated breaks are removed first, so "Job-\nSearch" becomes "JobSearch".
				// Remaining breaks become spaces, so "My\nDiary" becomes "My Diary". Swapping the
				// two replacements would give "Job- Search".
				Label = Title.Replace("-\n", string.Empty).Replace("\n", " ");
				Image = Model.IconImageName;
			}
		}

		internal void Navigate()
		{
			if (_busyRefreshing)
			{
				return;
			}

			if (Model != null)
			{
				Log.Verbose("Navigate: " + Model.Title);

				// Update Local/Cache
				var buttons = _frequentButtonsDAL.GetAll<FrequentButton>();
				// Only the first cached button whose Action equals the model's Name is counted and
				// saved. With no match, the tap still navigates without counting.
				foreach (var fb in buttons)
				{
					if (fb.Action.Equals(Model.Name))
					{
						fb.Clicks += 1;
						_frequentButtonsDAL.Save(fb);
						Log.Verbose($"FrequentButtonsVM.Navigate: Updating Button {fb.Name.RemoveNonAlphanumeric()}, has {fb.Clicks} clicks");
						break;
					}
				}

				_trackService.TrackEvent("Frequent_Button_Tap", new Dictionary<string, string> { { "screen", "FrequentButton" }, { "button", Model.Name.RemoveNonAlphanumeric() } });
				_navigateToScreen.StartView(Model);
			}
		}
	}
}
