/*
 * Thin client for to-do operations: it fetches the categorized to-do lists and posts a to-do or
 * appointment session to the matching v2 endpoints, returning the server's reply.
 */
using System.Threading.Tasks;
using Employment.Mobile.MIVELIA.Portable.Models;
using Employment.Mobile.MIVELIA.Portable.Models.JobSeeker;
using Employment.Mobile.MIVELIA.Portable.Models.ToDos;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Models;

namespace Employment.Mobile.MIVELIA.Portable
{
    /// <summary>
    /// Holds no state; each method makes one request through BaseService.
    /// </summary>
    public class ToDoService : BaseService, IToDoService
    {
        public async Task<CategorizedToDos> GetCategorizedToDos()
        {
            return await Get<CategorizedToDos>("categorizedtodosv2");
        }
        
        public async Task<AppointmentConfirmationDetails> GetAppointmentConfirmationDetails(ToDo toDo)
        {
            return await Post<ToDo, AppointmentConfirmationDetails>("getattendanceconfirmationdetailsv2", toDo);
        }
        
        /// <summary>
        /// Confirmation goes to a separate endpoint; the server's WebServiceResult is returned to
        /// the caller as it is.
        /// </summary>
        public async Task<WebServiceResult> ConfirmAttendance(ToDo toDo)
        {
            return await Post<ToDo, WebServiceResult>("confirmattendancev2", toDo);
        }
        
        public async Task<WebServiceResult> ConfirmSessionAttendance(AppointmentSession session)
        {
            return await Post<AppointmentSession, WebServiceResult>("confirmsessionattendancev2", session);
        }

        public async Task<WebServiceResult> SaveJobReferrals(ToDo toDo)
        {
            return await Post<ToDo, WebServiceResult>("savejobreferralsv2", toDo);
        }
    }
}
