/*
 * Drives to-do items in the app's UI: opening details, confirming attendance, painting card
 * stripes, building card display data and handling the watch-a-video to-do. Services are resolved
 * from the IoC container on each property access. The controller hands to-dos to the next screen
 * by storing them in the cache first and only then starting navigation through INavigateToScreen.
 * Successful attendance confirmations update the to-do's Details in place and broadcast a
 * MessagingCenter message keyed by the to-do's Id. The only state held across calls is the decoded
 * stripe bitmap, along with the MessagingCenter subscriptions made for video to-dos.
 */
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.MIVELIA.Portable.Models.Forms;
using Employment.Mobile.MIVELIA.Portable.Models.ToDos;
using Employment.Mobile.MIVELIA.Portable.Models;
using Employment.Mobile.MIVELIA.Portable.Models.Todos;
using Employment.Mobile.MIVELIA.Portable.Services.Interface;
using Employment.Mobile.MIVELIA.XForms.VMs.Common;
using Employment.Mobile.MIVELIA.XForms.VMs.ToDo;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Models;
using Employment.Mobile.Base.Portable.Models.Cache;
using Employment.Mobile.Base.Portable.Services.Interface;
using Employment.Mobile.MIVELIA.Portable.Models.DashboardItems;
using Employment.Mobile.SystemPortable;
using Employment.Mobile.SystemPortable.Helpers;
using Newtonsoft.Json;
using Xamarin.Forms;
using PortableUtilities = Employment.Mobile.Base.Portable.Helpers.Utilities;

namespace Employment.Mobile.MIVELIA.XForms.Helpers
{
    public class ToDoController
    {
        #region Service Object 

        /// <summary>
        /// Each of these properties resolves the service again on every access instead of keeping
        /// an instance, so every call uses whatever the container returns at that moment.
        /// </summary>
        private IToDoService _toDoListService => IoC.ServiceFactory.Resolve<IToDoService>();
        private IAdwService _adwService => IoC.ServiceFactory.Resolve<IAdwService>();
        private ITrackService _trackService => IoC.ServiceFactory.Resolve<ITrackService>();
        private IMessageService _messageService => IoC.ServiceFactory.Resolve<IMessageService>();

        private INavigateToScreen _navigateToScreen =>
        IoC.ServiceFactory.Resolve<INavigateToScreen>();

        private ICacheProvider _cacheProvider => IoC.ServiceFactory.Resolve<ICacheProvider>();
        private IDismissalService _dimissalService => IoC.ServiceFactory.Resolve<IDismissalService>();
        private IJobSeekerService _jobseekerService => IoC.ServiceFactory.Resolve<IJobSeekerService>();

        #endregion

        /// <summary>
        /// Set by the first PaintStripe call that reaches the striped branch, then reused for every
        /// later striped paint done by this controller instance.
        /// </summary>
        private SKBitmap bitmap;

        #region ToDo Main Details

        public async Task OpenToDoDetails(ToDoCellVM toDoCellVM)
        {
            Serilog.Log.Verbose($"ToDoListController.OpenToDoDetails: Opening todo item:{toDoCellVM.Model.Title}");

            if (toDoCellVM.Model.AppAction.ActionType == ActionType.WatchAVideo)
            {
                //special handling for watch a video do, to be displayed her instead of in the ToDoDetails
                await SetupWatchAVideoToDo(toDoCellVM.Model);
                return;
            }

            Serilog.Log.Verbose($"ToDoListController.OpenToDoDetails: Opening todo item:{toDoCellVM?.Title}");
            _trackService.TrackEvent("Open todo details", new Dictionary<string, string> { { "screen", "ToDoCell" } });

            // The to-do is stored under this key before StartView runs, so it is already in the
            // cache when navigation begins; the entry expires after ten minutes.
            _cacheProvider.Set("NavigateToToDoDetails.ToDoEvent", toDoCellVM.Model, absoluteExpiry: _cacheProvider.TenMinutes, cacheClassification: CacheClassification.SessionAndPersistent);

            //open the todo details via navigation service
            _navigateToScreen.StartView(new LinkItem(Constants.TrackingOnly + "OpenToDoDetails From Cell", "ToDoDetails"));
            // Nothing else is awaited on this path, so the task completes as soon as navigation
            // has been started.
            await Task.CompletedTask;
        }

        #endregion

        #region API Functionality - 

        /// <summary>
        /// Confirms session attendance at a todo as a client. Used from the ToDoDetails page.
        /// </summary>
        /// <param name="Sessions">List of Sessions</param>
        /// <param name="session">current session selected</param>
        /// <returns></returns>
        public async Task<bool> ConfirmSessionAttendance(ToDo toDo, List<AppointmentSession> Sessions, AppointmentSession session)
        {
            // If either the session list or the selected session is null, no service call is made
            // and the method returns false.
            if (Sessions != null && session != null)
            {
                var return_session = await _toDoListService.ConfirmSessionAttendance(session);
                if (return_session != null)
                {
                    // A PartialSuccess result is handled the same as Success, so the attendance is recorded
                    // and the success message is sent.
                    if (return_session.Result.Equals(WebServiceResult.Operation.Success) || return_session.Result.Equals(WebServiceResult.Operation.PartialSuccess))
                    {
                        _trackService.TrackEvent("attendance_confirmed", new Dictionary<string, string> { { "screen", "ToDoCell" }, { "attendance_type", "session" } });

                        // c counts the sessions that are still unconfirmed after this one is
                        // applied; n is the selected session's name, with null mapped to empty so
                        // the Equals check below cannot be called on null.
                        int c = 0;
                        string n = session.Name ?? string.Empty;

                        // Each entry with a non-blank Name equal to the selected name is marked
                        // confirmed, and so is the selected session object; blank-named entries
                        // never match. Example: A confirmed, B and C open, B selected, so B is
                        // confirmed and c ends at 1.
                        foreach (var s in Sessions)
                        {
                            if (!string.IsNullOrWhiteSpace(s.Name) && s.Name.Equals(n))
                            {
                                s.Confirmed = session.Confirmed = true;
                            }

                            if (!s.Confirmed)
                            {
                                c = c + 1;
                            }
                        }

                        // Only when no session is left open does the method await the alert, mark
                        // the to-do attended, broadcast success and return true; this is the only
                        // path in the method that returns true.
                        if (c == 0)
                        {
                            await _messageService.DisplayAlertMessageDialogForResult("Attendance Confirmed", string.Empty, "OK", null);
                            SetAttendanceConfirmed(toDo);
                            MessagingCenter.Send<string, ToDo>("GenericStringSource", $"ToDo.RecordAttendance_Succeeded.{toDo.Id}", toDo);
                            return true;
                        }
                        else
                        {
                            // Non-blocking alert that reports what is left: c of 1 reads "one
                            // session to go" and c of 2 reads "two sessions to go". The method
                            // then falls through and returns false.
                            _messageService.DisplayAlertMessageDialog("Session Confirmed", $"{(c == 1 ? "one" : "two")} session{(c > 1 ? "s" : string.Empty)} to go");
                        }

                    }
                    else
                    {
                        // Any result other than Success or PartialSuccess shows the service
                        // message under an empty title and logs an error; false is returned.
                        _messageService.DisplayAlertMessageDialog(
                           $"", return_session.Message);

                        Serilog.Log.Error($"RecordAttendanceDetailsActivity.ConfirmSessionAttendanceAsync: Session submission failed {return_session.Message}");

                    }
                }
                else
                {
                    // A null response from the service gets its own message asking the user to
                    // retry or contact their provider.
                    _messageService.DisplayAlertMessageDialog(
                        $"", $"No response recieved, please try again soon or contact your provider directly to confirm this session.");
                    Serilog.Log.Error($"RecordAttendanceDetailsActivity.ConfirmSessionAttendanceAsync: Session submission failed, webServiceResult was returned null");

                }
            }

            return false;
        }
        /// <summary>
        /// Confirms todo attendance as a client. Used from ToDoDetails page (sessions), 
        /// and the ToDoCell as a quick custom action.
        /// </summary>
        /// <param name="toDo">todo being confirmed</param>
        /// <returns></returns>
        public async Task<bool> ConfirmAttendance(ToDo toDo)
        {
            // Captured by the lambda below, so it only holds a value after the progress-dialog
            // task has run and assigned it.
            WebServiceResult webServiceResult = null;

            // The service call runs inside the progress dialog, and the result is read only after
            // this await completes.
            await _messageService.ExecuteTaskWithProgressDialogAsync("Loading display", "Loading data...", new Func<Task>(async () =>
                {
                    webServiceResult = await _toDoListService.ConfirmAttendance(toDo);
                }));

            if (webServiceResult != null)
            {
                // PartialSuccess counts as confirmed, as it does for sessions. The alert is
                // awaited first, so the to-do changes and the broadcast happen only after the user
                // dismisses it.
                if (webServiceResult.Result.Equals(WebServiceResult.Operation.Success) || webServiceResult.Result.Equals(WebServiceResult.Operation.PartialSuccess))
                {
                    _trackService.TrackEvent("attendance_confirmed", new Dictionary<string, string> { { "screen", "ToDoCell" }, { "attendance_type", "normal" } });
                    await _messageService.DisplayAlertMessageDialogForResult("Attendance Confirmed", "Result Recorded", "OK", null);
                    SetAttendanceConfirmed(toDo);
                    MessagingCenter.Send<string, ToDo>("GenericStringSource", $"ToDo.RecordAttendance_Succeeded.{toDo.Id}", toDo);
                    return true;
                }
                else
                {
                    _messageService.DisplayAlertMessageDialog("Attendance Confirmation failed", webServiceResult.Message);
                }
            }
            else
            {
                _messageService.DisplayAlertMessageDialog(
                      $"", $"No response recieved, please try again soon or contact your provider directly to confirm this attendance.");

                Serilog.Log.Verbose($"RecordAttendanceDetailsActivity.ConfirmAttendance: Session submission failed, webServiceResult was returned null");

            }
            return false;
        }


        /// <summary>
        /// Get the confirmation page content from the api 
        /// </summary>
        /// <param name="toDo">To get content for Page</param>
        /// <returns>The string for the content (html)</returns>
        public async Task<AppointmentConfirmationDetails> GetAppointmentConfirmationDetails(ToDo toDo)
        {
            // Passes straight through to the service, with no progress dialog and no handling for
            // a null result.
            return await _toDoListService.GetAppointmentConfirmationDetails(toDo);
        }

        /// <summary>
        /// Gets the categorized to-dos from Talent.
        /// </summary>
        /// <returns>The categorized to-dos object that was returned from the API call.</returns>
        public async Task<CategorizedToDos> GetCategorizedToDos()
        {
            // Stays null unless the lambda assigns it inside the progress dialog.
            CategorizedToDos result = null;

            await _messageService.ExecuteTaskWithProgressDialogAsync("Loading display", "Loading data...", async () =>
            {
                CategorizedToDos returned = await _toDoListService.GetCategorizedToDos();
                // A null result from the service becomes an empty CategorizedToDos, so callers get
                // an object rather than null whenever the lambda ran.
                result = returned ?? new CategorizedToDos();
            });

            return result;
        }

        #endregion
        #region Instance Variables


        /// <summary>
        /// Paints the stripe on the card view of the card layout
        /// </summary>
        /// <param name="toDo">the todo assoc. with the items</param>
        /// <param name="canvas"></param>
        /// <param name="rect"></param>
        /// <param name="vertical"></param>
        public void PaintStripe(
            ToDo toDo,
            SKCanvas canvas,
            SKRectI rect,
            bool vertical = true)
        {
            // Nothing is drawn when either the canvas or the to-do is null.
            if (canvas != null && toDo != null)
            {
                // Unconfirmed "AppointmentsPersonal" to-dos get a tiled striped image; every other
                // to-do gets a solid colour from GetColor.
                if (toDo.ToDoType == "AppointmentsPersonal" && !toDo.IsConfirmed)
                {
                    // The image resource is chosen only while the field is empty, from the to-do
                    // and vertical flag of that call; later calls reuse the decoded bitmap.
                    if (bitmap == null)
                    {
                        //get image based on due date, or overdue
                        var resourceID = GetStripedImageResource(toDo, vertical);
                        // The image is an embedded resource in the assembly that contains
                        // ActivityService; the stream is disposed right after decoding.
                        using (var stream = typeof(ActivityService).GetTypeInfo().Assembly.GetManifestResourceStream(resourceID))
                        {
                            bitmap = SKBitmap.Decode(stream);
                        }
                    }

                    // If decoding produced no bitmap, the striped branch draws nothing.
                    if (bitmap != null)
                    {
                        using (var paint = new SKPaint())
                        {
                            // Repeat tiling on both axes lets the pattern cover a rect of any
                            // size.
                            paint.Shader = SKShader.CreateBitmap(
                                bitmap, SKShaderTileMode.Repeat, SKShaderTileMode.Repeat);
                            canvas.DrawRect(rect, paint);
                        }
                    }
                }
                else
                {
                    // Xamarin.Forms Color channels are doubles from 0 to 1, so each is scaled by
                    // 255 and cast to a byte for SKColor; 1.0 becomes 255 and 0.5 becomes 127.
                    // Clear fills the whole canvas, not just rect.
                    var color = Color.FromHex(GetColor(toDo));
                    canvas.Clear(new SKColor(
                        (byte)(color.R * 255),
                        (byte)(color.G * 255),
                        (byte)(color.B * 255),
                        (byte)(color.A * 255)));
                }
            }
        }

        /// <summary>
        /// Returns a label made of a font glyph, three spaces and ActionText. Null and Talent
        /// to-dos, and any action type not listed below, get an empty string.
        /// </summary>
        public string GetActionButtonTitle(ToDo toDo)
        {
            var action = string.Empty;

            if (toDo != null && (toDo.Category != Category.Talent))
            {
                switch (toDo.AppAction.ActionType)
                {
                    case ActionType.ExternalNavigation:
                        action = $"\uf0c1   {toDo.AppAction.ActionText}";
                        break;
                    case ActionType.InAppNavigation:
                    case ActionType.CompleteAPTTask:
                        {
                            // For record-attendance to-dos the button label disappears once the
                            // to-do is confirmed, which hides the action after
                            // SetAttendanceConfirmed has run.
                            if (IsRecordAttendance(toDo))
                            {
                                action = toDo.IsConfirmed ? string.Empty : $"\uf046   {toDo.AppAction.ActionText}";
                            }
                            else
                            {
                                action = $"\uf08e   {toDo.AppAction.ActionText}";
                            }
                            break;
                        }
                }
            }

            return action;
        }

        #endregion

        #region ToDoItemController Implementation

        /// <summary>
        /// Does the required action based on the todo's action. Used by the todo item card view buttons
        /// </summary>
        /// <param name="toDo">the todo</param>
        public void DoAction(ToDo toDo)
        {
            if (toDo.Category != Category.Talent)
            {
                switch (toDo.AppAction.ActionType)
                {
                    case ActionType.InAppNavigation:
                    case ActionType.CompleteAPTTask:
                        {
                            // Cached for only thirty seconds before StartView, which opens the
                            // screen named by ActionLink.
                            _cacheProvider.Set("NavigateToScreen_ToDoInAppAction.ToDo", toDo, absoluteExpiry: _cacheProvider.ThirtySeconds, cacheClassification: CacheClassification.SessionAndPersistent);

                            //open the todo details via navigation service
                            _navigateToScreen.StartView(new LinkItem(Constants.TrackingOnly + "In App Navigation Todo", toDo.AppAction.ActionLink));
                        }
                        break;
                    case ActionType.ExternalNavigation:
                        {
                            // Known URL replacements are applied before the link opens on the
                            // device; ActionText is passed along with it.
                            var url = HtmlHelper.PerformKnownUrlReplacements(toDo.AppAction.ActionLink);
                            PortableUtilities.OpenUrlOnDevice(url, "ToDoController", toDo.AppAction.ActionText);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Gets the usable data to display in the todo item card view 
        /// </summary>
        /// <param name="toDo">todo to setup for</param>
        /// <returns>usable data to display in the todo item card view </returns>
        public async Task<BasicToDoOptions> GetBasicToDoOptions(ToDo toDo)
        {
            if (toDo != null)
            {
                // Contact-provider to-dos, meaning CompleteAPTTask ones, get the alternate title
                // colour; a null AppAction counts as not contact-provider.
                var isContactProvider = toDo.AppAction?.ActionType == ActionType.CompleteAPTTask;

                BasicToDoOptions result = new BasicToDoOptions
                {
                    Time = TimeFormatted(toDo),
                    Title = toDo.Title ?? string.Empty,
                    Icon = GetIcon(toDo),
                    TitleTextColor = isContactProvider ? "#FF0000" : "#3796F3",
                };

                // Awaited because finding the description may call the ADW service.
                var attendanceStatus = await GetAttendanceStatusForEvent(toDo);

                if (attendanceStatus.HasResult)
                {
                    result.AttendanceColor = attendanceStatus.ColorHex;
                    result.AttendanceImage = attendanceStatus.FontAwesomeCode;
                    result.AttendanceText = attendanceStatus.ResultText;
                }
                else
                {
                    // With no recognised attendance result, the colour is "#FFFFFF" and the image
                    // and text are empty strings, so none of these fields is left null.
                    result.AttendanceColor = "#FFFFFF";
                    result.AttendanceImage = result.AttendanceText = string.Empty;
                }

                return result;
            }
            else
            {
                // A null to-do gets default options, with no attendance lookup.
                return new BasicToDoOptions();
            }
        }


        /// <summary>
        /// Gets a list of jobReferrals in the list
        /// </summary>
        /// <param name="toDo">Todo object to get details.</param>
        /// <returns>List of jobReferrals</returns>
        public List<JobReferral> GetJobReferrals(ToDo toDo)
        {
            // Returns null when Details lacks the "JOBREFERRALS" key or it holds no data;
            // otherwise the stored JSON is deserialized into a new list.
            if (!PortableUtilities.HasDictionaryKeyWithData(toDo.Details, "JOBREFERRALS"))
            {
                return null;
            }

            return JsonConvert.DeserializeObject<List<JobReferral>>(toDo.Details["JOBREFERRALS"]);
        }

        /// <summary>
        /// Writes one option entry per referral index before saving. Example: REFERRALTYPE "R" with
        /// statuses true and false gives REFERRALTYPEOPTION0 = "R|Description|X" and
        /// REFERRALTYPEOPTION1 = "R|Description|0". The full list is then re-serialized into
        /// "JOBREFERRALS".
        /// </summary>
        public async Task<WebServiceResult> SaveJobReferrals(ToDo toDo, List<JobReferral> jobReferrals)
        {
            for (int i = 0; i < jobReferrals.Count; i++)
            {
                toDo.Details["REFERRALTYPEOPTION" + i.ToString()] = toDo.Details["REFERRALTYPE"] + "|Description|" + (jobReferrals[i].Status ? "X" : "0");
            }

            toDo.Details["JOBREFERRALS"] = JsonConvert.SerializeObject(jobReferrals);

            WebServiceResult result = await _toDoListService.SaveJobReferrals(toDo);

            // The success alert appears only for Success, not PartialSuccess; the result is
            // returned in every case, even when it is null.
            if (result?.Result == WebServiceResult.Operation.Success)
            {
                await _messageService.DisplayAlertMessageDialogForResult("Success", "Your referral task status has been successfully updated.", string.Empty, "OK");
            }
            return result;
        }

        /// <summary>
        /// Indicates if the to-do type is record attendance.
        /// </summary>
        /// <param name="toDo">The To-Do item to check.</param>
        /// <returns>True if the to-do type is Record Attendance; otherwise, false.</returns>
        public bool IsRecordAttendance(ToDo toDo)
        {
            // The comparison is invariant-culture and case-insensitive, so "RecordAttendance" also
            // matches; ActionLink must be non-null.
            return toDo.AppAction.ActionLink.Equals("recordattendance", StringComparison.InvariantCultureIgnoreCase);
        }


        /// <summary>
        /// Marks a toDo and its related toDos as Confirmed 
        /// </summary>
        /// <param name="toDo">todo to mark as confirmed</param>
        /// <returns>The updated todo</returns>
        private ToDo SetAttendanceConfirmed(ToDo toDo)
        {
            // Writes the same "RESULTCODE" value that GetAttendanceStatusForEvent reads back, so
            // the card then shows the "ATT" status with "Attended" as its text.
            toDo.IsConfirmed = true;

            toDo.Details["RESULT"] = "Attended";
            toDo.Details["RESULTCODE"] = "ATT";

            return toDo;
        }

        /// <summary>
        /// Short-circuits to HasResult false, with no service call, for a null to-do or a missing
        /// or empty "RESULTCODE".
        /// </summary>
        private async Task<AttendanceStatus> GetAttendanceStatusForEvent(ToDo toDo)
        {
            if (toDo == null)
            {
                return new AttendanceStatus { HasResult = false };
            }

            var evtResultCode = PortableUtilities.HasDictionaryKeyWithData(toDo.Details, "RESULTCODE") ? toDo.Details["RESULTCODE"] : null;

            if (string.IsNullOrEmpty(evtResultCode))
            {
                return new AttendanceStatus { HasResult = false };
            }

            return await GetAttendanceStatus(toDo, evtResultCode);
        }

        private async Task<AttendanceStatus> GetAttendanceStatus(ToDo toDo, string resultCode)
        {
            var toDoAttendanceStatus = new AttendanceStatus { HasResult = true };
            // The code is read from Details again through GetValueFromDictionary, with the
            // incoming resultCode as the third argument.
            var code = PortableUtilities.GetValueFromDictionary(toDo.Details, "RESULTCODE", resultCode);

            // Recognised codes fall into three icon and colour groups; any other code clears
            // HasResult.
            switch (code)
            {
                // Attended
                case "ATT":
                case "ATTF":
                    toDoAttendanceStatus.FontAwesomeIcon = "fa-check-circle";
                    toDoAttendanceStatus.FontAwesomeCode = "\uf058";
                    toDoAttendanceStatus.ColorHex = "#128607";
                    break;
                case "NLR":
                    toDoAttendanceStatus.FontAwesomeIcon = "fa-bell-slash";
                    toDoAttendanceStatus.FontAwesomeCode = "\uf1f6";
                    toDoAttendanceStatus.ColorHex = "#C8C8C8";
                    break;
                case "DNEP":
                case "MISC":
                case "NRE":
                case "AUTO":
                case "DNA":
                case "DNAF":
                case "DNAD":
                case "DNAV":
                case "DNAI":
                    toDoAttendanceStatus.FontAwesomeIcon = "fa-times-circle";
                    toDoAttendanceStatus.FontAwesomeCode = "\uf057";
                    toDoAttendanceStatus.ColorHex = "#FF0000";
                    break;
                default:
                    toDoAttendanceStatus.HasResult = false;
                    break;
            }

            var evtResultText = string.Empty;

            // The description is looked up only for recognised codes, using the "ARAG" related
            // code for this sub-code; the first match's Description is used.
            if (toDoAttendanceStatus.HasResult)
            {
                var evtAttendanceResults = await _adwService.GetRelatedCodeBySubCode("ARAG", code);
                evtResultText = evtAttendanceResults?.FirstOrDefault()?.Description;
            }

            // Text precedence: a "RESULT" detail that differs from the code, then the looked-up
            // description, then the raw resultCode. Example: after SetAttendanceConfirmed, RESULT
            // "Attended" differs from "ATT", so the text is "Attended". Text is set even when
            // HasResult is false.
            toDoAttendanceStatus.ResultText = PortableUtilities.HasDictionaryKeyWithData(toDo.Details, "RESULT") && !toDo.Details["RESULT"].Equals(code) ? toDo.Details["RESULT"] : string.IsNullOrWhiteSpace(evtResultText) ? resultCode : evtResultText;

            return toDoAttendanceStatus;
        }

        #endregion
        #region Misc Private Functions

        /// <summary>
        /// Gets the resource for the striped image
        /// </summary>
        /// <param name="toDo">todo to get from</param>
        /// <param name="vertical">indicates of the striped is vertical or horizontal</param>
        /// <returns>string resource id for the image</returns>
        private string GetStripedImageResource(ToDo toDo, bool vertical = true)
        {

            var orientation = vertical ? "vertical" : "horizontal";
            var difference = DateTimeHelper.GetDaysDifference(toDo.ToDoDate, DateTimeHelper.CurrentDate);
            string color;
            if (difference == 0)
            {
                color = "red";
            }
            else if (difference == 1 || difference == 2)
            {
                color = "orange";
            }
            else if (difference > 2)
            {
                color = "green";
            }
            else
            {
                color = "grey";
            }
            return $"Employment.Mobile.MIVELIA.Portable.Files.images.toDo_striped_{orientation}_{color}.png";
        }

        /// <summary>
        /// Gets the due reminder color for a todo... 
        /// </summary>
        /// <param name="toDo">todo to build color for</param>
        /// <returns>due by tomorrow, red, today, orange, completed, grey, etc.</returns>
        private string GetColor(ToDo toDo)
        {

            // Uses the same thresholds as GetStripedImageResource but returns hex strings, which
            // PaintStripe uses for its solid fill.
            var difference = DateTimeHelper.GetDaysDifference(toDo.ToDoDate, DateTimeHelper.CurrentDate);
            string color;
            if (difference == 0)
            {
                color = "#FF0000";
            }
            else if (difference == 1 || difference == 2)
            {
                color = "#FFBF00";
            }
            else if (difference > 2)
            {
                color = "#128607";
            }
            else
            {
                color = "#7E7E7E";
            }
            return color;
        }

        /// <summary>
        /// Builds the title for the todo
        /// </summary>
        /// <param name="toDo">todo to build title from</param>
        /// <returns>string.empty or the valid title for the todo</returns>
        private string GetTitle(ToDo toDo)
        {
            // Returns an empty string for a null to-do or an empty title. The warning glyph is
            // added only for CompleteAPTTask titles that contain "Contact Provider", matched
            // case-sensitively.
            string title = string.Empty;

            if (!string.IsNullOrEmpty(toDo?.Title))
            {
                title = toDo.Title;

                if (toDo.AppAction.ActionType == ActionType.CompleteAPTTask && title.Contains("Contact Provider"))
                {
                    title = $"\uf071 {title}";
                }
            }

            return title;
        }

        /// <summary>
        /// Gets the icon for the starred cell
        /// </summary>
        /// <param name="toDo">todo to pull icon from</param>
        /// <returns>string.empty or valid cell icon resource id</returns>
        private string GetIcon(ToDo toDo)
        {
            // The payment-suspended image is returned only when the action is CompleteAPTTask and
            // the title contains "Contact Provider"; "!= true" treats a null result from the
            // conditional access as a non-match.
            if (toDo.AppAction.ActionType != ActionType.CompleteAPTTask || toDo?.Title.Contains("Contact Provider") != true)
            {
                return string.Empty;
            }

            return "Employment.Mobile.MIVELIA.Portable.Files.images.cs_paymentsuspended.png";

        }

        /// <summary>
        /// Generates a formatted time string for a todo 
        /// </summary>
        /// <param name="toDo">todo to format date for</param>
        /// <returns>todo data formatted for time for todo cell</returns>
        private string TimeFormatted(ToDo toDo)
        {
            if (toDo == null)
            {
                return string.Empty;
            }

            // Only the date parts are compared. Same-day to-dos show "Today" plus the time; others
            // use the full date pattern, with "12:00 AM" passed as the third argument.
            var isToday = toDo.ToDoDate.Date == DateTimeHelper.CurrentDateTime.Date;

            return isToday ? $"Today {DateTimeHelper.PrettyPrintTime(toDo.ToDoDate)}" : DateTimeHelper.PrettyPrintDateTime(
                toDo.ToDoDate, "dd MMM yyyy hh:mm tt", "12:00 AM");
        }

        #endregion

        #region  Action handling - Dismissals

        /// <summary>
        /// Runs at most once per ResourceId per day because of the cache flag. It opens the video
        /// content in a web page, tracks watch and dismiss events from that page, records a
        /// one-month dismissal and asks the dashboard to refresh.
        /// </summary>
        private async Task SetupWatchAVideoToDo(ToDo toDo)
        {
            if (toDo != null)
            {
                // Details must hold "ResourceId", "Content", "VideoSourceUrl", "DismissalType" and
                // "DismissalSubType"; they are read with the indexer, with no key checks.
                var resourceId = toDo.Details["ResourceId"];
                if (!_cacheProvider.Get<bool>($"WatchedAVideo.Partial.{resourceId}"))
                {
                    // The flag is set before any await, so a second call made while the awaits
                    // below are pending sees it and does nothing.
                    _cacheProvider.Set($"WatchedAVideo.Partial.{resourceId}", true, absoluteExpiry: _cacheProvider.OneDay);

                    _trackService.TrackEvent($"Opening {resourceId} video info", new Dictionary<string, string> { { "screen", "ToDoCell" } });
                    // Content is awaited first, so CMS images are downloaded before StartView is
                    // called with the serialized HtmlContent.
                    _navigateToScreen.StartView(
                        new LinkItem
                        {
                            Title = resourceId + " Video",
                            Name = "XamarinWebPage",
                            Data = JsonConvert.SerializeObject(new HtmlContent
                            {
                                Title = toDo.Title,
                                Content = await HtmlHelper.ParseAndDownloadHtmlForCMSImages(toDo.Details["Content"])
                            })
                        });

                    // Unsubscribing before subscribing leaves at most one handler per message for
                    // this controller, even when several video to-dos are opened.
                    MessagingCenter.Unsubscribe<WebPageVM>(this, "WebView.NavigatingToUrl");
                    // Only navigation to this to-do's "VideoSourceUrl" counts as watched; that
                    // removes both subscriptions. Any other URL is ignored and the handler stays.
                    MessagingCenter.Subscribe<WebPageVM>(this, "WebView.NavigatingToUrl", (sender) =>
                    {
                        Serilog.Log.Verbose($"ToDoDetailsVM.ViewDetails.MessagingCenter: WebView.NavigatingToUrl event.");
                        if (sender.NavigatedToUrl.Equals(toDo.Details["VideoSourceUrl"]))
                        {
                            MessagingCenter.Unsubscribe<WebPageVM>(this, "WebView.Dismissed");
                            MessagingCenter.Unsubscribe<WebPageVM>(this, "WebView.NavigatingToUrl");
                            _trackService.TrackEvent(resourceId + " video watched", new Dictionary<string, string> { { "screen", "ToDoCell" } });
                        }
                    });

                    MessagingCenter.Unsubscribe<WebPageVM>(this, "WebView.Dismissed");
                    // This handler removes only itself, so the NavigatingToUrl subscription stays
                    // until the video URL is reached or the next setup replaces it.
                    MessagingCenter.Subscribe<WebPageVM>(this, "WebView.Dismissed", (sender) =>
                    {
                        Serilog.Log.Verbose($"ToDoDetailsVM.ViewDetails.MessagingCenter: WebView.Dismissed event.");
                        MessagingCenter.Unsubscribe<WebPageVM>(this, "WebView.Dismissed");
                        _trackService.TrackEvent(resourceId + " video view dismissed", new Dictionary<string, string> { { "screen", "ToDoCell" } });
                    });

                    // The dismissal is created after navigation has started and lasts until one
                    // month from the current date.
                    await _dimissalService.CreateDismissal(
                    new Dismissal
                    {
                        ResourceId = resourceId,
                        DismissalType = toDo.Details["DismissalType"],
                        DismissedUntil = DateTimeHelper.CurrentDate.AddMonths(1), //dismiss for 1 month (allow user revisit)
                        DismissalSubType = toDo.Details["DismissalSubType"]
                    });

                    //need to tell dash to refresh to exclude this todo
                    _jobseekerService.DashboardCacheUpdateFor = DashboardCacheUpdateFor.Card;

                    // DashboardCacheUpdateFor is set to Card before the refresh message is sent,
                    // so the flag is already in place when the message goes out.
                    MessagingCenter.Send("GenericStringSource", "ToDoList.Refresh");
                }
            }
        }

        #endregion

    }
}
