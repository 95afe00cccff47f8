/*
 * Contract for the application history screen: a selectable period, progress dashboards with
 * percentage values, and navigation to application, external application, file and evidence views.
 */
using System;
using System.Collections.Generic;

using Employment.Mobile.Base.Portable;
using Employment.Mobile.MIVELIA.Portable.Models;

namespace Employment.Mobile.MIVELIA.Portable
{
    public interface IApplicationHistoryListView : IBaseView
    {
        string Message { set; }
        string[] Periods { set; }
        /// <summary>
        /// One of only two members the controller can read back; the other is
        /// HasCurrentReengagementRequirement.
        /// </summary>
        int SelectedPeriodIndex { get; set; }
        bool IsDashBoardNoTargetVisible { set; }
        bool IsDashBoardVisible { set; }
        bool IsDashBoardReEngagementVisible { set; }
        bool IsNoJobSearchTargetMessageVisible { set; }
        bool PreviousPeriodOpen { set; }

        string MyProgressText { set; }
        string JobsAppliedText { set; }
        /// <summary>
        /// Passed as a whole-number percentage, alongside the matching text.
        /// </summary>
        int JobsAppliedPercent { set; }
        string DaysLeftText { set; }
        int DaysPassedPercent { set; }

        IList<ApplicationHistory> AppHistoryList { set; }

        bool HasCurrentReengagementRequirement { get; set; }
        bool ShowProviderAppAdjustmentsSection { set; }

        bool AskSixMonthDiversificationQuestions { set; }

        string ProviderAppAdjustmentsText { set; }
        string ProviderAppReEngagementsAdjustmentsText { set; }

        string MyProgressReEngagementText { set; }
        string JobsAppliedReEngagementText { set; }
        int JobsAppliedReEngagementPercent { set; }

        void NavigateToAppHistoryDetails(ApplicationHistory model);
        /// <summary>
        /// The earliest application date travels with the external application to its detail view.
        /// </summary>
        void NavigateToExternalAppDetails(ExternalApplication model, DateTime earliestApplicationDate);
        /// <summary>
        /// A file view also receives a provider email and a subject.
        /// </summary>
        void NavigateToFileContentTypeDisplay(DownloadFile file, string providerEmail, string emailSubject);
        void NavigateToEvidenceDisplay(ApplicationHistory model);
    }
}
