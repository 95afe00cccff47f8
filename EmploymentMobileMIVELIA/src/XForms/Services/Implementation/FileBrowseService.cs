/*
 * Lets the user pick a file from the camera, the photo gallery or the file picker, asks for the
 * needed permissions first, and hands back a local path. RequestAFileCameraOrGallerySelection
 * shows an action sheet and routes to TakeAPhoto, SelectFromGallery or the string-returning
 * RequestFile. That RequestFile calls the FileResult overload, then SaveFileDataStreamLocally to
 * copy the picked stream under a random name. The three picking methods share the
 * _mediaMethodActive flag, so a call made while another pick is in progress returns null at once.
 * Most failures are shown to the user, tracked, and reported as an empty path or null.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Employment.Mobile.MIVELIA.Portable.Helpers;
using Employment.Mobile.MIVELIA.Portable.Models.Forms;
using Employment.Mobile.MIVELIA.XForms.Services.Interface;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.Portable.Services;
using Employment.Mobile.Base.Portable.Services.Interface;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Serilog;
using Xamarin.Essentials;
using Xamarin.Forms;
using Permissions = Xamarin.Essentials.Permissions;

namespace Employment.Mobile.MIVELIA.XForms.Services.Implementation
{
    public class FileBrowseService : IFileBrowseService
    {
        #region Constructor
        public FileBrowseService()
        {
        }
        #endregion
        
        #region Properties

        /// <summary>
        /// Each dependency is resolved again on every access, because these are expression-bodied
        /// properties rather than stored fields; the helper comes from the Xamarin.Forms
        /// DependencyService and the rest from ServiceFactory.
        /// </summary>
        private FileService _fileService => ServiceFactory.Resolve<FileService>();
        private IFileBrowseHelper _fileBrowserService => DependencyService.Get<IFileBrowseHelper>();
        private IMessageService _messageService => ServiceFactory.Resolve<IMessageService>();
        private ITrackService _trackService => ServiceFactory.Resolve<ITrackService>();
        private IPermissionsRequester _permissionsRequester => ServiceFactory.Resolve<IPermissionsRequester>();
        
        #endregion

        #region Constants

        /// <summary>
        /// These labels are both shown in the action sheet and matched as switch cases against its
        /// result, so changing one text changes both.
        /// </summary>
        private const string _useCamera = "Use camera";
        private const string _useGallery = "Select a picture from your gallery";
        private const string _useFileBrowser = "Select file";
        /// <summary>
        /// Default JPEG quality, passed to the media plugin when the caller gives none or passes
        /// null.
        /// </summary>
        private const int _defaultInitialPhotoCompressionQuality = 90;

        #endregion Constants

        #region Variables

        /// <summary>
        /// Set while TakeAPhoto, SelectFromGallery or RequestFile(FileRequestType) is running; any
        /// of them entered while it is true skips its work and returns null, so a second picker is
        /// not opened over the first.
        /// </summary>
        private bool _mediaMethodActive = false;

        #endregion Variables

        /// <summary>
        /// Returns false without touching the platform helper when the file is null or does not
        /// report Exists; otherwise the helper's result decides.
        /// </summary>
        public bool OpenDocument(DownloadFile downloadFile)
        {
            return downloadFile?.Exists == true && _fileBrowserService.OpenDocument(downloadFile);
        }

        #region Methods

        /// <summary>
        /// Returns the path of the picked or photographed file after HEIC conversion; when the user
        /// cancels or a step fails, the helper is given an empty or null path instead. A null
        /// initialCompressionQuality falls back to 90.
        /// </summary>
        public async Task<string> RequestAFileCameraOrGallerySelection(FileRequestType fileRequestType = FileRequestType.Picture, string reason = "Please select where to get file from", string photoFolder = "Camera", string photoName = "", string fileBrowserFolder = "downloads", string fileNamePreface = "", int? initialCompressionQuality = _defaultInitialPhotoCompressionQuality, string trackServiceEventId = "RequestAFileCameraOrGallerySelection")
        {
            var fileGrabbedPath = string.Empty;
            // The sheet's result is compared to the constant labels; any other value, including a
            // cancel, lands in the default case.
            var fileSourceSelected = await _messageService.DisplayActionSheetForResult(
                    reason,
                    new List<string>() { _useCamera, _useGallery, _useFileBrowser });
            
            // From here on fileSourceSelected is reused as the short label sent to tracking:
            // Camera, Gallery, FileBrowser or canceled_selection.
            switch (fileSourceSelected)
            {
                case _useCamera:
                    
                    // Empty folder or name arguments are replaced: the folder by Camera, and the
                    // name by a random file name, or by an empty string if that call returns null.
                    photoFolder = !string.IsNullOrEmpty(photoFolder) ? photoFolder : "Camera";
                    photoName = !string.IsNullOrEmpty(photoName) ? photoName : _fileService.GetRandomFileName("") ?? "";
                    // A null MediaFile, from a refused permission or a busy flag, yields a null
                    // path through ?.Path.
                    var fileFromCameraPath = (await TakeAPhoto(photoFolder, photoName, initialCompressionQuality ?? _defaultInitialPhotoCompressionQuality))?.Path;
                    fileGrabbedPath = fileFromCameraPath;
                    fileSourceSelected = "Camera";

                    break;

                case _useGallery:

                    var fileFromGalleryPath = (await SelectFromGallery(initialCompressionQuality ?? _defaultInitialPhotoCompressionQuality))?.Path;
                    fileGrabbedPath = fileFromGalleryPath;
                    fileSourceSelected = "Gallery";
                                        
                    break;

                case _useFileBrowser:
                
                    // trackRequest is false, so the inner call logs no event of its own; this
                    // method logs one event below for every source.
                    fileGrabbedPath = await RequestFile(
                        fileRequestType,
                        fileBrowserFolder,
                        fileNamePreface,
                        false);
                    fileSourceSelected = "FileBrowser";

                    break;
                
                default:

                    fileSourceSelected = "canceled_selection";
                    
                    break;
            }
            // Successful is the text of a bool, True or False, set by whether a non-empty path
            // came back, before any HEIC conversion.
            _trackService.TrackEvent(trackServiceEventId, new Dictionary<string, string>
            {
                ["file_selection_type"] = fileSourceSelected,
                ["Successful"] = $"{!string.IsNullOrEmpty(fileGrabbedPath)}"
            });

            // Convert heic files to a jpg format if needed
            fileGrabbedPath = _fileBrowserService.ConvertImageFromHeic(fileGrabbedPath);
                
            // The caller receives the helper's output, not the raw picked path.
            return fileGrabbedPath;
        }

        #region Request for a file

        /// <summary>
        /// Returns the full local path of a copy of the picked file, or an empty string when
        /// storage permission is refused, the user cancels, or saving fails. An empty
        /// fileBrowserFolder falls back to downloads.
        /// </summary>
        public async Task<string> RequestFile(FileRequestType fileRequestType, string fileBrowserFolder = "downloads", string fileNamePreface = "", bool trackRequest = false, string trackServiceEventId = "RequestAFile")
        {
            var filePath = string.Empty;
            // Read and write storage permissions are checked, and requested if needed, together;
            // any combined status other than Granted stops the pick.
            var storageStatus = await _permissionsRequester.CheckAndRequestPermissions(new List<Permissions.BasePermission>() { _permissionsRequester.StorageReadPermission, _permissionsRequester.StorageWritePermission });
            
            var permissionErrorMessage = string.Empty;
            if (storageStatus != PermissionStatus.Granted)
            {
                permissionErrorMessage = "Permission not granted to your device's storage, we can't look for a file";
            }
                        
            if (!string.IsNullOrEmpty(permissionErrorMessage))
            {
                // After the alert the method returns an empty path without opening the picker.
                _messageService.DisplayAlertMessageDialog("Error", permissionErrorMessage, false);
            }
            else
            {
                fileBrowserFolder = string.IsNullOrEmpty(fileBrowserFolder) ? "downloads" : fileBrowserFolder;

                // Calls the FileResult overload, which returns null on cancel, on a caught
                // exception, or when another pick holds the flag.
                var fileData = await RequestFile(fileRequestType);

                // Tracking here is opt-in, and Successful reflects only whether the picker
                // returned a path, before the copy is made.
                if (trackRequest)
                {
                    _trackService.TrackEvent(trackServiceEventId, new Dictionary<string, string>()
                    {
                        ["file_request_type"] = $"{fileRequestType}",
                        ["Successful"] = $"{!string.IsNullOrEmpty(fileData?.FullPath)}"
                    });
                }

                // Only a result with a non-empty FullPath is copied, into fileBrowserFolder under
                // a random name; an empty return from the save leaves filePath empty.
                if (!string.IsNullOrEmpty(fileData?.FullPath))
                {
                    var fileLocalPath =
                        await SaveFileDataStreamLocally(trackServiceEventId, fileBrowserFolder, fileData, fileNamePreface);
                    if (!string.IsNullOrEmpty(fileLocalPath))
                    {
                        // The saved path is passed through GetFullFilePath once more before it is
                        // returned.
                        filePath = _fileService.GetFullFilePath(fileLocalPath);
                    }
                }
            }
            return filePath;
        }

        /// <summary>
        /// Opens the platform file picker, limited to the helper's accepted types for the request
        /// type, with the same list for Android and iOS. Returns null when the picker is busy, the
        /// user closes it, or it throws; a thrown exception is only logged.
        /// </summary>
        public async Task<FileResult> RequestFile(FileRequestType fileRequestType)
        {
            FileResult fileData = null;
            if (!_mediaMethodActive)
            {
                _mediaMethodActive = true;
                try
                {
                    fileData = await FilePicker.PickAsync(new PickOptions
                    {
                        FileTypes = new FilePickerFileType(new Dictionary<DevicePlatform, System.Collections.Generic.IEnumerable<string>>{
                            { DevicePlatform.Android, _fileBrowserService.GetAcceptableFileTypes(fileRequestType) },
                            { DevicePlatform.iOS, _fileBrowserService.GetAcceptableFileTypes(fileRequestType) }
                        }),
                        PickerTitle = "Select a file to import"
                    });

                    if (fileData != null)
                    {
                        Log.Verbose($"FileBrowserService.RequestFile: Selected file {fileData.FileName}");
                    }
                }
                catch (Exception ex)
                {
                    Log.Error(ex, "FileBrowserService.RequestFile: Exception choosing file: " + ex.Message);
                }
                // Reached after both success and a caught exception, so the flag is cleared either
                // way.
                _mediaMethodActive = false;
            }
            return fileData;
        }

        #endregion Request for a file

        #region Convenience Methods

        /// <summary>
        /// Opens the gallery picker once storage permission and pick support are confirmed, and
        /// returns a medium-sized photo at the given quality, or null. Errors from the plugin are
        /// not caught here; the finally block still clears the flag before they reach the caller.
        /// </summary>
        public async Task<MediaFile> SelectFromGallery(int initialCompressionQuality = _defaultInitialPhotoCompressionQuality)
        {
            MediaFile imageFile = null;
            
            if (!_mediaMethodActive)
            {
                _mediaMethodActive = true;
                try
                {
                    var storageStatus = await _permissionsRequester.CheckAndRequestPermissions(new List<Permissions.BasePermission>() { _permissionsRequester.StorageReadPermission, _permissionsRequester.StorageWritePermission });
                    var errorMessage = string.Empty;
                    // Only one message is shown, because permission is checked before device
                    // support.
                    if (storageStatus != PermissionStatus.Granted)
                    {
                        errorMessage = "Permission not granted to your device's storage, we can't browse for photos on your device";
                    }
                    else if (!CrossMedia.Current.IsPickPhotoSupported)
                    {
                        errorMessage = "We can't detect support for picking a photo on your device";
                    }

                    if (!string.IsNullOrEmpty(errorMessage))
                    {
                        _messageService.DisplayAlertMessageDialog("Error", errorMessage, false);
                    }
                    else
                    {
                        imageFile = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions()
                        {
                            PhotoSize = PhotoSize.Medium,
                            CompressionQuality = initialCompressionQuality
                        });
                    }
                }
                finally
                {
                    _mediaMethodActive = false;
                }
            }
            return imageFile;
        }

        /// <summary>
        /// Captures a photo into directory and fileName with cropping allowed, after camera and
        /// storage permissions and device support are confirmed, and returns null otherwise. Both
        /// permission requests run before any check, so both prompts can appear even when camera
        /// access is refused.
        /// </summary>
        public async Task<MediaFile> TakeAPhoto(string directory, string fileName, int initialCompressionQuality = _defaultInitialPhotoCompressionQuality)
        {
            MediaFile imageFile = null;
            if (!_mediaMethodActive)
            {
                _mediaMethodActive = true;
                try
                {
                    var cameraPermission = await _permissionsRequester.CheckAndRequestPermission(_permissionsRequester.CameraPermission);
                    var storageStatus = await _permissionsRequester.CheckAndRequestPermissions(new List<Permissions.BasePermission>() { _permissionsRequester.StorageReadPermission, _permissionsRequester.StorageWritePermission });
                
                    var errorMessage = string.Empty;
                    // The first failing check in this chain sets the only message shown, in this
                    // order: camera permission, storage permission, camera presence, photo
                    // support.
                    if (cameraPermission != PermissionStatus.Granted)
                    {
                        errorMessage = "Permission not granted to access your camera, we can't take a photo";
                    }
                    else if (storageStatus != PermissionStatus.Granted)
                    {
                        errorMessage = "Permission not granted to your device's storage, we can't take a photo and save it to your device";
                    }
                    else if (!CrossMedia.Current.IsCameraAvailable)
                    {
                        errorMessage = "We can't detect the camera for your device";
                    }
                    else if (!CrossMedia.Current.IsTakePhotoSupported)
                    {
                        errorMessage = "We can't detect support for taking photos on your device";
                    }

                    if (!string.IsNullOrEmpty(errorMessage))
                    {
                        _messageService.DisplayAlertMessageDialog("Error", errorMessage, false);
                    }
                    else
                    {
                        imageFile = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                        {
                            Directory = directory,
                            Name = fileName,
                            AllowCropping = true,
                            PhotoSize = PhotoSize.Medium,
                            CompressionQuality = initialCompressionQuality
                        });
                    }
                }
                finally
                {
                    _mediaMethodActive = false;
                }
            }

            return imageFile;
        }
        
        /// <summary>
        /// Copies the picked stream into directory under a new random name that keeps the original
        /// file's extension, and returns the full path. Returns an empty string when fileData is
        /// null or the save fails.
        /// </summary>
        public async Task<string> SaveFileDataStreamLocally(string trackServiceEventId, string directory, FileResult fileData, string fileNamePreface = "")
        {
            var fullPath = string.Empty;

            if (fileData != null)
            {
                // Adds a trailing slash so the name joins as a child: downloads becomes
                // downloads/, downloads/ stays as it is, and an empty directory stays empty so
                // only the name is passed on.
                directory = !string.IsNullOrEmpty(directory) && !directory.EndsWith("/") ? directory + "/" : directory;

                fullPath = _fileService.GetFullFilePath(directory +
                    _fileService.GetRandomFileName(fileNamePreface) +
                    _fileService.GetFileExtensionExplicit(fileData.FileName));

                try
                {
                    // A false result from the save clears the path, tells the user, and tracks the
                    // folder and preface.
                    if (!_fileService.SaveStreamAsFileExplicit(fullPath, await fileData.OpenReadAsync()))
                    {
                        fullPath = string.Empty;
                        _messageService.DisplayPopupMessage(
                            "An error was encountered with the file download. Insufficient Disk Space or not granted permission to access the file.");
                        _trackService.TrackEvent(trackServiceEventId, new Dictionary<string, string>()
                        {
                            ["directory"] = directory,
                            ["fileNamePreface"] = fileNamePreface,
                            ["issue"] = "fileService failed to save file to local device"
                        });
                    }
                }
                catch (UnauthorizedAccessException ex)
                {
                    // Only UnauthorizedAccessException is handled here, whether it is raised while
                    // opening or while saving the stream; any other exception reaches the caller.
                    fullPath = string.Empty;
                    _messageService.DisplayPopupMessage(
                        "An error was encountered with the file download. Not granted permission to access the file, please try renaming the file to remove spaces and special characters.");
                    _trackService.TrackEvent(trackServiceEventId, new Dictionary<string, string>()
                    {
                        ["directory"] = directory,
                        ["fileNamePreface"] = fileNamePreface,
                        ["issue"] = "fileData.OpenReadAsync threw a UnauthorizedAccessException",
                        ["message"] = ex.Message
                    });
                }
            }

            return fullPath;
        }

        /// <summary>
        /// Maps a MIME type to a file extension without a leading dot, by exact, case-sensitive
        /// match; null or any unlisted type gives an empty string. jpg, jpeg and jpe keep their own
        /// extensions, while the four RTF variants all give rtf.
        /// </summary>
        public string GetExtensionFromMimeType(string mimeType)
        {
            switch (mimeType)
            {
                case "application/msword":
                    return "doc";
                case "application/vnd.openxmlformats-officedocument.wordprocessingml.document":
                    return "docx";
                case "application/pdf":
                    return "pdf";
                case "text/plain":
                    return "txt";
                case "image/png":
                    return "png";
                case "image/jpg":
                    return "jpg";
                case "image/jpeg":
                    return "jpeg";
                case "image/jpe":
                    return "jpe";
                case "text/richtext":
                case "text/rtf":
                case "application/rtf":
                case "application/x-rtf":
                    return "rtf";
                default:
                    return string.Empty;
            }
        }
        #endregion
        #endregion Methods
    }
}
