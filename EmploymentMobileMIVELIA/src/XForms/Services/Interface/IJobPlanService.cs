/*
 * Declares job plan operations: checking for an activity code, listing and approving plans,
 * building a generic list model, handling a touched plan, fetching a plan's file and assigning
 * listeners by page title.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.MIVELIA.Portable.Models;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Models.Forms;

namespace Employment.Mobile.MIVELIA.XForms.Services.Interface
{
	public interface IJobPlanService
	{
		Task<bool> HasActivityInJobPlan(string activityCode);
		Task<GenericList> GetJobPlanGenericListModel();
		Task JobPlan_Touched(Epp jobPlan);
		void AssignListeners(string pageTitle);
		Task<List<JobPlan>> GetJobPlans();
		Task<bool> ApproveJobPlan(JobPlan jobPlan);
		Task<DownloadFile> GetJobPlanFile(string tempFileName, JobPlan jobPlan); 
	}
}
