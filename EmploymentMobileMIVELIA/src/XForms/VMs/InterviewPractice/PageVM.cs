/*
 * Backs the interview practice screen, which lists practice videos filtered by industry. Init
 * fetches the industry codes, puts a synthetic "All Industries" entry at the top, selects that
 * entry, and sets the introduction and no-results HTML text. SearchForVideos records a tracking
 * event, queries the interview service with the selected industry's code, replaces the result
 * collection and marks the page loaded. SelectedVideo opens a chosen item's address on the device
 * along with tracking values. Init must run before a search so that Industries and
 * SelectedIndustry are populated; the parameterless constructor fills sample data only when
 * running in the designer.
 */
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.MIVELIA.Portable.Models.Interview;
using Employment.Mobile.MIVELIA.Portable.Services.Interface;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.SystemPortable.Models;
using Serilog;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.VMs.InterviewPractice
{
    public class PageVM : BaseViewModel
    {
        /// <summary>
        /// Label for the synthetic first entry in Industries, and the tracking value sent when
        /// SelectedIndustry or its Code is null.
        /// </summary>
        readonly string AllIndustries = "All Industries";
        /// <summary>
        /// Resolved from the service factory on every access instead of being stored in a field.
        /// </summary>
        private IInterviewService _interviewService => ServiceFactory.Resolve<IInterviewService>();

        /// <summary>
        /// False for both a null and an empty collection. It is computed on each read, so the
        /// InterviewPracticeItems setter raises its change notification by hand.
        /// </summary>
        public bool HasResults => InterviewPracticeItems?.Any() ?? false;

        bool _isLoaded;
        /// <summary>
        /// Cleared at the start of Init and set only after SearchForVideos finishes, so it stays
        /// false until the first search has run.
        /// </summary>
        public bool IsLoaded
        {
            get => _isLoaded;
            set => SetProperty(ref _isLoaded, value);
        }

        string _introduction;
        public string Introduction
        {
            get => _introduction;
            set => SetProperty(ref _introduction, value);
        }

        string _noResultsMessage;
        public string NoResultsMessage
        {
            get => _noResultsMessage;
            set => SetProperty(ref _noResultsMessage, value);
        }

        ObservableCollection<Base.Portable.AdwCode> _industries;
        public ObservableCollection<Base.Portable.AdwCode> Industries
        {
            get => _industries;
            set => SetProperty(ref _industries, value);
        }

        Base.Portable.AdwCode _selectedIndustry;
        public Base.Portable.AdwCode SelectedIndustry
        {
            get => _selectedIndustry;
            set => SetProperty(ref _selectedIndustry, value);
        }

        /// <summary>
        /// Starts as an empty collection rather than null, so HasResults reads false before any
        /// search.
        /// </summary>
        ObservableCollection<InterviewPracticeItem> _interviewPracticeItems = new ObservableCollection<InterviewPracticeItem>();
        public ObservableCollection<InterviewPracticeItem> InterviewPracticeItems
        {
            get => _interviewPracticeItems;
            set
            {
                // Notifies HasResults only when the collection instance is replaced; adding to or
                // removing from the existing collection does not raise it.
                if (SetProperty(ref _interviewPracticeItems, value))
                {
                    OnPropertyChanged(nameof(HasResults));
                }
            }
        }

        public PageVM()
        {
            // Outside the designer the constructor leaves every property at its default, and Init
            // does the real setup.
            if (DesignMode.IsDesignModeEnabled)
            {
                IsLoaded = Utilities.RandomBool(0.8);
                Introduction = Utilities.GenerateSentences(2, " ");

                Industries = new ObservableCollection<Base.Portable.AdwCode>()
                {
                    new Base.Portable.AdwCode()
                    {
                        Description = "Professional"
                    },
                    new Base.Portable.AdwCode()
                    {
                        Description = "Retail"
                    },
                    new Base.Portable.AdwCode()
                    {
                        Description = "Shift Worker"
                    },
                    new Base.Portable.AdwCode()
                    {
                        Description = "Tourism"
                    },
                    new Base.Portable.AdwCode()
                    {
                        Description = "Video Gamer"
                    },
                    new Base.Portable.AdwCode()
                    {
                        Description = "Musician"
                    },
                    new Base.Portable.AdwCode()
                    {
                        Description = "Golfer"
                    },
                    new Base.Portable.AdwCode()
                    {
                        Description = "Debutante"
                    }
                };

                // Each sample item takes its industry at random from the Industries list built
                // just above, so that assignment has to come first. Titles are cut to 30
                // characters, and the first two items are marked recommended.
                InterviewPracticeItems = new ObservableCollection<InterviewPracticeItem>()
                {
                    new InterviewPracticeItem()
                    {
                        Industries = new List<string> { Utilities.RandomEntryFromList(Industries).Description },
                        Duration = $"{Utilities.RandomDouble(2.0, 5.0, 2)} minutes",
                        Title = Utilities.Truncate(Utilities.GenerateSentences(1, " "), 30, string.Empty),
                        Recommended=true
                    },
                    new InterviewPracticeItem()
                    {
                        Industries = new List<string> { Utilities.RandomEntryFromList(Industries).Description },
                        Duration = $"{Utilities.RandomDouble(2.0, 5.0, 2)} minutes",
                        Title = Utilities.Truncate(Utilities.GenerateSentences(1, " "), 30, string.Empty),
                        Recommended=true
                    },
                    new InterviewPracticeItem()
                    {
                        Industries = new List<string> { Utilities.RandomEntryFromList(Industries).Description },
                        Duration = $"{Utilities.RandomDouble(2.0, 5.0, 2)} minutes",
                        Title = Utilities.Truncate(Utilities.GenerateSentences(1, " "), 30, string.Empty),
                        Recommended=false
                    },
                    new InterviewPracticeItem()
                    {
                        Industries = new List<string> { Utilities.RandomEntryFromList(Industries).Description },
                        Duration = $"{Utilities.RandomDouble(2.0, 5.0, 2)} minutes",
                        Title = Utilities.Truncate(Utilities.GenerateSentences(1, " "), 30, string.Empty),
                        Recommended=false
                    },
                    new InterviewPracticeItem()
                    {
                        Industries = new List<string> { Utilities.RandomEntryFromList(Industries).Description },
                        Duration = $"{Utilities.RandomDouble(2.0, 5.0, 2)} minutes",
                        Title = Utilities.Truncate(Utilities.GenerateSentences(1, " "), 30, string.Empty),
                        Recommended=false
                    },
                    new InterviewPracticeItem()
                    {
                        Industries = new List<string> { Utilities.RandomEntryFromList(Industries).Description },
                        Duration = $"{Utilities.RandomDouble(2.0, 5.0, 2)} minutes",
                        Title = Utilities.Truncate(Utilities.GenerateSentences(1, " "), 30, string.Empty),
                        Recommended=false
                    },
                };
            }
        }

        public override async Task Init()
        {
            // Reset so the view treats the page as not loaded while the industry list is being
            // fetched.
            IsLoaded = false;

            // Fetches the industry codes with the code-type argument "OC1" and two true flags.
            var industries = await _adwService.GetAdwCodes("OC1", true, true);
            Industries = new ObservableCollection<Base.Portable.AdwCode>(industries);
            var all = new Base.Portable.AdwCode(string.Empty, AllIndustries);
            // Inserted after the fetched codes are wrapped, at index 0, so the synthetic entry
            // always comes first in the list.
            Industries.Insert(0, all);

            // Both texts contain HTML line breaks and anchor tags, not plain text.
            Introduction = $"Do you have a job interview coming up? Practice makes perfect, so we've put together videos you can watch to help you get prepared to ace your next interview.<br/><br/>Watch now to hear real employers tell you the common interview questions they ask, plus some tips and tricks on how to nail your next interview.<br/><br/>Watch all available practice interviews <a href='https://www.youtube.com/playlist?list=PLx3iudFTlgBXpZ9aGXD6AW6vZBQ_3VO-0'>here</a>";
            NoResultsMessage = $"We don't have any videos that match your industry right now. But, check back soon because we're adding more videos. We do have lots of job search and interview tips at <a href='https://jobtips.example/'>jobtips.example</a> and on our <a href='https://www.youtube.com/playlist?list=PLx3iudFTlgBXpZ9aGXD6AW6vZBQ_3VO-0'>YouTube channel</a>. Use the link or search for jobactive in YouTube and you'll find us.";
            // Selects the same object instance that was inserted into Industries, not a copy.
            SelectedIndustry = all;
        }

        public async Task SearchForVideos()
        {
            // The tracking event is sent before the query, so it is recorded even if the fetch
            // fails.
            _trackService.TrackEvent("InterviewPractice_SearchForVideos",
                new Dictionary<string, string>
                {
                    {"screen", "InterviewPractice" },
                    {"industry_selected", SelectedIndustry?.Code ?? AllIndustries }
                });

            // A null selection sends a null code. The synthetic entry sends whatever code its
            // constructor gave it.
            var results = await _interviewService.GetInterviewPractice(SelectedIndustry?.Code);
            var items = new List<InterviewPracticeItem>();
            // A null result, a null item list or an empty list all lead to an empty collection,
            // never to a null one.
            if (results?.InterviewPracticeItems?.Any() == true)
            {
                items.AddRange(results.InterviewPracticeItems);
            }
            // Replaced as a new collection rather than cleared and refilled, so the setter also
            // raises the HasResults notification.
            InterviewPracticeItems = new ObservableCollection<InterviewPracticeItem>(items);
            // Set even when nothing was found, so the no-results state can show once a search has
            // finished.
            IsLoaded = true;
        }

        public void SelectedVideo(InterviewPracticeItem selectedItem)
        {
            // A null selection is ignored, with no navigation and no tracking.
            if (selectedItem != null)
            {
                // The item's Url is added directly after the host with no separator, so it has to
                // start with its own path separator.
                var url = $"https://{AppMetaData.Current.JobActiveUrl}{selectedItem.Url}";
                var pageName = "InterviewPractice";
                var actionName = "SelectedVideo";

                var extraDic = new Dictionary<string, string>
                {
                    { "industry_selected", SelectedIndustry?.Code ?? AllIndustries },
                    { "video", selectedItem.Title }
                };

                // The page name, action name and extra values are passed along with the address to
                // the device helper.
                Utilities.OpenUrlOnDevice(url, pageName, actionName, extraDic);
            }
        }
    }
}
