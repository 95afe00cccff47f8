/*
 * Builds provider screens for the app: it searches providers through the base service's Get call,
 * loads one provider's details, and turns the results into list models or an HTML details page
 * with a map location. The search query string is built from a fixed template by swapping in
 * criteria values. Each result is joined with contract-type codes from the ADW service and with
 * the favourites stored under the "FP" category, so list rows can show descriptions and a
 * favourite flag. The details page fills an HTML template file placeholder by placeholder, adding
 * star-rating images and service delivery plan links. Favourite toggling and sharing act on a
 * single ProviderDetails.
 */
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.Portable.Models.Forms;
using Employment.Mobile.Base.Portable.Services.Interface;
using Employment.Mobile.SystemPortable.Models;
using Employment.Mobile.MIVELIA.Portable.Models;
using Employment.Mobile.MIVELIA.Portable.Models.Forms;
using Employment.Mobile.MIVELIA.Portable.Models.Provider;
using Employment.Mobile.MIVELIA.Portable.Models.Providers;
using Newtonsoft.Json;
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Employment.Mobile.MIVELIA.Portable
{
    public class ProviderService : BaseService, IProviderService
    {
        /// <summary>
        /// These dependencies are expression-bodied properties, so ServiceFactory is asked for the
        /// service on every access rather than once when the class is built.
        /// </summary>
        private IFileStorageService _fileStorageService => ServiceFactory.Resolve<IFileStorageService>();
        private IMessageService _messageService => ServiceFactory.Resolve<IMessageService>();
        private IAppSettingsService _appSettingsService => ServiceFactory.Resolve<IAppSettingsService>();
        private IFavouriteService _favouriteService => ServiceFactory.Resolve<IFavouriteService>();
        private IAdwService _adwService => ServiceFactory.Resolve<IAdwService>();
        private ICMSService _cmsService => ServiceFactory.Resolve<ICMSService>();

        /// <summary>
        /// Reads the "ProviderStarRatingFactSheet" app setting each time it is read; nothing is
        /// cached.
        /// </summary>
        private string StarRatingFactsheetUrl
        {
            get
            {
                return _appSettingsService.Get("ProviderStarRatingFactSheet");
            }
        }

        /// <summary>
        /// Returns null when providerDetails is null or the template file loads empty; otherwise
        /// the closure below sets detailsAndMap, which is returned only after the progress-dialog
        /// task has been awaited.
        /// </summary>
        public async Task<DetailsAndMap> GetDetailsAndMap(ProviderDetails providerDetails)
        {
            DetailsAndMap detailsAndMap = null;
            if (providerDetails != null)
            {
                await _messageService.ExecuteTaskWithProgressDialogAsync("Loading display", "Loading data...", async () =>
                {
                    // The template is a local file whose placeholders GenerateHtmlContent fills;
                    // an empty or missing template skips building the result entirely.
                    string htmlTemplate = await _fileStorageService.LoadFileContentAsync("ProviderDetailsTemplate.html");
                    if (!string.IsNullOrEmpty(htmlTemplate))
                    {
                        // IsNest is passed separately so GenerateHtmlContent can add the
                        // trial-provider suffix and leave out service delivery plans for nest
                        // providers.
                        string htmlContent = await GenerateHtmlContent(providerDetails, htmlTemplate, providerDetails.IsNest);
                        detailsAndMap = new DetailsAndMap
                        {
                            Title = "Provider details",
                            Location = new Models.Forms.Location(providerDetails.FullAddress, providerDetails.SiteName, providerDetails.Latitude, providerDetails.Longitude),
                            HtmlContent = HtmlHelper.InjectDeviceViewPort(HtmlHelper.PerformKnownUrlReplacements(htmlContent))
                        };
                    }
                });
            }
            return detailsAndMap;
        }

        /// <summary>
        /// Returns an empty ListResult, with no items and HasMore false, when criteria is null or
        /// the request returns nothing.
        /// </summary>
        public async Task<ListResult<Provider>> SearchProviders(ProviderSearchCriteria criteria)
        {
            var searchResult = new ListResult<Provider>();
            if (criteria != null)
            {
                // The template holds empty or default values for each parameter, and the steps
                // below swap in real values with string Replace. Each key appears once, so each
                // Replace touches only its own parameter.
                string requestUri = $"Providers/Search?providerType={criteria.ProviderType}&postcode=&lat=&lng=&radius={criteria.Radius}&sortBy=1&page=1&pageSize=25";

                //set up the search endpoint with the search criteria
                if (!string.IsNullOrEmpty(criteria.Postcode))
                {
                    // A postcode takes precedence; the coordinates are only used when no postcode
                    // is given.
                    requestUri = requestUri.Replace("postcode=", "postcode=" + criteria.Postcode);
                }
                else if (!criteria.Longitude.AlmostEquals(0.0, 0.0000001) && !criteria.Latitude.AlmostEquals(0.0, 0.0000001))
                {
                    // Both coordinates must be non-zero, within 0.0000001, to be sent. Invariant
                    // culture keeps a decimal point, e.g. -33.86 rather than -33,86, whatever the
                    // device locale.
                    requestUri = requestUri.Replace("lat=", string.Format(System.Globalization.CultureInfo.InvariantCulture, "lat={0}", criteria.Latitude));
                    requestUri = requestUri.Replace("lng=", string.Format(System.Globalization.CultureInfo.InvariantCulture, "lng={0}", criteria.Longitude));
                }
                // None leaves the template default sortBy=1; any other value is sent as its
                // integer.
                if (criteria.SortBy != ProviderSearchOrder.None)
                    requestUri = requestUri.Replace("sortBy=1", $"sortBy={(int)criteria.SortBy}");
                // These clamps write back into the caller's criteria, so the HasMore calculation
                // below uses the corrected page and page size (page below 1 becomes 1; a page size
                // of 0 or less becomes 25).
                if (criteria.Page < 1) criteria.Page = 1;
                if (criteria.Page > 1) requestUri = requestUri.Replace($"page={1}", $"page={criteria.Page}");
                if (criteria.PageSize <= 0) criteria.PageSize = 25;
                if (criteria.PageSize != 25) requestUri = requestUri.Replace($"pageSize={25}", $"pageSize={criteria.PageSize}");

                var response = await Get<ProviderList>(requestUri);
                if (response != null)
                {
                    searchResult.Items = response.Providers;
                    searchResult.Count = response.Count;
                    // HasMore is true while the items up to the end of this page are fewer than
                    // the total Count. E.g. page 2, size 25, 25 items, Count 60: 25 + 25 = 50 <
                    // 60, so HasMore is true; with Count 50 it is false.
                    searchResult.HasMore = ((criteria.Page - 1) * criteria.PageSize) + searchResult.Items.Count < searchResult.Count;
                }
            }
            return searchResult;
        }

        /// <summary>
        /// The three identifiers are placed into the query string as given. The favourite flag is
        /// set only when the request returned a provider.
        /// </summary>
        public async Task<ProviderDetails> GetProvider(string siteCode, string contractType, string specialtyType)
        {
            var provider = await Get<ProviderDetails>($"Providers/Get?siteCode={ siteCode }&contractType={ contractType }&specialtyType={ specialtyType }");
            if (provider is not null)
            {
                // Favourites are looked up under the "FP" category by the provider's Key with an
                // empty secondary key, matching how Favourite_Touch stores them.
                provider.IsFavourite = await _favouriteService.IsInFavourite("FP", provider.Key, string.Empty);
            }
            return provider;
        }

        /// <summary>
        /// Toggles the flag first and then persists the new state, so the flag and the store agree
        /// after the awaits finish; the same object is returned so the caller can refresh its
        /// binding.
        /// </summary>
        public async Task<ProviderDetails> Favourite_Touch(ProviderDetails providerDetails)
        {
            if (providerDetails is not null)
            {
                providerDetails.IsFavourite = !providerDetails.IsFavourite;
                if (providerDetails.IsFavourite)
                {
                    // The whole details object is stored as the favourite's data, which the
                    // favourites list later deserializes as a Provider.
                    await _favouriteService.AddFavourite<ProviderDetails>("FP", providerDetails.Key, string.Empty, providerDetails);
                }
                else
                {
                    await _favouriteService.RemoveFavourite("FP", providerDetails.Key, string.Empty);
                }
            }
            return providerDetails;
        }

        /// <summary>
        /// Nothing is shared when GetShareText yields an empty string; otherwise the platform share
        /// sheet is opened through Xamarin.Essentials.
        /// </summary>
        public async Task Share_Touch(ProviderDetails providerDetails)
        {
            var text = GetShareText(providerDetails);
            if (!string.IsNullOrEmpty(text))
            {
                var shareMessage = new ShareTextRequest
                {
                    Text = text,
                    Title = "Check out this Provider"
                };

                await Share.RequestAsync(shareMessage);
            }
        }

        /// <summary>
        /// searchCriteria must not be null here, because ProviderType is read for the title before
        /// the search. The title switches only for the harvest labour provider type.
        /// </summary>
        public async Task<GenericList> GetProviderGenericListModel(ProviderSearchCriteria searchCriteria)
        {
            #region Create model with header information
            // The SortBy entries map display labels to ProviderSearchOrder values, which
            // SearchProviders sends as integers in sortBy.
            var genericList = new GenericList
            {
                Title = searchCriteria.ProviderType != AdwCodeValue.HarvestLabourServices ? "Provider List" : "Harvest Provider List",
                Description = string.Empty,
                CanSort = true,
                NoItemsInList = "No providers found. Please refine your search.",
                SortBy = new Dictionary<string, object>
                {
                    { "Name ascending", ProviderSearchOrder.NameAscending },
                    { "Name descending", ProviderSearchOrder.NameDescending },
                    { "Location ascending", ProviderSearchOrder.LocationAscending },
                    { "Location descending", ProviderSearchOrder.LocationDescending },
                    { "Star Rating ascending", ProviderSearchOrder.StarRatingAscending },
                    { "Star Rating descending", ProviderSearchOrder.StarRatingDescending },
                    { "Distance ascending", ProviderSearchOrder.DistanceAscending },
                    { "Distance descending", ProviderSearchOrder.DistanceDescending }
                },
                IsPullToRefreshEnabled = true,
                HasSeperator = true,
                LoadingImage = "Employment.Mobile.MIVELIA.Portable.Files.images.animated_loading_symbol.gif",
                ErrorImage = "Employment.Mobile.MIVELIA.Portable.Files.images.logo_dummy.png"
            };
            #endregion

            // Header settings are built first so GetProvidersAsGenericListItems can also be called
            // directly to refill an existing list, for example on pull-to-refresh, with the same
            // header.
            return await GetProvidersAsGenericListItems(genericList, searchCriteria);
        }

        /// <summary>
        /// Any exception is logged and swallowed, so the caller always gets the list back. When the
        /// search finds nothing, Items and Description are left as they were.
        /// </summary>
        public async Task<GenericList> GetProvidersAsGenericListItems(GenericList genericList, ProviderSearchCriteria searchCriteria)
        {
            try
            {
                var searchResult = await SearchProviders(searchCriteria);
                if (searchResult is not null && searchResult.Items?.Any() == true)
                {
                    // The count is the items on this page, not the server's total Count: 1 gives
                    // "Found 1 provider", 30 gives "Found 30 providers".
                    int numberFound = searchResult.Items.Count();
                    genericList.Description = $"Found {numberFound:n0} provider{(numberFound > 1 ? "s" : string.Empty)}";
                    genericList.Items = new List<GenericListItem>();

                    // Contract-type codes ("CTY") are loaded once per call and looked up per
                    // provider to turn ContractType into a readable description.
                    var adwCodes = await _adwService.GetAdwCodes("CTY", true, true);
                    #region Get the proivders marked as favourite
                    // Stored favourites are deserialized back into Provider objects so they can be
                    // matched to results by Key. A null favourites list leaves every result marked
                    // as not favourite.
                    var favProviders = (await _favouriteService.ListFavourites("FP", string.Empty))?.Select(a => JsonConvert.DeserializeObject<Provider>(a.Data));
                    #endregion
                    foreach (var provider in searchResult.Items)
                    {
                        // An unknown contract type gives a null description, which the Description
                        // expression below treats as empty.
                        string contractDescription = adwCodes.FirstOrDefault(a => a.Code.Equals(provider.ContractType))?.Description;
                        provider.IsFavourite = favProviders != null ? favProviders.Any(a => a.Key == provider.Key) : false;
                        // Description is the contract description alone when there is no
                        // specialty, otherwise "contract - specialty". E.g. contract "Workforce"
                        // and specialty "Youth" gives "Workforce - Youth". The Provider is kept in
                        // UserData so a tapped row can open its details.
                        genericList.Items.Add(new GenericListItem
                        {
                            Title = provider.SiteName.Trim(),
                            SubTitle = provider.Location,
                            Description = (string.IsNullOrWhiteSpace(provider.SpecialtyDesc) ? $"{contractDescription ?? ""}" : $"{contractDescription?.Trim()} - {provider.SpecialtyDesc}").Trim(),
                            UserData = provider,
                            UserDataType = typeof(Provider)
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, $"ProviderService.GetProvidersAsGenericListItems: Exception searching using {searchCriteria}");
            }
            return genericList;
        }

        /// <summary>
        /// Pull-to-refresh is off for favourites, and unlike the search list there are no sort
        /// options.
        /// </summary>
        public async Task<GenericList> GetGenericProviderFavouritesListModel()
        {
            #region Create model with header information
            var genericList = new GenericList
            {
                Title = "Provider favourites",
                Description = string.Empty,
                NoItemsInList = "You do not currently have any saved providers.",
                IsPullToRefreshEnabled = false,
                HasSeperator = true,
                LoadingImage = "Employment.Mobile.MIVELIA.Portable.Files.images.animated_loading_symbol.gif",
                ErrorImage = "Employment.Mobile.MIVELIA.Portable.Files.images.logo_dummy.png"
            };
            #endregion

            return await GetGenericProviderFavourites(genericList);
        }

        /// <summary>
        /// Builds rows only from stored favourites, without any provider search, so every row is
        /// marked as a favourite.
        /// </summary>
        private async Task<GenericList> GetGenericProviderFavourites(GenericList genericList)
        {
            #region Get the proivders marked as favourite
            var favProviders = await _favouriteService.ListFavourites("FP", string.Empty);
            #endregion

            #region Populate model with the favourite Providers
            // Counts 0 and 1 are handled apart for the plural: 0 gives "0 favourited providers", 1
            // gives "1 favourited provider", 3 gives "3 favourited providers".
            int numberFound = favProviders?.Count() ?? 0;
            genericList.Description = $"{numberFound:n0} favourited provider{(numberFound != 1 ? "s" : string.Empty)}";
            // With no favourites, Items is left unset so the list can show its NoItemsInList
            // message.
            if (favProviders?.Any() == true)
            {
                genericList.Items = new List<GenericListItem>();
                var adwCodes = await _adwService.GetAdwCodes("CTY", true, true);
                foreach (var item in favProviders)
                {
                    // Each favourite's Data holds the ProviderDetails JSON saved by
                    // Favourite_Touch, read here as a Provider.
                    var provider = JsonConvert.DeserializeObject<Provider>(item.Data);
                    provider.IsFavourite = true;
                    string contractDescription = adwCodes.FirstOrDefault(a => a.Code.Equals(provider.ContractType))?.Description;
                    genericList.Items.Add(new GenericListItem
                    {
                        Title = provider.SiteName.Trim(),
                        SubTitle = provider.Location,
                        Description = $"{contractDescription} - {provider.SpecialtyDesc}".Trim(),
                        UserData = provider,
                        UserDataType = typeof(Provider)
                    });
                }
            }
            #endregion

            return genericList;
        }

        /// <summary>
        /// Return the text to be shared
        /// </summary>
        private string GetShareText(ProviderDetails providerDetails)
        {
            // The "ShareProviderDetails" setting is a format string whose {0}, {1} and {2} take
            // the site code, contract type and specialty type, the same three values GetProvider
            // needs to load the provider again.
            string url = string.Format(_appSettingsService.Get("ShareProviderDetails"), providerDetails.SiteCode, providerDetails.ContractType, providerDetails.SpecialtyType);
            return $"Sharing this Provider {url}";
        }

        /// <summary>
        /// Fills each named placeholder in turn, passing the result of one replacement into the
        /// next. The finished HTML is also stored on providerDetails.HtmlContent as well as
        /// returned.
        /// </summary>
        private async Task<string> GenerateHtmlContent(ProviderDetails providerDetails, string htmlTemplate, bool? isNest = null)
        {
            string htmlContent = htmlTemplate;
            htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, "SiteName", providerDetails.SiteName);
            htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, "State", providerDetails.State);
            htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, "Location", providerDetails.Location ?? "");
            // Nest providers get ": New Employment Services Trial Provider" after their contract
            // description; isNest left as null counts as not nest.
            htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, "ContractDesc", (isNest == true) ? providerDetails.ContractDesc + ": New Employment Services Trial Provider" : providerDetails.ContractDesc);
            htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, "SpecialtyDesc", providerDetails.SpecialtyDesc);

            #region Site ratings

            // The overall site rating is always filled in; the A, B and C ratings are only filled
            // for the "EPS5" contract type.
            htmlContent = ReplaceSiteRatingWithValue(htmlContent, "SiteRating", providerDetails.SiteRating);

            if (providerDetails.ContractType == "EPS5")
            {
                htmlContent = ReplaceSiteRatingWithValue(htmlContent, "SiteRatingA", providerDetails.SiteRatingA);
                htmlContent = ReplaceSiteRatingWithValue(htmlContent, "SiteRatingB", providerDetails.SiteRatingB);
                htmlContent = ReplaceSiteRatingWithValue(htmlContent, "SiteRatingC", providerDetails.SiteRatingC);
                // The no-rating explanation is filled only when the CMS feature is enabled; the
                // CMS lookup is given a default text to use when it has no published value.
                if (await _cmsService.IsFeatureEnabled("CessationJobActiveStarRatings"))
                {
                    var noRatingExplanation = await _cmsService.GetValueFromPublishedListWithOverride("Hydra_Text_Messages", "Hydra_Provider_NoRatingExplanation", "Quarterly jobactive Star Ratings are no longer being produced. All historic quarterly releases are available at <a href=\"https://employment-department.example/jobactive/jobactive-star-ratings-and-performance\">https://employment-department.example/jobactive/jobactive-star-ratings-and-performance</a>.");
                    htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, "NoRatingExplanation", noRatingExplanation);
                }
            }

            #endregion

            htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, "ContactName", providerDetails.ContactName);
            htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, "FullAddress", providerDetails.FullAddress);
            // Phone numbers, websites and email addresses go through HtmlHelper formatters before
            // being placed, while names, fax and titles go in unchanged.
            htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, "Phone", HtmlHelper.FormatPhoneUrl(providerDetails.Phone));
            htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, "FreecallNumber", HtmlHelper.FormatPhoneUrl(providerDetails.FreecallNumber));
            htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, "Fax", providerDetails.Fax);
            htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, "SiteUrl", HtmlHelper.FormatWebsiteToUrl(providerDetails.SiteUrl));
            htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, "Email", HtmlHelper.FormatEmailUrl(providerDetails.Email));
            htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, "SocialLink1Url", HtmlHelper.FormatWebsiteToUrl(providerDetails.SocialLink1Url));
            htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, "SocialLink1Title", providerDetails.SocialLink1Title);
            htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, "SocialLink2Url", HtmlHelper.FormatWebsiteToUrl(providerDetails.SocialLink2Url));
            htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, "SocialLink2Title", providerDetails.SocialLink2Title);
            htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, "SocialLink3Url", HtmlHelper.FormatWebsiteToUrl(providerDetails.SocialLink3Url));
            htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, "SocialLink3Title", providerDetails.SocialLink3Title);
            htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, "ProviderKey", providerDetails.Key);
            // An empty description shows "Not available" instead of a blank.
            htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, "Description", string.IsNullOrEmpty(providerDetails.Description) ? "Not available" : providerDetails.Description);

            #region DES specific - replace the provider transfer confirmation message node id must be present in template in order to be replaced
            // Only done for DES provider transfers; the template must contain the
            // ProviderTransferConfirmation node for this to have any effect.
            if (providerDetails.IsDESProviderTransfer)
            {
                htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, "ProviderTransferConfirmation", string.Empty, true);
            }
            #endregion

            #region Service Delivery Plan(s)
            string serviceDeliveryPlan = string.Empty;
            // Nest providers never get delivery plans. A non-null but empty plan list still yields
            // the "not available" message from GetServiceDeliveryPlanHtml.
            if (providerDetails.ServiceDeliveryPlan != null && isNest != true)
            {
                serviceDeliveryPlan = GetServiceDeliveryPlanHtml(providerDetails);
            }

            // The placeholder is always replaced, with an empty string when no plan HTML was
            // built, so it is never left in the page.
            htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, "ServiceDeliveryPlans", serviceDeliveryPlan);
            //If it's a Remote Job and Skills Hub, and has valid document link, replace SDP with PDP
            if (providerDetails.ContractType == "SPP5" && serviceDeliveryPlan != string.Empty)
            {
                // This swaps the phrase everywhere in the page, not just in the plan links. It
                // also happens when only the "not available" message was produced, because that
                // message is not empty.
                htmlContent = htmlContent.Replace("Service Delivery Plan", "Project Delivery Plan");
            }
            #endregion

            providerDetails.HtmlContent = htmlContent;
            return htmlContent;
        }

        /// <summary>
        /// Turns a rating code such as "2" into HTML in two steps, code to icon/text pair, then
        /// pair to HTML, and places it under nodeName.
        /// </summary>
        private string ReplaceSiteRatingWithValue(string htmlContent, string nodeName, string rating)
        {
            //get the site rating object (icon and text) from the SiteRating number
            var ratingObject = GetSiteRatingObjectFromNumber(rating);

            //format the html for the site rating star value
            var value = GetSiteRatingLayoutForWeb(ratingObject); //e.g. <img src='images/star_2.png' alt='Two stars' />

            //replace into the web content
            htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, nodeName, value);
            
            return htmlContent;
        }

        private string GetSiteRatingLayoutForWeb(SiteRating starRating)
        {
            //desired html format for displaying star rating
            string icon = "<img src='images/{0}' alt='{1}' />";
            // On iOS the relative images/ path becomes an absolute address: the base service URI
            // with "/api" replaced by the base file path, then images/stars/. The doubled braces
            // keep {0} as a placeholder for the later Format call.
            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                //relpace default path with the hostname
                var hostAddress = AppMetaData.Current.BaseServiceUri.Replace("/api", AppMetaData.Current.BaseFilePath);
                icon = icon.Replace("images/{0}", $"{hostAddress}images/stars/{{0}}");
            }

            string value = string.Empty;
            // An empty result covers both an unknown code and an icon with no text; text alone, as
            // with "N/A" or "New Site", is shown as plain text.
            if (string.IsNullOrEmpty(starRating.Text) && string.IsNullOrEmpty(starRating.Icon))
            {
                value = string.Empty;
            }
            else if (!string.IsNullOrEmpty(starRating.Text) && string.IsNullOrEmpty(starRating.Icon))
            {
                value = starRating.Text;
            }
            else if (!string.IsNullOrEmpty(starRating.Text) && !string.IsNullOrEmpty(starRating.Icon))
            {
                // Icon and text give an image tag, e.g. icon "star_3.png" and text "Three stars"
                // gives an img tag for star_3.png with alt text "Three stars".
                value = string.Format(icon, starRating.Icon, starRating.Text);
            }

            return value;
        }

        /// <summary>
        /// Maps a rating code to an icon file name and a text label. "1" to "5" get star images and
        /// matching text, "0" and "N" get text only, and anything else, including null, gets
        /// neither, so nothing is shown.
        /// </summary>
        private SiteRating GetSiteRatingObjectFromNumber(string rating)
        {
            SiteRating siteRating = new SiteRating();

            switch (rating)
            {
                case "0":
                    siteRating.Icon = string.Empty;
                    siteRating.Text = "N/A";
                    break;
                case "1":
                    siteRating.Icon = "star_1.png";
                    siteRating.Text = "One star";
                    break;
                case "2":
                    siteRating.Icon = "star_2.png";
                    siteRating.Text = "Two stars";
                    break;
                case "3":
                    siteRating.Icon = "star_3.png";
                    siteRating.Text = "Three stars";
                    break;
                case "4":
                    siteRating.Icon = "star_4.png";
                    siteRating.Text = "Four stars";
                    break;
                case "5":
                    siteRating.Icon = "star_5.png";
                    siteRating.Text = "Five stars";
                    break;
                case "N":
                    siteRating.Icon = string.Empty;
                    siteRating.Text = "New Site";
                    break;
                default:
                    siteRating.Icon = string.Empty;
                    siteRating.Text = string.Empty;
                    break;
            }

            return siteRating;
        }

        /// <summary>
        /// Each plan becomes a span holding an external link followed by its tags in brackets when
        /// it has any. With no plans, a fixed "not available" sentence is returned instead.
        /// </summary>
        private string GetServiceDeliveryPlanHtml(ProviderDetails providerDetails)
        {
            string result;
            if (providerDetails.ServiceDeliveryPlan?.Any() == true)
            {
                string urlFormatWithTags = @"<span class='ListItem'><a target='_blank' href='{0}' title='External link. Opens in a new window.'>{1}</a> {2}</span>";
                // The "ProviderDocument" setting is a format string taking site code, contract
                // type, specialty type and plan Id, in that order, as {0} to {3}.
                var providerDocuementUrlFormat = _appSettingsService.Get("ProviderDocument");
                var stringBuilder = new StringBuilder();
                foreach (var serviceDeliveryPlan in providerDetails.ServiceDeliveryPlan)
                {
                    var href = string.Format(providerDocuementUrlFormat, providerDetails.SiteCode, providerDetails.ContractType, providerDetails.SpecialtyType, serviceDeliveryPlan.Id);
                    // The link text is the plan title followed directly by its extension, with no
                    // separator added.
                    var title = serviceDeliveryPlan.Title + serviceDeliveryPlan.Extension;
                    var tags = !string.IsNullOrEmpty(serviceDeliveryPlan.Tags) ? $"[{serviceDeliveryPlan.Tags}]" : string.Empty;
                    var urlText = string.Format(urlFormatWithTags, href, title, tags);
                    stringBuilder.Append(urlText);
                }
                result = stringBuilder.ToString();
            }
            else { result = "Service Delivery Plan information for this site is not available at this time."; }
            return result;
        }
    }
}
