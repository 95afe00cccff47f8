/*
 * Job details screen with favourite and internship flags, HTML content, a map position, an apply
 * button type and an Apply call that receives a JobApplyType and JobDetails.
 */
using Employment.Mobile.MIVELIA.Portable.Models.Job;
using Employment.Mobile.Base.Portable;

namespace Employment.Mobile.MIVELIA.Portable
{
    public interface IJobDetailsView : IBaseView
    {
        bool IsFavourite { set; get; }

        bool IsInternship { set; get; }

        string HtmlContent { set; }

        void Apply(JobApplyType type, JobDetails job);

        JobApplyType ApplyButtonType {  get; set; }

        float Longitude { get; set; }
        float Latitude { get; set; }
        string JobStreetAddress { get; set; }

        void CloseView();
    }
}
