/*
 * Exercises the provider screens: searching providers by type and place, then sorting,
 * favouriting, sharing and mapping one. It also covers contacting my provider and its once-a-day
 * limit, a transfer to another provider and the transfer count it uses, and the validation
 * messages. The first test only relies on Start and may run signed in or out, so it notes which
 * and returns to the matching screen at the end. The other tests sign in themselves. The helpers
 * cut one result row out of the screen outline, read the remaining transfers, and back out to a
 * given screen, dismissing dialogs on the way.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Android.App;
using Android.Host;
using Employment.Mobile.MIVELIA.AndroidUI;
using Employment.Mobile.MIVELIA.XForms.VMs.Common;
using Employment.Mobile.MIVELIA.XForms.Views.Common;
using Xunit;
using static Employment.Mobile.Tests.TestEnvironment;

namespace Employment.Mobile.Tests.App
{
    /// <summary>Find a provider, my provider and asking them to contact me, transferring to another provider.</summary>
    public class ProvidersTests
    {
        /// <summary>
        /// The character a favourited provider's row shows; the tests only check whether a row
        /// contains it.
        /// </summary>
        const string Favourited = "\uF005";

        public ProvidersTests()
        {
            // Tests that need a signed-in user call SignIn themselves.
            Start();
        }

        [Fact]
        public void FindAProviderNearASuburbSortTheResultsAndFavouriteShareAndMapOne()
        {
            // Signed in, the landing page is the menu's Home.
            var signedIn = AndroidHost.Run(() => AndroidHost.TopActivity is JobSeekerDashboardActivity);
            if (signedIn)
                Tap("Home");
            Tap("FIND A PROVIDER");
            Pick("Select a provider type", "Disability Employment Services");
            Type("Enter location", "parra");
            // Cleared and typed again, the suggestions come from the cache and still resolve.
            Type("Enter location", "");
            Type("Enter location", "parra");
            Tap("Parramatta NSW 2150");
            Tap("SEARCH");

            var results = Screen;
            Assert.Contains("\"Found 2 providers\"", results);
            Assert.True(results.IndexOf("Atlas Ability Parramatta") < results.IndexOf("Bridge Ability Sydney"), "not by name");
            Assert.DoesNotContain("Westside", results);                    // another type of provider
            Tap("Name descending");
            // Sorting by name descending must reorder the results already shown, putting Bridge
            // above Atlas.
            Assert.True(Screen.IndexOf("Bridge Ability Sydney") < Screen.IndexOf("Atlas Ability Parramatta"), "not sorted again");

            Tap("Bridge Ability Sydney");
            var details = Screen;
            Assert.Contains("\"Star rating: [Five stars]\"", details);
            Assert.Contains("\"Address: 200 George Street, SYDNEY NSW 2000\"", details);
            Tap("Favourite");
            Tap("Share");
            // The shared intent carries the site, provider type and specialty of the chosen
            // provider as query values.
            Assert.Contains("siteCode=DSYD&providerType=DES4&specialtyType=GEN", AndroidHost.ExternalIntents.Last().ToString());
            Tap("Map");
            // The map activity hosts a single Forms page whose view model holds the pins. There
            // must be exactly one pin, labelled with the provider.
            var map = (MapPage)AndroidHost.Run(() => AndroidHost.TopActivity.FormsPages().Single());
            Assert.Equal("Bridge Ability Sydney", map.VM.Map.Pins.Single().Label);

            // The two Back presses leave the map and the details, returning to the results. Settle
            // waits for the list to redraw before it is read.
            AndroidHost.PressBack();
            AndroidHost.PressBack();
            AndroidHost.Settle(Timeout);
            // Row limits the search to one provider's row, so the mark is checked for each
            // provider separately.
            Assert.Contains(Favourited, Row(Screen, "Bridge Ability Sydney"));
            Assert.DoesNotContain(Favourited, Row(Screen, "Atlas Ability Parramatta"));
            Tap("Name ascending");
            // The sort control must still work after coming back: ascending reorders the list
            // again.
            Assert.True(Screen.IndexOf("Atlas Ability Parramatta") < Screen.IndexOf("Bridge Ability Sydney"), "not sorted after coming back");
            // Returning to the landing page, and then to the dashboard if the test began there,
            // leaves the app where the test found it.
            BackTo<LandingActivity>();
            if (signedIn)
                BackTo<JobSeekerDashboardActivity>();
        }

        [Fact]
        public void MyProviderAsksToContactMeOncePerDay()
        {
            SignIn();
            Tap("My Provider");
            Assert.Contains("\"Westside Employment Services\"", Screen);
            Assert.Contains("\"(02) 9555 0101\"", Screen);

            Tap("Contact Provider");
            Tap("About an appointment");
            Tap("Send");
            Tap("OK");
            // After Send and the OK, the contact form is gone and the dashboard is on top.
            Assert.True(AndroidHost.Run(() => AndroidHost.TopActivity is JobSeekerDashboardActivity), "not back on the dashboard");

            // The request was taken: another one to the same provider today is refused.
            Tap("My Provider");
            Tap("Contact Provider");
            Tap("About a job");
            Tap("Send");
            // The second request is refused even though it gives a different reason, so the limit
            // is not tied to the reason.
            Assert.Contains("You may only send one request per day to your provider.", Screen);
            Tap("OK");
        }

        [Fact]
        public void TransferToAnotherDesProviderMakesItMyProvider()
        {
            SignIn();
            Tap("Transfer Provider");
            // The count is read before transferring, so the drop of one can be checked at the end.
            var left = TransfersLeft();
            Tap("Provider Search");
            // The first item in the list page's view model is chosen, so the test does not depend
            // on a fixed provider name.
            var chosen = AndroidHost.Run(() => ((GenericListPage)AndroidHost.TopActivity.FormsPages().Single()).VM.Items.First().Title);
            Tap(chosen);
            Tap("Transfer to provider");
            Assert.Contains($"\"{chosen}\"", Screen);
            // The confirm screen still shows the count from before the transfer.
            Assert.Contains($"\"You have {left} Participant Initiated Transfers remaining.", Screen);
            Tap("Confirm Transfer");
            Assert.Contains("Your Transfer request has been submitted successfully.", Screen);
            Tap("Ok");

            Tap("My Provider");
            Pick("Select a Provider", chosen);
            // The picker's selected text starts with the provider's name, followed by a dash and
            // more text.
            Assert.Contains($"Selected=\"{chosen} - ", Screen);
            BackTo<ProviderTransferSummaryActivity>();
            // Backing out to the transfer summary rereads the count, which must now be one lower.
            Assert.Equal(left - 1, TransfersLeft());
        }

        [Fact]
        public void MistakesGetTheScreensOwnMessages()
        {
            SignIn();
            Tap("Find a Provider");
            Tap("Search");
            Assert.Contains("\"Please enter a postcode\"", Screen);
            Tap("OK");
            Type("Postcode", "9999");
            Tap("Search");
            Assert.Contains("\"No providers found. Please refine your search.\"", Screen);
            // BackTo dismisses any dialog left showing with OK while backing out to the dashboard.
            BackTo<JobSeekerDashboardActivity>();

            Tap("My Provider");
            Tap("Contact Provider");
            Tap("Send");
            Assert.Contains("\"Please select at least one contact reason.\"", Screen);
            Tap("OK");
        }

        /// <summary>
        /// Takes the number from the summary's sentence in the screen outline, so the screen must
        /// show that sentence.
        /// </summary>
        static int TransfersLeft() => int.Parse(Regex.Match(Screen, "\"You have (\\d+) transfers left.\"").Groups[1].Value);

        /// <summary>The outline of the list row whose title is TITLE.</summary>
        static string Row(string screen, string title)
        {
            // The title must be on the screen. A missing one gives -1 here, and the next IndexOf
            // throws for that start.
            var start = screen.IndexOf(title, StringComparison.Ordinal);
            var end = screen.IndexOf("Row", start, StringComparison.Ordinal);
            // The row runs from the title to the next Row marker, or to the end of the outline for
            // the last row. For example, in "Row A x Row B" the row for A is "A x ".
            return screen.Substring(start, (end < 0 ? screen.Length : end) - start);
        }

        /// <summary>Presses Back until the screen of type T is on top (OK on a message the screens show on the way).</summary>
        static void BackTo<T>()
        {
            // At most 15 steps, so a screen that never comes ends the loop and fails the assertion
            // below instead of hanging.
            for (var i = 0; i < 15 && !AndroidHost.Run(() => AndroidHost.TopActivity is T); i++)
            {
                // Dialogs met on the way are dismissed with OK, each one costing a step.
                if (AndroidHost.Run(() => AndroidHost.TopDialog?.IsShowing == true))
                    Tap("OK");
                else
                    AndroidHost.PressBack();
                // Each step waits for the app to settle, so the next check sees the new top
                // activity.
                AndroidHost.Settle(Timeout);
            }
            Assert.True(AndroidHost.Run(() => AndroidHost.TopActivity is T), "not back on " + typeof(T).Name);
        }
    }
}
