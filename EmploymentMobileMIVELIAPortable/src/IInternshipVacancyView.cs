/*
 * Receives internship vacancies as Job items through a single loadData call.
 */
using Employment.Mobile.MIVELIA.Portable.Models.Job;
using Employment.Mobile.Base.Portable;
using System.Collections.Generic;

namespace Employment.Mobile.MIVELIA.Portable
{
    public interface IInternshipVacancyView : IBaseView
    {

        void loadData(List<Job> items);

    }
}
