/*
 * Holds the app's shared fixed values: display text, cache and message keys, colour hex codes,
 * date and time format strings, regex patterns, push-notification payload keys and request header
 * names, grouped into nested structs that act only as named scopes. No logic runs here beyond
 * static field initialization, which builds two strings from character codes and fills the state
 * list before first use. Top-level members are static fields read at runtime, several of them
 * writable, while nested-struct members are const and are copied into calling code at compile
 * time. Many values are string keys, so two parts of the app connect only when they use exactly
 * the same text.
 */
using Employment.Mobile.Base.Portable.Models;
using System;
using System.Collections.Generic;

namespace Employment.Mobile.SystemPortable
{
    public static class Constants
    {
        /// <summary>
        /// A single Random shared by every caller and created once during type initialization, so
        /// all draws across the app come from one sequence. It is not readonly, so any code can
        /// replace the instance.
        /// </summary>
        public static Random Random = new Random();

        /// <summary>
        /// 6000 milliseconds is 6 seconds. Because it is static readonly rather than const, the
        /// value is read from this field at runtime. A change here therefore reaches callers in
        /// other assemblies without recompiling them, unlike the const members of the nested
        /// structs.
        /// </summary>
        public static readonly int NewsRefreshRateMilliseconds = 6000;

        /// <summary>
        /// Built when the type initializes. Convert.ToChar turns the integer into the UTF-16
        /// character with that code, and string.Format places it after the literal prefix, so the
        /// result is that prefix plus exactly one character.
        /// </summary>
        public static readonly string ResumeWithAccent = string.Format("resum{0}", Convert.ToChar(232));

        /// <summary>
        /// Built the same way as above: one space, then the single character Convert.ToChar yields
        /// for the integer, giving a two-character string.
        /// </summary>
        public static readonly string SpaceAndDot = string.Format(" {0}", Convert.ToChar(149));

        /// <summary>
        /// A space followed by a literal middle dot typed into the source, so this value needs no
        /// character-code conversion.
        /// </summary>
        public static readonly string SpaceAndDotUnicode = " ·";

        /// <summary>
        /// LinkData and LinkName each hold their own member name as text. Code that stores a value
        /// under one of them and later reads it back must use the same member, since the text is
        /// the only link between the two sides.
        /// </summary>
        public static readonly string LinkData = "LinkData";

        public static readonly string LinkName = "LinkName";

        /// <summary>
        /// Tags for the three app variants. Each is a single word with no separator, and a filter
        /// on a tag matches only the exact text.
        /// </summary>
        public static readonly string JobSeekerLoggingTag = "JobSeekerApp";

        public static readonly string EmployerLoggingTag = "EmployerApp";

        public static readonly string SupervisorLoggingTag = "SupervisorApp";

        /// <summary>
        /// Mock and MockOffline are writable public statics that start as false. Any code can
        /// switch them at runtime, and every reader after that sees the new value for the rest of
        /// the process.
        /// </summary>
        public static bool Mock = false;

        public static bool MockOffline = false;

        /// <summary>
        /// Writable rather than readonly, so any code can assign it at runtime, and readers get
        /// whatever was stored last.
        /// </summary>
        public static string LeftNav_SignIn_PageName = "";

        /// <summary>
        /// HtmlAppPageNavigationPreface, LocalFileAssetPreface and TrackingOnly all end in a colon,
        /// in the shape of a URI scheme. Text compared against them must include that colon, so
        /// apppage:name starts with this prefix while apppage name does not.
        /// </summary>
        public static readonly string HtmlAppPageNavigationPreface = "apppage:";

        /// <summary>
        /// SplashScreenViewControllerName and HomeScreenViewName hold their own member names as
        /// text. The value, not the identifier, is what any lookup by name must match.
        /// </summary>
        public static readonly string SplashScreenViewControllerName = "SplashScreenViewControllerName";

        public static readonly string HomeScreenViewName = "HomeScreenViewName";

        public static readonly string LandingPageLinkItemName = "Landing";

        /// <summary>
        /// User-facing label text. Code comparing a stored location name against it must use
        /// exactly this wording.
        /// </summary>
        public static readonly string MyCurrentLocation = "My current location";

        /// <summary>
        /// Dotted key text. The dot is an ordinary character, so Generic.WebPageDismiss and
        /// Generic_WebPageDismiss would be different keys.
        /// </summary>
        public static readonly string GenericWebPageDismiss = "Generic.WebPageDismiss";

        public static readonly string GenericPopupDismiss = "Generic.PopupDismiss";

        /// <summary>
        /// A bare file name. Images.DefaultNewsImage further down holds a different value with an
        /// images/ folder in front. Code inside Constants but outside the Images struct that writes
        /// DefaultNewsImage unqualified gets this outer field.
        /// </summary>
        public static readonly string DefaultNewsImage = "news_default.jpg";

        public static readonly string LocalFileAssetPreface = "localfile:";

        public static readonly string TrackingOnly = "trackingonly:";

        /// <summary>
        /// A plain list of twelve characters, not a regex. $, ^, *, (, ) and + are regex
        /// metacharacters, so putting the string inside a pattern needs escaping first. Used as a
        /// character set, each of the twelve counts on its own.
        /// </summary>
        public static readonly string InvalidSpecialCharacters = "#!@$%^&*()/+";

        /// <summary>
        /// Nine entries: the first has a null StateCode and the name for all states, the other
        /// eight carry a state or territory code, and only the last sets IsLastItem. readonly fixes
        /// only the reference, so the list can still be added to, removed from or reordered, and
        /// every user shares the change. Moving Western Australia or appending an entry leaves
        /// IsLastItem on a row that is no longer last unless that flag is moved too.
        /// </summary>
        public static readonly List<AustralianState> AustralianStates = new List<AustralianState>
        {
            new AustralianState { StateCode = null, ImageResource = "state_australia", StateName = "All Australian States" },
            new AustralianState { StateCode = "ACT", ImageResource = "state_act", StateName = "Australian Capital Territory" },
            new AustralianState { StateCode = "NSW", ImageResource = "state_nsw", StateName = "New South Wales" },
            new AustralianState { StateCode = "NT", ImageResource = "state_nt", StateName = "Northern Territory" },
            new AustralianState { StateCode = "QLD", ImageResource = "state_qld", StateName = "Queensland" },
            new AustralianState { StateCode = "SA", ImageResource = "state_sa", StateName = "South Australia" },
            new AustralianState { StateCode = "TAS", ImageResource = "state_tas", StateName = "Tasmania" },
            new AustralianState { StateCode = "VIC", ImageResource = "state_vic", StateName = "Victoria" },
            new AustralianState { StateCode = "WA", ImageResource = "state_wa", StateName = "Western Australia", IsLastItem = true }
        };

        /// <summary>
        /// Tag names joined by |, the alternation form of a regex, and writable rather than
        /// readonly. Regex matching is case-sensitive unless the caller asks otherwise, and DOCTYPE
        /// is the only upper-case entry. Because an alternation is tried left to right, a short
        /// name such as a can match the start of abbr unless the surrounding pattern requires a
        /// boundary after the name.
        /// </summary>
        public static string ValidHTMLTags = "a|abbr|acronym|address|area|b|base|bdo|big|blockquote|body|br|button|caption|cite|code|col|colgroup|dd|del|dfn|div|dl|DOCTYPE|dt|em|fieldset|form|h1|h2|h3|h4|h5|h6|head|html|hr|i|img|input|ins|kbd|label|legend|li|link|map|meta|noscript|object|ol|optgroup|option|p|param|pre|q|samp|script|select|small|span|strong|style|sub|sup|table|tbody|td|textarea|tfoot|th|thead|title|tr|tt|ul|var";

        /// <summary>
        /// Nested structs like this one carry only const strings and no instance state, so they act
        /// as named groups. Const values are copied into each caller at compile time, so a change
        /// here takes effect only once dependent assemblies are rebuilt.
        /// </summary>
        public struct ButtonTitles
        {
            #region OK variations
            public const string OK = "OK";
            #endregion

            #region Cancel variations
            public const string Cancel = "Cancel";
            #endregion

            #region Delete variations
            public const string Delete = "Delete";
            #endregion

            #region Continue variations
            public const string Continue = "Continue";
            #endregion

            #region Confirm variations
            public const string Confirm = "Confirm";
            #endregion

            #region Yes variations
            public const string Yes = "Yes";
            #endregion

            #region No variations
            public const string No = "No";
            #endregion

            #region Allow Variations
            public const string Allow = "Allow";
            #endregion

            #region Deny variations
            public const string Deny = "Deny";
            #endregion

            #region Back variations
            public const string Back = "Back";
            #endregion

            #region Close variations
            public const string Close = "Close";
            #endregion
        }

        /// <summary>
        /// Key strings for cached or passed values. Two places share data only if they use the same
        /// key, so changing a value cuts the link without any compile error.
        /// </summary>
        public struct CacheKey
        {
            public const string Jobseeker_Registration = "RegistrationDetails";
            public const string Jobseeker_JobSeeker = "JobSeeker";
            public const string Jobseeker_Profile = "Profile";
            public const string Jobseeker_ProfileRules = "ProfileRules";
            public const string Jobseeker_Dashboard = "Dashboard";

            public const string CareerProfile_Locations = "Locations";
            public const string CareerProfile_Occupations = "Occupations";
            public const string CareerProfile_Industries = "Industries";

            /// <summary>
            /// The four location-search keys are distinct strings. The v2, region-excluded and
            /// full-address results each sit under their own entry, and none reads another's.
            /// </summary>
            public const string LocationSearch_PreviousSearchResults = "PreviousSearchResults";
            public const string LocationSearch_PreviousSearchResultsv2 = "PreviousSearchResultsv2";
            public const string LocationSearch_PreviousSearchResultsWithoutRegions = "PreviousSearchResults_ExcludeRegions";
            public const string LocationSearch_PreviousSearchResultsFullAddress = "PreviousSearchResults_FullAddress";
            public const string EmployerSearch_PreviousSearchResultsEmployers = "EmployerSearch_PreviousSearchResultsEmployers";

            public const string Dashboard_OpenedVideo = "WelcomeVideoDashboard_Opened";
            public const string Locations_Regions = "RegionList";
            public const string Address_Regions = "Address_Regions";
            public const string Address_Locations = "Address_Locations";
            /// <summary>
            /// Values mix dots and underscores as separators, and either is plain text.
            /// Dashboard.OpeningTodoList and Dashboard_OpeningTodoList would therefore name two
            /// different entries.
            /// </summary>
            public const string Dashboard_OpeningTodoList = "Dashboard.OpeningTodoList";
            public const string Dashboard_OpeningTodoDetails = "Dashboard.OpeningTodoDetails";
            public const string Dashboard_OpeningInbox = "Dashboard.OpeningInbox";
            public const string Dashboard_OpeningCareerProfile = "Dashboard.OpeningCareerProfile";
            public const string Dashboard_OpeningNudge = "Dashboard.OpeningNudge";
            public const string NavBar_ActioningButton = "NavBar_ActioningButton";
            public const string NewsArticle_Details = "NewsArticle.Details";
            public const string NewsArticles = "NewsArticles";
            public const string ManifestResources = "ManifestResources";
            public const string JobSeekerIdHashed = "JobSeekerIdHashed";
            public const string VacancySearch_OnAppearing = "VacancySearch_OnAppearing";
            public const string Inbox_OnAppearing = "Inbox_OnAppearing";
            public const string IosWebViewCommencedLoadingUrl = "IosWebViewCommencedLoadingUrl";
            public const string NavigateToScreen_ToDoDetailsToDoEvent = "NavigateToToDoDetails.ToDoEvent";
            public const string NavigateToScreen_ToDoInAppAction = "NavigateToScreen_ToDoInAppAction.ToDo";
            public const string NavigateToScreen_CareerProfileEducationHistory = "NavigateToCareerProfile.EducationHistory";
            public const string NavigateToScreen_CareerProfileWorkHistory = "NavigateToCareerProfile.WorkHistory";
            public const string NavigateToScreen_CareerProfileSkills = "NavigateToCareerProfile.Skills";
            public const string NavigateToScreen_CareerProfileLicences = "NavigateToCareerProfile.Licences";
            public const string NavigateToScreen_CareerProfileLocation = "NavigateToCareerProfile.Location";
            public const string NavigateToScreen_CareerProfileOccupation = "NavigateToCareerProfile.Occupation";
            public const string NavigateToScreen_JobPlan = "NavigateToJobPlans.JobPlan";
            public const string ProviderSearch_OnAppearing = "ProviderSearch_OnAppearing";
            public const string ActivitySearch_OnAppearing = "ActivitySearch_OnAppearing";
            public const string JobDetails_FavouriteStateChanged = "JobDetails_FavouriteStateChanged";
            public const string ProviderDetails_FavouriteStateChanged = "ProviderDetails_FavouriteStateChanged";
            /// <summary>
            /// These six values end in a dot and are prefixes rather than full keys. Appending an
            /// identifier after the dot, as in WatchedAVideo.Partial.7, gives a separate key per
            /// item, so entries for different items do not overwrite one another.
            /// </summary>
            public const string WatchedAVideo_Partial = "WatchedAVideo.Partial.";
            public const string GenericList_OnOpen_Partial = "GenericList_OnOpen_Partial.";
            public const string GenericBannerTapped_Partial = "GenericBannerTapped_Partial.";
            public const string GenericBannerDismissed_Partial = "GenericBannerDismissed_Partial.";
            public const string GenericListOnTouched_Partial = "GenericListOnTouched_Partial.";
            public const string GenericListOnUpdate_Ignore_Partial = "GenericListOnUpdate_Ignore_Partial.";
        }

        /// <summary>
        /// Colour strings in #RRGGBB form, with six hex digits for red, green and blue. Transparent
        /// and AthensGray are the exceptions and use eight digits.
        /// </summary>
        public struct ColorHexes
        {
            #region Forest Green
            /// <summary>
            /// Worked example: #128607 is red 0x12 = 18, green 0x86 = 134 and blue 0x07 = 7, each
            /// on a 0 to 255 scale.
            /// </summary>
            public const string DarkGreen = "#128607";
            #endregion

            #region GreenFlag
            public const string ElfGreen = "#0B7B62";
            #endregion

            #region Success Green
            public const string Camarone = "#006400";
            #endregion Camarone Green

            #region Light Green
            public const string Mantis = "#88CA6B";
            #endregion

            #region Dark Green
            public const string CaribbeanGreen = "#05C782";
            #endregion

            #region Teal
            public const string Teal = "#00897B";
            #endregion

            #region Seek Green
            public const string Sushi = "#689F38";
            #endregion

            #region Success Green
            public const string SanFelix = "#0C5006";
            #endregion

            #region Grey Text
            public const string LightGrey = "#EEEEEE";
            #endregion LightGrey Text

            #region Grey Text
            public const string Grey = "#7E7E7E";
            #endregion Grey Text

            #region Grey Text
            public const string Silver = "#C8C8C8";
            #endregion Silver Text

            #region Grey Text
            public const string DustyGrey = "#999999";
            #endregion Grey Text

            #region DarkGrey Text
            public const string DarkGrey = "#555555";
            #endregion DarkGrey Text

            #region DimGrey Text
            public const string Tundora = "#434343";
            #endregion DimGrey

            #region DisabledButton
            /// <summary>
            /// DisabledButtonXF holds the same value as Grey, #7E7E7E, but the two are separate
            /// constants, so changing one leaves the other as it is.
            /// </summary>
            public const string DisabledButtonXF = "#7E7E7E";
            #endregion DisabledButton

            #region Light Blue
            public const string PrimaryBlue = "#3796F3";
            #endregion

            #region Science
            public const string ScienceBlue = "#0669CE";
            #endregion

            #region Bahama Blue
            public const string BahamaBlue = "#006399";
            #endregion

            #region DefaultBlue
            public const string DeepCerulean = "#007BB6";
            #endregion DefaultBlue

            #region Mid point blue
            public const string StandardBlueXF = "#586B8D";
            #endregion Mid point blue

            #region Button Border
            /// <summary>
            /// Same value as BahamaBlue, #006399, held separately.
            /// </summary>
            public const string StandardBorderXF = "#006399";
            #endregion

            #region Congress Blue
            public const string CongressBlue = "#003A83";
            #endregion

            #region Dodger Blue 2
            /// <summary>
            /// Same value as PrimaryBlue, #3796F3. The two do not track each other.
            /// </summary>
            public const string DodgerBlue2 = "#3796F3";
            #endregion

            #region Warning Amber
            public const string Amber = "#FFBF00";
            #endregion

            #region Blaze Orange
            public const string BlazeOrange = "#FF6501";
            #endregion

            #region Linen
            public const string Linen = "#F9F0DF";
            #endregion

            #region Grenadier
            public const string Grenadier = "#D04A03";
            #endregion

            #region Chardonnay
            public const string Chardonnay = "#FFCC80";

            #endregion Chardonnay

            #region Tonys Pink
            public const string TonysPink = "#E9AB8A";
            #endregion Tonys Pink

            #region Rose Of Sharon
            public const string RoseOfSharon = "#B94A01";
            #endregion

            #region Red
            public const string DarkRed = "#FF0000";
            #endregion

            #region Alizarin Crimson
            public const string AlizarinCrimson = "#DA2A46";
            #endregion Alizarin Crimson

            #region Cardinal
            public const string Cardinal = "#B3143A";
            #endregion Cardinal 

            #region Cannon Pink
            public const string CannonPink = "#9B5062";
            #endregion Cannon Pink

            #region Sun Glo
            public const string SunGlo = "#E2797A";
            #endregion Sun Glo

            #region Warm Red
            public const string Pomegranate = "#F44336";
            #endregion Warm Red

            #region Guardsman Red
            public const string GuardsmanRed = "#D90000";
            #endregion Guardsman Red

            #region Pippin
            public const string Pippin = "#FFE6E6";
            #endregion Pippin

            #region Yellow
            public const string Yellow = "#FFFF00";
            #endregion Yellow

            #region Brown
            public const string Brown = "#964B00";
            #endregion Brown

            #region Lavender
            public const string Lavender = "#B86EE2";
            #endregion Lavender

            #region White
            public const string White = "#FFFFFF";
            #endregion White

            #region WhiteSand #F5F5F5
            public const string WhiteSand = "#F5F5F5";
            #endregion WhiteSand

            #region DarkBlack #191919
            public const string DarkBlack = "#191919";
            #endregion DarkBlack

            #region BS 3.0 ALERT #FEFEFE
            public const string BootstrapBlueAlertBG = "#FEFEFE";
            #endregion

            #region Gold #FFD100
            public const string Gold = "#FFD100";
            #endregion

            #region AlbescentWhite #F9F0DF
            /// <summary>
            /// Same value as Linen, #F9F0DF, held separately.
            /// </summary>
            public const string AlbescentWhite = "#F9F0DF";
            #endregion

            #region Transparent
            /// <summary>
            /// Eight hex digits. Read as #AARRGGBB, the leading 00 is zero alpha, so the colour is
            /// fully transparent whatever the remaining white channels say.
            /// </summary>
            public const string Transparent = "#00FFFFFF";
            #endregion

            #region AthensGray
            /// <summary>
            /// Eight digits with a leading FF, which is fully opaque under #AARRGGBB. The remaining
            /// channels equal WhiteSand's #F5F5F5, so both give the same colour wherever the
            /// leading pair is read as alpha.
            /// </summary>
            public const string AthensGray = "#FFF5F5F5";
            #endregion
        }

        /// <summary>
        /// Custom .NET date and time format strings. In them dddd is the full day name and ddd the
        /// abbreviated one, MMMM the full month name and MMM the abbreviated one. A single d or M
        /// drops the leading zero, and day and month names come from the culture in use.
        /// </summary>
        public struct Dates
        {
            public const string DDDDMMMMDDYYYY = "dddd, MMMM dd, yyyy";
            public const string DDDDDMMMYYYY = "ddd dd MMM yyyy";
            public const string DDDDDDMMMMYYYY = "dddd dd MMMM yyyy";
            /// <summary>
            /// Fixed width, largest unit first, 24-hour clock and fff for milliseconds, so strings
            /// in this form sort in time order when compared as text.
            /// </summary>
            public const string YYYYMMDDHHMMSSFFF = "yyyy-MM-dd HH:mm:ss.fff";
            /// <summary>
            /// In a custom format, / is the culture's date separator rather than a literal slash,
            /// so both output and accepted input change with the culture. The single d and M allow
            /// a one- or two-digit day and month.
            /// </summary>
            public const string DMYYYY = "d/M/yyyy";
            public const string DDMMMMYYYYHHMM = "dd MMMM yyyy HH:mm";
            /// <summary>
            /// hh is the 12-hour clock and tt the AM or PM designator. Without tt the hour alone
            /// would not tell morning from afternoon.
            /// </summary>
            public const string DDMMMYYYHHMMTT = "dd MMM yyyy hh:mm tt";
            public const string DDMMMMYYYY = "dd MMMM yyyy";
            public const string YYYYMMDDHHMM = "yyyy-MM-dd HH:mm";
            /// <summary>
            /// DMMMYYYYHMMSS and DMMMYYYY_HMMSS hold the same pattern. There is no space between
            /// day, month and year, and H is a 24-hour hour without a leading zero.
            /// </summary>
            public const string DMMMYYYYHMMSS = "dMMMyyyy H:mm:ss";
            public const string DDMMYYYY = "dd/MM/yyyy";
            public const string DDMMMYYYY = "dd MMM yyyy";
            public const string D_MMM_YYYY = "d MMM yyyy";
            public const string D_MMMM_YYYY = "d MMMM yyyy";
            public const string DMMYYYY = "d/MM/yyyy";
            /// <summary>
            /// T is not a format specifier, so it is copied as a literal between date and time. The
            /// result is an ISO-style date and time with no offset or fraction.
            /// </summary>
            public const string YYYYMMDDTHHMMSS = "yyyy-MM-ddTHH:mm:ss";
            public const string MMMM_YYYY = "MMMM yyyy";
            public const string DMMMYYYY_HMMSS = "dMMMyyyy H:mm:ss";
            public const string DDD_COMMA_MMMDD_COMMA_YYYY = "ddd, MMM dd, yyyy";
            public const string YYYYMMDD = "yyyy-MM-dd";
            public const string DD_MMM_COMMA_YYYY = "dd MMM, yyyy";
            public const string DDMYYYY = "dd/M/yyyy";
        }

        /// <summary>
        /// User-facing message text. The failed-login, failed-registration and something-not-right
        /// messages share the same closing sentence, so a wording change has to be made in each.
        /// </summary>
        public struct DialogMessageTexts
        {
            #region Empty
            public const string Empty = "";
            #endregion

            #region Check Conenction
            public const string CheckConnection = "Check your Internet connection and try again.";
            #endregion
            #region SomethingIsNotRight
            public const string SomethingIsNotRight = "Something is not quite right. Please try again later or use mobile-friendly jobactive.gov.au.";
            #endregion
            #region Delete Message
            public const string RemoveItemPrompt = "Are you sure you want to remove this item?";
            #endregion
            #region Unable to determine location
            public const string UnableToDetermineLocation = "Unable to determine your current location. Please try again later.";
            #endregion Unable to determine location
            #region Failed Registration
            public const string FailedRegistration = "Registration failed. Please try again later or use mobile-friendly jobactive.gov.au.";
            #endregion Failed Registration
            #region Server - Failed Login = System Error
            public const string FailedLogin = "Login failed. Please try again later or use mobile-friendly jobactive.gov.au.";
            #endregion Faillied Login
            #region Profile link required
            public const string PoroRequired = "Please go to Australian JobSearch website to link your MyGov username to your Jobseeker Profile.";
            #endregion Profile link required
            #region Sucessfully signed out
            public const string SignedOut = "Signed out successfully";
            #endregion Signed out message
            #region Selected File is not valid
            public const string InvalidFile = "Invalid file.";
            #endregion Invalid file message
            #region Invalid file extension chosen
            /// <summary>
            /// This is only message text and restricts no file type by itself, so the extensions
            /// named in it have to be kept in line with whatever check displays it.
            /// </summary>
            public const string InvalidFileExtension = "The file extension is invalid. Only .pdf or .docx files allowed";
            #endregion
            #region Camera not available
            public const string CameraNotAvailable = "Unable to take a photo at this time. Try selecting an existing image";
            #endregion
            #region Cannot Pick photo
            public const string CannotPickPhoto = "Unable to pick a photo";
            #endregion
            #region Could not retrieve data
            public const string CouldNotRetrieveData = "Could not retrieve data";
            #endregion
            #region Loading
            public const string LoadingData = "Loading data...";
            #endregion
            #region Downloading
            public const string DownloadingData = "Downloading file ...";
            #endregion
            #region Saving
            public const string SavingData = "Saving ...";
            #endregion
            #region Sending
            public const string Sending = "Sending ...";
            #endregion
        }

        /// <summary>
        /// Dialog titles. Confirm has the same text as ButtonTitles.Confirm but is a separate
        /// constant.
        /// </summary>
        public struct DialogMessageTitles
        {
            #region Empty
            public const string Empty = "";
            #endregion

            #region Error title
            public const string Error = "Error";
            #endregion
            #region Searching title
            public const string Searching = "Searching";
            #endregion
            #region Information title
            public const string Information = "Information";
            #endregion Information title
            #region Error title
            public const string NetworkError = "Network Error";
            #endregion Network error
            #region Not Connected message
            public const string NotConnected = "Not Connected";
            #endregion Not Connected message
            #region Confirmation message
            public const string Confirm = "Confirm";
            #endregion
            #region Success message
            public const string Success = "Success";
            #endregion
            #region Loading title
            public const string Loading = "Loading";
            #endregion
            #region Deleting title
            public const string Deleting = "Deleting";
            #endregion
            #region Popup loading
            public const string LoadingDisplay = "Loading display";
            #endregion
            #region Saving
            public const string Saving = "Saving";
            #endregion
        }

        public struct ErrorCodes
        {
            public const string UpdateActivationTaskDuringNLR = "AT-001";
        }

        /// <summary>
        /// Byte counts in powers of 1024: 1 MB is 1024 × 1024 = 1048576, 2 MB is 2 × 1048576 =
        /// 2097152, and 3 MB is 3 × 1048576 = 3145728. As int, sizes up to 2047 MB fit below
        /// int.MaxValue of 2147483647.
        /// </summary>
        public struct FileSize
        {
            public const int FileSize_1MB = 1048576;
            public const int FileSize_2MB = 2097152;
            public const int FileSize_3MB = 3145728;
        }

        /// <summary>
        /// Each value is one character in the Unicode Private Use Area, U+E000 to U+F8FF, which has
        /// no standard glyph. It shows as the intended icon only when drawn in a font that maps
        /// those code points.
        /// </summary>
        public struct FontAwesomeButtonIcons
        {
            public const string Pencil = "\uF040";
            public const string Check = "\uF00C";
            public const string Plus = "\uF067";
            public const string User = "\uF007";
            public const string GraduationCap = "\uF19D";
            public const string Wrench = "\uF0AD";
            public const string DriversLicenseO = "\uF2C3";
            public const string Bullseye = "\uF140";
            public const string CheckSquareO = "\uF046";
            public const string CheckCircleO = "\uF05D";
            public const string CheckCircle = "\uF058";
            public const string ExternalLink = "\uF08E";
            public const string ExclamationTriangle = "\uF071";
            public const string Briefcase = "\uF0B1";
            public const string LocationArrow = "\uF124";
            public const string Phone = "\uF095";
            public const string File = "\uF0F6";
            public const string Email = "\uF003";
            public const string Upload = "\uF093";
            public const string Calendar = "\uF073";
            public const string SquareO = "\uF096";
            public const string Bank = "\uF19C";
            public const string CloudUpload = "\uF0EE";
            public const string InfoCircle = "\uF05A";
            public const string StarEmpty = "\uF006";
            public const string StarSolid = "\uF005";
            public const string Link = "\uF0C1";
            public const string TimesCircle = "\uF057";
            public const string BellSlash = "\uF1F6";
        }

        /// <summary>
        /// Style names stored as text. The value, not the member name, is what a lookup by key must
        /// match.
        /// </summary>
        public struct GenericListStyles
        {
            public const string SimpleStyle = "SimpleListViewStyle";
            public const string CardStyle = "FrameCardViewStyle";
        }

        /// <summary>
        /// Two of these are paths with / folder separators. DefaultCMSImage is instead a dotted
        /// name in the form .NET gives embedded resources, so it is not a file path like the
        /// others.
        /// </summary>
        public struct Images
        {
            public const string DefaultEmployeeImage = "images/logo_dummy.png";
            public const string DefaultCMSImage = "Employment.Mobile.MIVELIA.Portable.Files.images.no_image_available.png";
            public const string DefaultNewsImage = "images/news_default.jpg";
        }

        /// <summary>
        /// One-letter codes compared as exact text. The letter is not always the initial of the
        /// member name, so use the member rather than the letter.
        /// </summary>
        public struct JobSeekerType
        {
            public const string Private = "C";
            public const string Public = "P";
        }

        /// <summary>
        /// Message name strings. A receiver hears a sender only when both use the same text, so a
        /// typo or a changed value breaks the link without any compile error.
        /// </summary>
        public struct MessagingCenterEvents
        {
            public const string OIDCWebViewOpened = "OAuth.OIDCWebViewOpened";
            public const string OIDCClosingWebView = "OAuth.ClosingWebView";
            public const string OIDCDodgyIOSInitiatingUrl = "OAuth.IOS.DodgyInitiatingUrl";
            public const string OIDCConfigChanged = "OAuth.OIDCConfig.Changed";
            public const string MyGovRedirectUri = "OAuth.MyGovRedirectUri";
            public const string ADFSRedirectUri = "OAuth.ADFSRedirectUri";
            public const string AuthenticationComplete = "OAuth.AuthenticationComplete";

            public const string DashboardLoaded = "DashboardModel.Loaded";
            public const string PictureViewerModalOpened = "PictureViewerModal.Opened";
            public const string PictureViewerModalClosed = "PictureViewerModal.Closed";
            public const string StateSelectorModalOpened = "StateSelectorModal.Opened";
            public const string StateSelectorModalClosed = "StateSelectorModal.Closed";
            public const string StateSelectorSelectedState = "StateSelector.SelectedState";
            public const string ToDoListRefresh = "ToDoList.Refresh";
            public const string CoverLetterListUpdated = "CoverLetter.OnListUpdated";
            public const string JobSeekerDocumentOnAdd = "JobseekerDocument.OnAdd";
            public const string JobSeekerDocumentChangeNavBarColor = "JobSeekerDocumentVM.ChangeNavBarColor";
            public const string JobSeekerDocumentResetNavBarColor = "JobSeekerDocumentVM.ResetNavBarColor";
            public const string ResumeOnListUpdated = "Resume.OnListUpdated";
            public const string JobSeekerDashboardIsBusyRefreshing = "JobSeekerDashboard.IsBusyRefreshing";
            public const string JobSeekerDashboardOnAppearing = "JobSeekerDashboard.OnAppearing";
            public const string JobSeekerDashboardOnDisappearing = "JobSeekerDashboard.OnDisappearing";
            public const string JobSearchEffortRefresh = "JobSearchEffort.Refresh";
            public const string NudgeOnDismissed = "Nudge.OnDismissed";
            public const string PdfPageButtonTapped = "PdfPage.ButtonTapped";
            public const string ComplianceOnSubdued = "Compliance.OnSubdued";
            public const string JobOfInterestOnDismissed = "JobsOfInterest.OnDismissed";
            public const string JobseekerMessageDismissed = "JobseekerMessage.OnDismissed";
            public const string AcceptedTermsAndConditions = "TermsAndConditions_Accepted";

            public const string VideoViewLoaded = "VideoView.Loaded";
            public const string VideoViewPopModal = "VideoView.PopModal";
            public const string VideoViewDismissed = "VideoView.Dismissed";
            public const string ReportPointsAddActivity = "ReportPoints.AddPointsActivity";


            public const string BackButtonPress = "BackButtonPress";
            public const string LandingOpenNewsList = "LandingPage.OpenNewsList";
            public const string LandingOpenFavourites = "LandingPage.OpenFavourites";
            public const string WebViewNavigatingToUrl = "WebView.NavigatingToUrl";
            public const string WebViewOnDismissed = "WebView.Dismissed";
            public const string LandingPageAuthenticationStateChanged = "LandingPage.AuthenticationChanged";
            public const string LandingPageSelectedTabChanged = "LandingPage.SelectedTabChanged";

            public const string PersonalAppointmentAdd = "AppointmentPersonal.OnAppointmentAdd";
            public const string PersonalAppointmentEdit = "AppointmentPersonal.OnAppointmentEdit";

            public const string JobSearchEffortJobsChanged = "JobSearchEffort.JobsChanged";
            public const string OpenExternalJobApplication = "JobSearchEffort.OpenExternalJobApplication";
            public const string OpenPBASCareerProfileDeclaration = "JobSearchEffort.OpenPBASCareerProfileDeclaration";
            public const string OpenUploadEvidence = "JobSearchEffort.OpenUploadEvidence";
            public const string ViewUploadEvidence = "JobSearchEffort.ViewUploadEvidence";
            public const string EditExternalJobApplication = "JobSearchEffort.EditExternalJobApplication";
            public const string CloseExternalJobApplication = "JobSearchEffort.CloseExternalJobApplication";
            public const string CloseUploadEvidence = "JobSearchEffort.CloseUploadEvidence";
            public const string ClosePBASAdHoc = "JobSearchEffort.ClosePBASAdHoc";
            public const string CloseViewUploadEvidence = "JobSearchEffort.CloseViewUploadEvidence";
            public const string ClosePBASCareerProfile = "JobSearchEffort.ClosePBASCareerProfileDisplay";
            public const string ClosePBASJobInterview = "JobSearchEffort.ClosePBASJobInterviewDisplay";
            public const string ClosePBASCommencedJob = "JobSearchEffort.ClosePBASCommencedJob";
            public const string ClosePBASPaidWorkReport = "JobSearchEffort.ClosePBASPaidWork";
            public const string ClosePBASVolunteerWork = "JobSearchEffort.ClosePBASVolunteerWork";
            public const string OpenActivationTask = "JobSearchEffort.OpenActivationTask";
            public const string JobSearchEffortLoaded = "JobSearchEffort.Loaded";

            public const string OpenAddPersonalAppointment = "AppointmentList.OpenAddpersonalAppointment";
            public const string SyncAppointmentCalendar = "AppointmentList.OnSyncAppointments";
            public const string SyncAppointmentCallBack = "AppointmentListVM.SyncAppointmentCallback";
            public const string SelectCalendar = "AppoinmentList.SelectCalendar";
            public const string DeleteAppointment = "AppointmentList.OnDeleteAppointment";
            public const string MapLocationPin = "MapLocationPin";
            public const string NotificationOptionChangedSelection = "Settings.NotificationOptionChangedSelection";
            public const string JobseekerEffortTitleChange = "JobseekerEffortTitleChange";
            public const string PBASPaidWorkRemoveRow = "JobSearchEffort.PBASPaidWorkRemoveRow";
            public const string PBASPaidWorkIsValidEmployerRowChanged = "JobSearchEffort.PBASPaidWorkIsValidEmployerRowChanged";
            public const string ProviderListSortChanged = "ProviderList.OnProviderListSortChanged";
            public const string ProviderListItemFavouriteChanged = "ProviderList.OnProviderListItemFavouriteChanged";
            public const string ProviderDetailsFavouriteChanged = "ProviderDetails.OnFavouriteTouched";
            public const string ProviderDetailsShare = "ProviderDetails.OnShareTouched";
            public const string PdfButtonVisibility = "Pdf.ToggleButtonVisibility";
            public const string AppointmentTitle = "AppointmentDetails.AppointmentTitle";
            public const string BasePageLoadedPropertyChanged = "BasePageLoadedPropertyChanged";
            public const string PresentableExceptionReceived = "PresentableExceptionReceived";
            /// <summary>
            /// Every value from here to the end of the struct ends in a dot and is a prefix. An
            /// identifier goes after the dot, as in GenericListVM.Refresh.Jobs, so messages meant
            /// for one list or picker do not reach the others.
            /// </summary>
            public const string GenericListRefreshPartial = "GenericListVM.Refresh.";
            public const string GenericListOnDisappearingPartial = "GenericListVM.OnDisappearing.";
            public const string GenericListOnAppearingPartial = "GenericListVM.OnAppearing.";
            public const string GenericListOnTouchedPartial = "GenericListVM.OnTouched.";
            public const string GenericListOnSortPartial = "GenericListVM.OnSort.";
            public const string GenericListOnModelUpdatedPartial = "GenericListVM.OnModelUpdated.";
            public const string NavigateToScreenOnOpenPartial = "NavigateToScreen.OnOpen.";
            public const string CareerProfileOnAddPartial = "CareerProfile.OnAdd.";
            public const string CareerProfileOnDeletePartial = "CareerProfile.OnDelete.";
            public const string DismissGenericBannerPartial = "GenericBanner.DismissGenericBanner.";
            public const string GenericBannerTappedPartial = "GenericBanner.GenericBannerTapped.";
            public const string GenericPickerOnClosedPartial = "GenericPicker.OnClosed.";
            /// <summary>
            /// This value's text says OnOpen, not OnAppearing, so senders and receivers have to use
            /// the member to agree.
            /// </summary>
            public const string GenericPickerOnAppearingPartial = "GenericPicker.OnOpen.";
            public const string GenericPickerOnSelectedItemPartial = "GenericPicker.OnSelectedItem.";
            public const string ToDoRecordAttendanceSucceededPartial = "ToDo.RecordAttendance_Succeeded.";
        }

        public struct MessagingCenterSources
        {
            public const string GenericStringSource = "GenericStringSource";
        }

        /// <summary>
        /// Keys for values in a push-notification payload. The member names mix camelCase,
        /// PascalCase and upper case, but only the value text matters when reading a payload, and
        /// it must match the sender's key exactly.
        /// </summary>
        public struct PushNotifications
        {
            public const string DetailMessageToDisplay = "message";
            public const string Action = "screenToAction";
            public const string ActionParameters = "screenActionParameters";
            public const string DEVICE_ID_KEY = "deviceId";
            public const string MESSAGE_TYPE_KEY = "messageType";
            public const string MESSAGE_DATE_KEY = "date";
            public const string TOKEN_KEY = "token";
            public const string ADW_DESCRIPTION_KEY = "adwDescription";
            public const string UnauthenticatedDetailMessage = "unauthenticatedDetailMessage";
            public const string URL_TO_OPEN = "urlToOpen";
            public const string AbsoluteUrl = "AbsoluteUrl";
            public const string MESSAGE_TO_DISPLAY_KEY = "messageToDisplay";
            public const string ButtonText = "buttonText";
            public const string LaunchedFromPushNotification = "LaunchedFromPushNotification";
            public const string ConvertUrlValuesFromJson = "ConvertUrlValuesFromJson";
        }

        /// <summary>
        /// Regex source strings for .NET Regex. Patterns with ^ and $ test a whole string, while
        /// those without anchors find matches anywhere inside it.
        /// </summary>
        public struct RegexPatterns
        {
            /// <summary>
            /// Whole-string tests: one or more ASCII letters, digits or spaces, or digits only. An
            /// empty string fails both because of the +.
            /// </summary>
            public const string AllCharsAlphaNumericOrSpace = @"^[a-zA-Z0-9 ]+$";
            public const string AllCharsNumeric = @"^[0-9]+$";
            /// <summary>
            /// Unanchored and with no quantifier, so each match is one character outside ASCII
            /// letters, digits and space. In the text a b-c! there are two matches, the hyphen and
            /// the exclamation mark.
            /// </summary>
            public const string MatchAllNonAlphaNumericChars = @"[^a-zA-Z0-9 ]";
            /// <summary>
            /// Accepts exactly two digits or exactly the four digits 6723, so 02 passes while 2 or
            /// 123 fails.
            /// </summary>
            public const string AreaCode = @"^(\d{2}|6723)$";
            /// <summary>
            /// Ten digits, or 6723 followed by four or five digits, giving 10, 8 or 9 digits in
            /// all. No spaces are allowed.
            /// </summary>
            public const string FullHomePhone = @"^(\d{10}|6723\d{4,5})$";
            /// <summary>
            /// Either 04 plus eight digits, ten in all, or 6723 followed by a 5 or 8 and then four
            /// digits, nine in all.
            /// </summary>
            public const string MobileNumber = @"^(04\d{8}|6723(5|8)\d{4})$";
            /// <summary>
            /// Four accepted shapes, each digit group optionally preceded by one space or hyphen.
            /// They are: 0 then 2, 3, 7 or 8 and two groups of four digits; 04 plus two digits and
            /// two groups of three; 1300, 1800 or 190 plus a digit, then two groups of three; and
            /// 13 or 180 followed by two groups of two.
            /// </summary>
            public const string PhoneNumberGeneral = @"^((0[2378]([ -]?\d{4}){2})|(04\d{2}([ -]?\d{3}){2})|((1300|1800|190\d)([ -]?\d{3}){2})|((13|180)([ -]?\d{2}){2}))$";
            /// <summary>
            /// Runs of characters other than ASCII letters, digits and underscore. The + makes a
            /// whole run one match, so in a - b the space, hyphen and space form a single match.
            /// </summary>
            public const string MatchAllNonAlphaNumericCharsAndUnderscore = @"[^a-zA-Z0-9_]+";
            /// <summary>
            /// Runs of non-digits. Removing every match from a bracketed, hyphenated phone number
            /// leaves only its digits.
            /// </summary>
            public const string MatchAllNonNumericChars = @"[^0-9]+";
            /// <summary>
            /// Matches a bracketed group of one to three digits, an optional single whitespace and
            /// two to four digits. Then come another optional whitespace and two adjacent runs of
            /// two to four digits, so the last part needs at least four digits. The lookbehinds
            /// skip a number right after tel: or another digit. The lookaheads reject a match
            /// followed by a digit or by &lt;/a&gt;, which keeps numbers already inside a link out.
            /// </summary>
            public const string MatchPhoneNumbersWithAreaCode = @"(?<!tel:)(?<!\d)\((\d){1,3}\)\s{0,1}(\d){2,4}\s{0,1}(\d){2,4}(\d){2,4}(?!\d)(?!<\/a>)";
            /// <summary>
            /// Eight or more consecutive digits, not preceded by tel: or a digit and not followed
            /// by a digit or &lt;/a&gt;. The digit checks at both ends stop a match from starting
            /// or ending inside a longer run, so a ten-digit run yields one ten-digit match.
            /// </summary>
            public const string MatchPhoneNumbersWithoutSpaces = @"(?<!tel:)(?<!\d)(\d){8,}(?!\d)(?!<\/a>)";
            /// <summary>
            /// Three runs of two to four digits with at most one whitespace between them. Besides
            /// tel: and a digit, it also refuses a start right after &gt;, so a number that opens
            /// an element's text is not matched.
            /// </summary>
            public const string MatchPhoneNumbersWithSpaces = @"(?<!tel:)(?<!\d)(?<!>)(\d){2,4}\s{0,1}(\d){2,4}\s{0,1}(\d){2,4}(?!\d)(?!<\/a>)";
            /// <summary>
            /// Matches an opening or closing p tag without attributes, &lt;p&gt; or &lt;/p&gt;,
            /// since \/{0,1} allows zero or one slash.
            /// </summary>
            public const string MatchParagraphHtmlNode = @"(<\/{0,1}p>)";
            /// <summary>
            /// Lazy quantifiers stop at the first closing tag, so a match runs from &lt;a to the
            /// nearest &lt;/a&gt;, and [\s\S] lets the inner text span lines. The opening
            /// &lt;a.*?&gt; must sit on one line, because . does not cross line breaks. In
            /// BoldSpan, &lt;b?&gt; accepts &lt;b&gt; and also &lt;&gt; as the opening tag.
            /// </summary>
            public const string HrefSpan= @"(<a.*?>[\s\S]*?</a>)";
            public const string BoldSpan = @"(<b?>[\s\S]*?</b>)";
            /// <summary>
            /// Group 1 captures the content between an opening ul or ol tag and the first closing
            /// ul or ol. Without RegexOptions.Singleline, . does not cross line breaks, so a list
            /// split over lines is not matched. HtmlListItemCapture works the same way for li.
            /// </summary>
            public const string HtmlListCapture = @"<[uo]l.*?>(.*?)</[uo]l>";
            public const string HtmlListItemCapture = @"<li.*?>(.*?)</li>";
            /// <summary>
            /// The lookbehind requires href= followed by a double or single quote, and the lazy .*?
            /// stops at the next quote of either kind. The match is therefore just the address
            /// between the quotes, without the quotes themselves.
            /// </summary>
            public const string HrefExtractUri = "(?<=href=(\"|')).*?(?=\"|')";
            /// <summary>
            /// Matches whole opening and closing a tags, and BoldExtractText does the same for b,
            /// so removing every match leaves the inner text on its own.
            /// </summary>
            public const string HrefExtractText = "<(?:a|/a).*?>";
            public const string BoldExtractText = "<(?:b|/b).*?>";
            /// <summary>
            /// Matches &lt;br&gt;, &lt;br/&gt; and &lt;/br&gt;, each slash being optional. No space
            /// is allowed inside the tag.
            /// </summary>
            public const string BRInHtml = @"<\/?br\/?>";
            /// <summary>
            /// Whole-string test: a word character first, then word characters, hyphens or dots,
            /// then @ and a domain part. An optional further dotted label may follow, and the last
            /// label must be two or three lower-case letters.
            /// </summary>
            public const string EmailAddress = @"^\w+[\w-\.]*\@\w+((-\w+)|(\w*))(\.\w+)?\.[a-z]{2,3}$";
            /// <summary>
            /// The local part allows letters, digits, underscore, plus, hyphen, dot or apostrophe.
            /// The domain is either dotted labels or a bracketed numeric prefix, ending in two to
            /// four letters or one to three digits with an optional closing ].
            /// </summary>
            public const string ExhaustiveEmailAddress = @"^([a-zA-Z0-9_\+\-\.\']+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([a-zA-Z0-9\-]+\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$";
            /// <summary>
            /// Exactly four digits, so a leading zero is kept and a three-digit value fails.
            /// </summary>
            public const string Postcode = @"^[0-9]{4}$";
        }

        /// <summary>
        /// Header name strings. Renaming a member changes nothing at runtime, while changing a
        /// value changes the header name itself.
        /// </summary>
        public struct RequestHeaders
        {
            public const string Application = "Application";
            public const string OS = "OS";
            public const string Device = "Device";
            public const string DateTimeOffset = "DateTimeOffset";
        }

        public struct Spaces
        {
            public const string OneSpace = " ";
            public const string TwoSpaces = "  ";
            public const string ThreeSpaces = "   ";
            public const string FourSpaces = "    ";
            /// <summary>
            /// Nine spaces of literal padding.
            /// </summary>
            public const string AndroidDashBoardSpacing = "         ";
        }

        /// <summary>
        /// TimeSpan custom formats need literal characters escaped, hence the backslash before the
        /// colon; the C# string holds one backslash. Here hh is the hours component, not a 12-hour
        /// clock.
        /// </summary>
        public struct TimeSpans
        {
            public const string HHMM = "hh\\:mm";
        }

        /// <summary>
        /// DateTime formats: h and hh are 12-hour hours without and with a leading zero, and tt
        /// adds AM or PM. HHMM's value has no tt, so it cannot tell morning from afternoon.
        /// </summary>
        public struct Times
        {
            public const string HMMTT = "h:mm tt";
            public const string HHMMTT = "hh:mm tt";
            public const string HHMM = "hh:mm";
            public const string HHMMSSTT = "hh:mm:ss tt";
            /// <summary>
            /// The colons are escaped again. Under a TimeSpan format, d is whole days, giving days,
            /// hours and minutes separated by colons.
            /// </summary>
            public const string DateTimeOffset = "d\\:hh\\:mm";
        }
    }
}
