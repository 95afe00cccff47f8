/*
 * A contract for asking for a store review, giving the review page URL, and holding the store id.
 */
using System.Threading.Tasks;

namespace Employment.Mobile.Base.Portable.Services
{
    public interface IStoreReviewService
    {
        Task AskForReviewAsync();

        string GetAppReviewPageUrl();

        string StoreId { get; set; }
    }
}
