/*
 * Agreements screen that receives items through loadData, shows a message when there are none, and
 * opens an agreement or its feedback by ID string.
 */
using Employment.Mobile.MIVELIA.Portable.Models.Vacancy;
using Employment.Mobile.Base.Portable;
using System.Collections.Generic;

namespace Employment.Mobile.MIVELIA.Portable
{
    public interface IInternshipAgreementsView : IBaseView
    {

        void loadData(List<InternshipAgreement> items);

        /// <summary>
        /// Approvability is passed along with the ID, so the view needs no agreement object.
        /// </summary>
        void ViewAgreement(string agreementId, bool approvable);

        void ViewFeedback(string agreementId);

        string NoAgreementsMsg { set; }

    }
}
