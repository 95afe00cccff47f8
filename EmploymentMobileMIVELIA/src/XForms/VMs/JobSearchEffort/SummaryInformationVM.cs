/*
 * Holds a heading and a list of summary lines for a collection view, plus a height for that view
 * derived from the line count.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Employment.Mobile.Base.Portable.Helpers;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.VMs.JobSearchEffort
{
    public class SummaryInformationVM : BaseViewModel
    {
        /// <summary>
        /// Allows 22 per line plus 20, so 3 lines give 3 * 22 + 20 = 86; a null or empty list gives
        /// 0.
        /// </summary>
        public int SummaryCollectionViewHeight => (Summaries?.Count ?? 0) > 0 ? Summaries.Count * 22 + 20 : 0;
        public string HeadingColor => "#191919";

        private string _heading;

        public string Heading
        {
            get => _heading;
            set => SetProperty(ref _heading, value);
        }

        private ObservableCollection<string> _summaries = new ObservableCollection<string>();
        public ObservableCollection<string> Summaries
        {
            get => _summaries;
            set
            {
                // The height is re-announced only when the whole collection is replaced, not when
                // items are added to the existing one.
                if (SetProperty(ref _summaries, value))
                {
                    OnPropertyChanged(nameof(SummaryCollectionViewHeight));
                }
            }
        }

        public SummaryInformationVM()
        {
            if (DesignMode.IsDesignModeEnabled)
            {
                Heading = Utilities.RandomWords(4, 7);
                var data = new List<string>();
                for (int i = 0; i < SystemPortable.Constants.Random.Next(5) + 2; i++)
                {
                    data.Add(Utilities.RandomWords(7, 12));
                }

                Summaries = new ObservableCollection<string>(data);

            }
        }
    }
}
