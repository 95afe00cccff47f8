/*
 * Loads a published CMS list of tips and advice and maps it into app models. It then builds a
 * titled GenericList for display from those models, fetching each entry's image from the CMS.
 */
namespace Employment.Mobile.MIVELIA.Portable.Services.Implementation
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Employment.Mobile.MIVELIA.Portable.Models;
    using Employment.Mobile.Base.Portable.IoC;
    using Employment.Mobile.Base.Portable.Models.CMS;
    using Employment.Mobile.Base.Portable.Models.Forms;
    using Employment.Mobile.Base.Portable.Services.Interface;

    public class TipsAndAdviceService : ITipsAndAdviceService
    {
        /// <summary>
        /// Resolved from the ServiceFactory on every access rather than held in a field.
        /// </summary>
        private ICMSService _cmsService => ServiceFactory.Resolve<ICMSService>();

        public async Task<List<TipsAndAdvice>> GetTipsAndAdvice()
        {
            List<PublishedListItem> tipsAndAdvices = await _cmsService.GetPublishedList("Hydra_Volunteer_TipsAndAdvice");
            if (tipsAndAdvices != null)
            {
                // The item's Description says what Value holds: Link puts it in Url, Screen puts
                // it in Screen, and any other text leaves both empty.
                return new List<TipsAndAdvice>(tipsAndAdvices.Select(x =>
                    new TipsAndAdvice
                    {
                        Title = x.Title,
                        Url = x.Description == "Link" ? x.Value : string.Empty,
                        Screen = x.Description == "Screen" ? x.Value : string.Empty,
                        ImageUrl = x.GetExtensionProperty("imageUrl")
                    }));
            }
            // A null list from the CMS yields an empty list, which GetGenericListModel then turns
            // into a list with no items.
            return new List<TipsAndAdvice>();
        }

        public async Task<GenericList> GetGenericListModel()
        {
            var genericList = new GenericList { Title = "Tips and Advice" };
            var genericListData = new List<GenericListItem>();
            var tipsAndAdvice = await GetTipsAndAdvice();
            foreach (var item in tipsAndAdvice)
            {
                var listItem = new GenericListItem { Title = item.Title, UserData = item, UserDataType = typeof(TipsAndAdvice), TitleColor = "#191919" };
                var image = item.ImageUrl;
                // Images are fetched one at a time, in list order. Items without an image URL skip
                // the call and end up with a null Image, as do those whose media lookup returns
                // null.
                var media = string.IsNullOrEmpty(image) ? null : await _cmsService.GetPublishedMedia(image);
                listItem.Image = media?.Content;
                genericListData.Add(listItem);
            }
            genericList.Items = genericListData;
            return genericList;
        }
    }
}
