using Android.Content;
using Android.Net;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.Portable.Services;
using Employment.Mobile.Base.Portable.Services.Interface;
using Employment.Mobile.Base.AndroidUI.Shared;
using Java.IO;
using Serilog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Essentials;
using static Xamarin.Essentials.Permissions;

namespace Employment.Mobile.Base.AndroidUI
{
    public class DocumentViewer : IDocumentViewer
    {
        /// <summary>
        /// grant permission request (Android only)
        /// </summary>
        private int _externalActivityResultCode = 1100;



        #region Services
        private Portable.Services.FileService _fileService => ServiceFactory.Resolve<Portable.Services.FileService>();

        private IMessageService _messageService => ServiceFactory.Resolve<IMessageService>();

        private ITopMostViewService _topMostViewService => ServiceFactory.Resolve<ITopMostViewService>();

        private IPermissionsRequester _permissionsRequester => ServiceFactory.Resolve<IPermissionsRequester>();

        /// <summary>
        /// Hard cast, so a top view that is neither null nor an Activity throws
        /// InvalidCastException here.
        /// </summary>
        Android.App.Activity Activity => (Android.App.Activity)((object)_topMostViewService?.FormContext ?? _topMostViewService?.view);
        #endregion


        /// <summary>
        /// The fileDownload information that we are working off. If Android requires a Permission grant, this variable preserves the necessary download process. 
        /// </summary>
        public DownloadFile TemporaryDownloadFile { get; private set; }

        public DocumentViewer()
        {
        }

        /// <summary>
        /// async void: exceptions here cannot be awaited by the caller and surface on the
        /// synchronization context.
        /// </summary>
        public async void NavigateToFileContentTypeDisplay(DownloadFile file)
        {
            if (!(file?.Exists ?? false))
                return;

            Android.Net.Uri contentUri = Employment.Mobile.Base.AndroidUI.Shared.FileUtilities.GetUri(file.FullFileName);
            // PDFs open in the in-app viewer with no storage permission request; every other
            // extension needs read and write access to storage first.
            if (file.FileExtension.ToLowerInvariant().Equals("pdf"))
            {
                #region Using internal pdf viewer

                var intent = new Intent(this.Activity, typeof(Employment.Mobile.MIVELIA.AndroidUI.AuthenticatedPDFBaseActivity));
                intent.SetAction(Intent.ActionView);
                intent.SetData(contentUri);

                intent.PutExtra("file_display_name", file.FileDisplayName);
                intent.PutExtra("file_name", file.FileName);
                await OpenIntent(intent, file);
                #endregion
            }
            else
            {
                // Kept so the file is still known after the permission prompt and for
                // CopyStreamToDownloads.
                TemporaryDownloadFile = file;

                //list of required permissions
                var permissions = new List<BasePermission>();
                permissions.Add(_permissionsRequester.StorageReadPermission);
                permissions.Add(_permissionsRequester.StorageWritePermission);
                PermissionStatus permissionsGrantResult = await _permissionsRequester.CheckAndRequestPermissions(permissions);
                // A denied or partial grant ends the flow without any message.
                if (permissionsGrantResult == PermissionStatus.Granted)
                    await CopyAndOpenLocalFile(TemporaryDownloadFile);
            }
        }

        /// <summary>
        /// Copy a stream into the device's Downloads directory.
        /// The file should have already been downloaded into a stream.
        /// </summary>
        /// <param name="stream">The source file for the Android file service to save onto the file system</param>
        /// <param name="pathUri"></param>
        public void CopyStreamToDownloads(Stream stream, string pathUri)
        {
            // Does nothing until NavigateToFileContentTypeDisplay has stored a non-PDF file that
            // exists.
            if (TemporaryDownloadFile?.Exists ?? false)
            {
                if (_fileService.WriteFileToStream(TemporaryDownloadFile.FullFileName, stream))
                {
                    Log.Verbose($"{nameof(DocumentViewer)}.{nameof(CopyStreamToDownloads)}: copied document {TemporaryDownloadFile.FullFileName} into a file stream in Downloads on the device");
                }
                else
                {
                    var message = $"{nameof(DocumentViewer)}.{nameof(CopyStreamToDownloads)}: failed to copy document {TemporaryDownloadFile.FullFileName} into stream";
                    Log.Error(new Exception(message), message);
                }
            }
        }


        private async System.Threading.Tasks.Task OpenIntent(Intent intent, DownloadFile file)
        {
            //try starting the activity
            try
            {
                // Activity may be null here when no top view exists, which raises a
                // NullReferenceException that this catch does not handle.
                Activity.StartActivityForResult(intent, _externalActivityResultCode);
            }
            catch (ActivityNotFoundException)
            {
                #region Android won't find an app to open the file with
                //In case no suitable File Viewer is installed we can show an alert message with the app detail link.

                bool saveResult = await _messageService.DisplayAlertMessageDialogForResult("Information", $"An application to open this file could not be found. " +
                                                                                                "You can save it, then open it later if you choose.",
                                                                                                "OK", "Cancel", true);
                if (saveResult)
                {
                    //show the save as page - need the fully qualified filename as the wider search will only look in Downloads
                    var fileToSaveAs = _fileService.GetFullFilePath(file.FullFileName);
                    Activity.ExtensionDisplayFileSaveAsDialog(fileToSaveAs);
                }
                #endregion
            }
        }

        /// <summary>
        /// Once permissions are granted, we copy the file from MyDocuments to install directory and then we open it.
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        async Task CopyAndOpenLocalFile(DownloadFile file)
        {
            if (file?.Exists ?? false)
            {
                var fileFullPath = _fileService.GetFullFilePath(file.FullFileName);
                if (!string.IsNullOrEmpty(fileFullPath))
                {
                    // MimeTypeMap expects the extension without a dot, for example "docx"; an
                    // unknown extension gives a null MIME type.
                    var mime = Android.Webkit.MimeTypeMap.Singleton.GetMimeTypeFromExtension(file.FileExtension);
                    var intent = new Intent(Intent.ActionView);
                    // NewTask lets the viewer start as its own task; ClearTop drops any activities
                    // above an existing instance of it.
                    intent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearTop);
                    var javaFile = new Java.IO.File(fileFullPath);
                    if (javaFile != null)
                    {
                        // The authority must match the provider declared in the manifest, for
                        // example "com.app.id.fileprovider" when the package name is "com.app.id".
                        var url = Android.Support.V4.Content.FileProvider.GetUriForFile(Activity, Activity.ApplicationContext.PackageName + ".fileprovider", javaFile);//Convert the file's path into a manageable URI for the external activity
                        intent.SetDataAndType(url, mime);
                        // The receiving app can only read the content URI because of these grant
                        // flags.
                        intent.AddFlags(ActivityFlags.GrantReadUriPermission | ActivityFlags.GrantWriteUriPermission);

                        await OpenIntent(intent, file);
                    }
                }
            }
        }
    }
}
