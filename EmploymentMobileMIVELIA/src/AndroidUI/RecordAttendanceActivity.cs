/*
 * Shows the record attendance page for a to-do item read from the session-and-persistent cache.
 * When the item is found, its title becomes the activity title and the item becomes the page's
 * model. Otherwise the user sees an alert, an error is logged and the to-do list view is started.
 * Permission results are handed to the ZXing permissions handler.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Employment.Mobile.MIVELIA.Portable.Models.ToDos;
using Employment.Mobile.MIVELIA.XForms.Helpers;
using Employment.Mobile.MIVELIA.XForms.Views.ToDo;
using Employment.Mobile.Base.AndroidUI;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Models;
using Employment.Mobile.Base.Portable.Services.Interface;
using Serilog;
using System;
using ZXing.Net.Mobile.Android;
using Exception = System.Exception;

namespace Employment.Mobile.MIVELIA.AndroidUI
{
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait)]
    public class RecordAttendanceActivity : XFAuthenticatedBaseActivity
    {
        INavigationService _navigationService => IoC.ServiceFactory.Resolve<INavigationService>();
        ICacheProvider _cacheProvider => IoC.ServiceFactory.Resolve<ICacheProvider>();
        protected override void OnCreate(Bundle savedInstanceState)
        {
            Page = new RecordAttendance();
            base.OnCreate(savedInstanceState);
            // Found only if a to-do was stored under this exact key in the session-and-persistent
            // classification.
            var model = _cacheProvider.Get<ToDo>("NavigateToScreen_ToDoInAppAction.ToDo", CacheClassification.SessionAndPersistent);
            if (model != null)
            {
                Title = model.Title;
                (Page as RecordAttendance).VM.Model = model;
            }
            else
            {
                _messageService.DisplayAlertMessageDialog("Error", "We couldn't load attendance for this event, please reopen it from the your tasks to do, or try again later", false);
                var errorResponse = "Failed to load todo from cache for key NavigateToScreen_ToDoInAppAction.ToDo for record attendance, redirecting back to ToDo list";
                // The message is wrapped in an exception so the log entry carries both an
                // exception and the same text.
                Log.Error(new Exception(errorResponse), errorResponse);
                // No call here finishes this activity; the navigation service is only asked to
                // start the to-do list view.
                _navigationService.StartView(new LinkItem("Tasks To Do", "ToDoList"));
            }
        }

        /// <summary>
        /// For ZXing camera request, to start scan after first time permission request
        /// </summary>
        /// <param name="requestCode"></param>
        /// <param name="permissions"></param>
        /// <param name="grantResults"></param>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            // Forwarded without calling the base implementation.
            PermissionsHandler.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
    }
}
