/*
 * Holds CurrentProvider, DeptAllocatedProvider and LatestJskNominatedProvider with the dates
 * bounding a provider-transition window, and answers questions about them. The read window runs
 * from StartDate to GetEndReadDate and the change window from StartDate to EndDate, both checked
 * against DateTimeHelper.CurrentDate. ProviderChoiceAvailable combines the read window with a Y/N
 * choice code. The static _TEST_ flag is shared by every instance and forces all three window
 * checks to true.
 */
using System;
using Employment.Mobile.SystemPortable.Helpers;
using Newtonsoft.Json;

namespace Employment.Mobile.MIVELIA.Portable.Models
{
    public class CurrentAndAllocatedProviderModel
    {
        public static bool _TEST_;
        public static bool _TEST_NOMINATED_PROVIDER_EXISTS_;

        [JsonPropertyAttribute("CurrentProvider")]
        public TransitionProvider CurrentProvider { get; set; }
        [JsonPropertyAttribute("DeptAllocatedProvider")]
        public TransitionProvider DeptAllocatedProvider { get; set; }
        [JsonPropertyAttribute("LatestJskNominatedProvider")]
        public TransitionProvider LatestJskNominatedProvider { get; set; }
        [JsonPropertyAttribute("LastTransferRequestICN")]
        public long LastTransferRequestICN { get; set; }
        [JsonPropertyAttribute("TransitionChoiceCode")]
        public string TransitionChoiceCode { get; set; }
        /// <summary>
        /// Matches only an exact upper-case "Y", whereas ProviderChoiceAvailable accepts "Y" or "N"
        /// in any case.
        /// </summary>
        [JsonIgnoreAttribute]
        public bool TransitionChoiceFlag
        {
            get
            {
                return TransitionChoiceCode == "Y";
            }
        }


        [JsonPropertyAttribute("StartDate")]
        public DateTime StartDate { get; set; }

        [JsonPropertyAttribute("EndDate")]
        public DateTime EndDate { get; set; }

        [JsonPropertyAttribute("RemoveDate")]
        public DateTime RemoveDate { get; set; }


        [JsonPropertyAttribute("IsTransitionPDFExists")]
        public bool IsTransitionPDFExists { get; set; }

        /// <summary>
        /// Both branches yield the RemoveDate value, because EndDate is returned only when it
        /// equals RemoveDate.
        /// </summary>
        public DateTime GetEndReadDate()
        {
            if (EndDate == RemoveDate)
                return EndDate;
            else
                return RemoveDate;
        }

        /// <summary>
        /// Takes TimeSpan.Days, which truncates toward zero, and blanks any negative result. For
        /// example, an EndDate 10 days ahead gives "10", 2 days past gives "" and half a day past
        /// gives "0". The result is also "" when DateTimeHelper.IsNullOrEmpty reports EndDate as
        /// empty.
        /// </summary>
        public string RemainingDays()
        {
            string remainingDays = string.Empty;
            if (!DateTimeHelper.IsNullOrEmpty(EndDate))
            {
                remainingDays = (EndDate - DateTimeHelper.CurrentDate).Days.ToString();
                if (remainingDays.Contains("-"))
                    remainingDays = string.Empty;
            }

            return remainingDays;
        }


        /// <summary>
        /// Inclusive at both ends: a CurrentDate equal to StartDate or to the end-read date counts
        /// as inside.
        /// </summary>
        public bool CheckReadDates()
        {
            bool inReadWindow = (DateTime.Compare(DateTimeHelper.CurrentDate, StartDate) >= 0) && (DateTime.Compare(GetEndReadDate(), DateTimeHelper.CurrentDate) >= 0);

            return inReadWindow || _TEST_;
        }
        /// <summary>
        /// Same test as CheckReadDates, but it closes at EndDate instead of at RemoveDate.
        /// </summary>
        public bool CheckChangeDates()
        {
            bool inChangeWindow = (DateTime.Compare(DateTimeHelper.CurrentDate, StartDate) >= 0) && (DateTime.Compare(EndDate, DateTimeHelper.CurrentDate) >= 0);

            return inChangeWindow || _TEST_;
        }
  
        /// <summary>
        /// A null code, or any code other than Y or N, gives false even when _TEST_ is set. For Y
        /// or N, the read window decides.
        /// </summary>
        public bool ProviderChoiceAvailable()
        {
            bool ret = false;
            if (TransitionChoiceCode != null)
            {
                if (TransitionChoiceCode.ToUpperInvariant().Equals("Y") || TransitionChoiceCode.ToUpperInvariant().Equals("N"))
                {
                    bool readWindowOpen = CheckReadDates();
                    ret = _TEST_ || readWindowOpen;
                }
                else
                    ret = false;
            }
            else
                ret = false;

            return ret;
        }

        /// <summary>
        /// Returns false when either provider is null; otherwise IsSameProvider decides.
        /// IsDeptProvider and IsUserNominatedProvider follow the same pattern for their own fields.
        /// </summary>
        public bool IsCurrentProvider(TransitionProvider tp)
        {
            if (CurrentProvider != null && tp != null && CurrentProvider.IsSameProvider(tp))
                return true;
            else
                return false;
        }
        public bool IsDeptProvider(TransitionProvider tp)
        {
            if (DeptAllocatedProvider != null && tp != null && DeptAllocatedProvider.IsSameProvider(tp))
                return true;
            else
                return false;
        }
        public bool IsUserNominatedProvider(TransitionProvider tp)
        {
            if (LatestJskNominatedProvider != null && tp != null && LatestJskNominatedProvider.IsSameProvider(tp))
                return true;
            else
                return false;
        }
        public bool HasNominatedProvider()
        {
            return LatestJskNominatedProvider != null;
        }
    }
}
