using System.Threading.Tasks;
using System.Net.Http;

using Employment.Mobile.MIVELIA.Portable.Models;
using Employment.Mobile.MIVELIA.Portable.Models.ToDos;
using Employment.Mobile.Base.Portable.Models;

namespace Employment.Mobile.MIVELIA.Portable
{
    /// <summary>
    /// To-do operations; each confirm or save call returns the web service result so callers can
    /// tell success from failure.
    /// </summary>
    public interface IToDoService
    {
        Task<CategorizedToDos> GetCategorizedToDos();
        Task<AppointmentConfirmationDetails> GetAppointmentConfirmationDetails(ToDo toDo);
        /// <summary>
        /// Confirms attendance for one appointment session, while ConfirmAttendance works on a
        /// whole to-do.
        /// </summary>
        Task<WebServiceResult> ConfirmSessionAttendance(AppointmentSession session);
        Task<WebServiceResult> ConfirmAttendance(ToDo toDo);
        Task<WebServiceResult> SaveJobReferrals(ToDo toDo);
    }
}
