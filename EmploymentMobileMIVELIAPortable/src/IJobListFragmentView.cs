/*
 * Job list screen part that takes titles, a message, distance text and Job items, and opens
 * details by job ID.
 */
using Employment.Mobile.MIVELIA.Portable.Models.Job;
using Employment.Mobile.MIVELIA.Portable.Models.Vacancy;
using Employment.Mobile.Base.Portable;
using System.Collections.Generic;

namespace Employment.Mobile.MIVELIA.Portable
{
    public interface IJobListFragmentView : IBaseView
    {
        string Title { set; }

        string DefaultSortTitle { set; }

        string Message { set; }

        string Distance { set; }

        List<Job> Jobs { set; }

        void NavigateToJobDetailsView(long jobID);

        void RefreshLogoForJob(List<Job> jobs);

        /// <summary>
        /// The overloads differ only by list type; the compiler picks one from the argument's
        /// static type, Job or VacancySearchModel.
        /// </summary>
        void RefreshLogoForJob(List<VacancySearchModel> vacancies);
    }
}
