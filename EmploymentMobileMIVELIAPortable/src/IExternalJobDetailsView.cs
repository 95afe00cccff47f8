/*
 * Form for an external job application whose fields the presenter both fills and reads back.
 */
using System;
using System.Collections.Generic;
using Employment.Mobile.Base.Portable;

namespace Employment.Mobile.MIVELIA.Portable
{
    public interface IExternalJobDetailsView : IBaseView
    {
        DateTime ApplicationDateTime { get; set; }
        string EmployerName { get; set; }
        string ContactName { get; set; }
        string ContactPhone { get; set; }
        string ContactEmail { get; set; }
        string JobTitle { get; set; }
        string Location { get; set; }
        string ContactMethod { get; set; }
        string Notes { get; set; }
        /// <summary>
        /// The options are write-only; the chosen method comes back as the ContactMethod string.
        /// </summary>
        List<AdwCode> ContactMethodList { set; }
        /// <summary>
        /// Takes the success flag and the message together, so one call covers both outcomes.
        /// </summary>
        void AlertAndFinish(bool successful, string msg);
    }
}
