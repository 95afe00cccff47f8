using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Host;
using Employment.Mobile.MIVELIA.AndroidUI;
using Employment.Mobile.MIVELIA.Portable.Models.Vacancy;
using Employment.Mobile.MIVELIA.XForms.Views.Common;
using Employment.Mobile.MIVELIA.XForms.VMs.Common;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xunit;

namespace Employment.Mobile.Tests.App
{
    /// <summary>Finding jobs: search, results, details, saved jobs.</summary>
    public class JobsTests
    {
        public JobsTests()
        {
            TestEnvironment.Start();
        }

        [Fact]
        public void ASearchFromTheLandingPageListsTheJobsThatMatch()
        {
            SearchFromLanding("sales", "Sydney - City and Inner South");

            Assert.Equal(new[] { "Sales Assistant" }, ResultTitles());
            Assert.Equal("Found 1 job", Run(() => ListVM().Description));
        }

        [Fact]
        public void AJobsDetailsShowItsAdvertItsMapAndItsShareText()
        {
            SearchFromLanding("chef");
            TapRow("Chef de Partie");

            var details = DetailsVM();
            var html = Run(() => details.HtmlWebViewSource.Html);
            Assert.Contains("Chef de Partie", html);
            Assert.Contains("1 Martin Place, SYDNEY, NSW", html);
            Assert.Contains("jobs/logo?empid=101", html);
            Assert.Contains("Please select Apply Online", html);

            AndroidHost.Run(() => AndroidHost.PressMenuItem(Resource.Id.shareMenuAction));
            var shared = AndroidHost.ExternalIntents.Last();
            Assert.Equal("https://jobactive.gov.au/Job/View/Details/5001001", shared.GetStringExtra(global::Android.Content.Intent.ExtraText).Split(" - ").Last());

            Tap(Run(() => OnScreen().OfType<Button>().First(b => b.Text.EndsWith("Map")).Text));
            Assert.True(AndroidHost.WaitFor(() => AndroidHost.TopActivity is XamarinMapPageActivity, TestEnvironment.Timeout), "no map");
            var map = (MapPageVM)Run(() => AndroidHost.TopActivity.FormsPages().Single().BindingContext);
            Assert.Equal(-33.8679, Run(() => map.SelectedLocation.Latitude), 4);
            ToLanding();
        }

        [Fact]
        public void AFavouriteShowsAmongSavedJobsAndGoesWhenRemoved()
        {
            ToLanding();
            TestEnvironment.SignIn();
            SearchFromLanding("child care");
            TapRow("Child Care Educator");
            DetailsVM();
            AndroidHost.Run(() => AndroidHost.PressMenuItem(Resource.Id.JobDetailsFavourite));

            ToLanding();
            AndroidHost.Run(() => AndroidHost.PressMenuItem(Resource.Id.action_landing_favourite));
            Assert.Contains("Child Care Educator", SavedJobs());

            TapRow("Child Care Educator");
            DetailsVM();
            AndroidHost.Run(() => AndroidHost.PressMenuItem(Resource.Id.JobDetailsFavourite));
            AndroidHost.PressBack();
            Assert.DoesNotContain("Child Care Educator", SavedJobs());
            ToLanding();
        }

        // The page's UI as a user reaches it; the helpers below stand in for the launcher's commands.
        static T Run<T>(Func<T> f) => AndroidHost.Run(f);

        static void ToLanding()
        {
            for (var i = 0; i < 10 && !(AndroidHost.TopActivity is LandingActivity); i++)
            {
                AndroidHost.PressBack();
                AndroidHost.WaitForIdle(TestEnvironment.Timeout);
            }
            Assert.True(AndroidHost.TopActivity is LandingActivity, string.Join("\n", AndroidHost.Events.TakeLast(30)));
        }

        static void SearchFromLanding(string keywords, string location = null)
        {
            ToLanding();
            Type("Enter job title or keyword", keywords);
            Tap("Tap to clear Location field");
            if (location != null)
            {
                Tap("Select a location");
                Pick(location);
            }
            Tap("SEARCH");
        }

        static IEnumerable<Element> Elements(Element e) =>
            new[] { e }.Concat(((IElementController)e).LogicalChildren.SelectMany(Elements));

        static IEnumerable<Element> OnScreen() =>
            PopupNavigation.Instance.PopupStack.Any() ? Elements(PopupNavigation.Instance.PopupStack.Last())
                : AndroidHost.TopActivity.FormsPages().SelectMany(Elements);

        static void Type(string placeholder, string text) => AndroidHost.Run(() =>
            OnScreen().OfType<dotMorten.Xamarin.Forms.AutoSuggestBox>().First(b => b.PlaceholderText == placeholder).SendUserInput(text));

        static void Tap(string text)
        {
            AndroidHost.Run(() =>
            {
                var element = OnScreen().First(e => e is Button b && b.Text == text || e is Label l && (l.Text == text || AutomationProperties.GetName(l) == text));
                if (element is Button button)
                    button.SendClicked();
                else
                    ((View)element).GestureRecognizers.OfType<TapGestureRecognizer>().First().SendTapped((View)element);
            });
            AndroidHost.WaitForIdle(TestEnvironment.Timeout);
        }

        static void Pick(string item)
        {
            Assert.True(AndroidHost.WaitFor(() => PopupNavigation.Instance.PopupStack.Any(), TestEnvironment.Timeout), "no picker");
            AndroidHost.Run(() =>
            {
                var picker = (GenericPickerVM)PopupNavigation.Instance.PopupStack.Last().BindingContext;
                picker.SelectedItem = picker.GenericPickerModel.PickerGroupsList.SelectMany(g => g).First(i => i.ItemContent == item);
                picker.ItemSelectedCommand.Execute(null);
            });
            Assert.True(AndroidHost.WaitFor(() => !PopupNavigation.Instance.PopupStack.Any(), TestEnvironment.Timeout), "the picker stayed open");
        }

        static GenericListVM ListVM() => ((GenericListPage)AndroidHost.TopActivity.FormsPages().Single()).VM;

        static void TapRow(string title)
        {
            Assert.True(AndroidHost.WaitFor(() => AndroidHost.TopActivity is GenericListActivity && !AndroidHost.Dialogs.Any()
                && ListVM().Items?.Any(i => i.Title == title) == true, TestEnvironment.Timeout), "no row " + title + AndroidHost.Run(() => AndroidHost.Describe(AndroidHost.TopActivity) + string.Join("|", AndroidHost.Dialogs) + string.Join("|", (AndroidHost.TopActivity.FormsPages().FirstOrDefault()?.BindingContext as GenericListVM)?.Items?.Select(i => i.Title) ?? new string[0])));
            AndroidHost.Run(() =>
            {
                var list = ListVM();
                list.SelectedItem = list.Items.First(i => i.Title == title);
                list.SelectionChangedCommand.Execute(null);
            });
        }

        static Employment.Mobile.MIVELIA.XForms.VMs.Jobs.JobDetailsVM DetailsVM()
        {
            Assert.True(AndroidHost.WaitFor(() => AndroidHost.TopActivity is JobDetailsActivity a
                && (a.FormsPages().SingleOrDefault()?.BindingContext as Employment.Mobile.MIVELIA.XForms.VMs.Jobs.JobDetailsVM)?.HtmlWebViewSource != null, TestEnvironment.Timeout), "no job details");
            return Run(() => (Employment.Mobile.MIVELIA.XForms.VMs.Jobs.JobDetailsVM)AndroidHost.TopActivity.FormsPages().Single().BindingContext);
        }

        static string[] SavedJobs()
        {
            Assert.True(AndroidHost.WaitFor(() => AndroidHost.TopActivity is FavouriteJobsActivity && !AndroidHost.Dialogs.Any(), TestEnvironment.Timeout), "no saved jobs");
            AndroidHost.WaitForIdle(TestEnvironment.Timeout);
            return Run(() => ListVM().Items?.Select(i => i.Title).ToArray() ?? new string[0]);
        }

        static string[] ResultTitles()
        {
            Assert.True(AndroidHost.WaitFor(() => AndroidHost.TopActivity is JobsListActivity && !AndroidHost.Dialogs.Any(), TestEnvironment.Timeout), "no results screen");
            return Run(() => ListVM().Items?.Select(i => i.Title).ToArray() ?? new string[0]);
        }
    }
}
