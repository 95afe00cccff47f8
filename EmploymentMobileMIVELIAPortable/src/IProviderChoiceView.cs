/*
 * Provider choice screen showing a heading, days remaining, letter availability and three provider
 * names: current, DeptAllocated and JobSeekerNominated.
 */
using System;
using Employment.Mobile.MIVELIA.Portable.Models.JobSeeker;
using Employment.Mobile.Base.Portable;
namespace Employment.Mobile.MIVELIA.Portable
{
    public interface IProviderChoiceView : IBaseView
    {
        String Heading { set; }
        String DaysRemaining { set; }
        Boolean PdfLetterExists { set; }
        string CurrentProviderName { set; }
        string DeptAllocatedProviderName { set; }
        string JobSeekerNominatedProviderName { set; }
        /// <summary>
        /// These flags and the two strings below are readable as well as writable, so the presenter
        /// can keep them on the view and check them later.
        /// </summary>
        bool JobSeekerNominatedProviderExists { get; set; }
        bool CurrentDateIsInViewRange { get; set; }
        bool CurrentDateIsInChangeRange { get; set; }
        bool JobSeekerCanNominateProvider { get; set; }
        string CurrentProviderPostCode { set; get; }
        string ProviderToExcludeSiteCode { set; get; }
        void Dimiss();
        /// <summary>
        /// Opening the list takes no argument, while each details call receives a
        /// TransitionProvider.
        /// </summary>
        void NavigateToProviderChoiceList();
        void NavigateToSelectedProviderDetails(TransitionProvider data);
        void NavigateToCurrentProviderDetails(TransitionProvider data);
        void NavigateToDeptAllocatedProviderDetails(TransitionProvider data);
    }
}
