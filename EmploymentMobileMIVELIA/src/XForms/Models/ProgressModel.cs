/*
 * Carries what a progress display shows: center and bottom texts with hex color defaults, a
 * maximum and current value, and an urgency level. CalculateUrgency derives Urgency from the days
 * left and the gap between MaxValue and CurrentValue, so both must be set before calling it.
 */
namespace Employment.Mobile.MIVELIA.XForms.Models
{
    public class ProgressModel
    {
        public string CenterTitle { get; set; }
        public string CenterTitleColor { get; set; } = "#555555";
        public string CenterSubHeading { get; set; }
        public string CenterSubHeadingColor { get; set; } = "#555555";
        public string CenterContent { get; set; }
        public string CenterContentColor { get; set; } = "#E2797A";
        public string BottomContent { get; set; }
        public string BottomContentColor { get; set; } = "#E2797A";
        public bool Animated { get; set; }
        public int MaxValue { get; set; }
        public int CurrentValue { get; set; }
        /// <summary>
        /// Only CalculateUrgency sets this; until then it holds the default, Calm.
        /// </summary>
        public ProgressUrgency Urgency { get; private set; }

        public enum ProgressUrgency
        {
            Calm,
            Concerning,
            StressInducing,
            Panic
        }

        public void CalculateUrgency(int daysLeft)
        {
            var remainingJSE = MaxValue - CurrentValue;

            // Calm when the days left cover the remaining count (6 days for 5 remaining), or when
            // daysLeft is -1; the MaxValue check also keeps zero out of the division below.
            if (daysLeft >= remainingJSE || MaxValue <= 0 || daysLeft == -1)
            {
                Urgency = ProgressUrgency.Calm;
                return;
            }

            // Integer division truncates: 7 of 12 gives 700 / 12 = 58, not 58.3.
            int progressPercentage = (CurrentValue * 100) / MaxValue;

            // Checks run from most days left to fewest, and fewer days need more progress. For
            // example, 8 days left at 60% gives Concerning, and 3 days left gives Panic.
            if (daysLeft >= 10 && progressPercentage >= 40)
            {
                Urgency = ProgressUrgency.Calm;
            }
            else if (daysLeft >= 7 && progressPercentage >= 60)
            {
                Urgency = ProgressUrgency.Concerning;
            }
            else if (daysLeft >= 4 && progressPercentage >= 80)
            {
                Urgency = ProgressUrgency.StressInducing;
            }
            else
            {
                // Also reached below 4 days, or for a negative daysLeft other than -1; e.g.
                // MaxValue 40, CurrentValue 12 and 12 days left gives 30%, below every band's
                // threshold.
                Urgency = ProgressUrgency.Panic;
            }
        }
    }
}
