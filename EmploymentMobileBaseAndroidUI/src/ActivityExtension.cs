/*
 * Extension methods on Activity that show or hide the soft keyboard and save a copy of a file to a
 * place the user picks. On API level 29 and later the save goes through the system create-document
 * picker, and the outcome returns to the activity's result callback under
 * ExternalSaveDocumentResultCode. On earlier levels an in-app dialog asks for a name, and
 * ExtensionSaveFileToDirectory then copies the file, reports the outcome through IMessageService
 * and registers the copy with DownloadManager. Each method stops at once when the activity is null
 * or finishing, returning null where it has a result.
 */
using Android.App;
using Android.Content;
using Android.Database;
using Android.OS;
using Android.Provider;
using Android.Support.V4.App;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.Portable.Services;
using Serilog;
using System;
using System.IO;
using System.Runtime.CompilerServices;
using Xamarin.Essentials;

namespace Employment.Mobile.Base.AndroidUI
{
    public static class ActivityExtension
    {
        /// <summary>Used to show the soft keyboard.</summary>
        /// <param name="activity">Instance of the current activity.</param>
        /// <param name="view">The view to display the soft keyboard</param>
        public static void ExtensionShowSoftKeyboard(this Activity activity, View inputView)
        {
            if (activity == null || activity.IsFinishing)
                return;

            // The view is focused first because the input method attaches to the focused view;
            // inputView must not be null, since it is used without a check.
            inputView.RequestFocus();
            // GetSystemService is cast with as and null-checked, so an unexpected service result
            // makes the method do nothing instead of throwing.
            InputMethodManager inputMethodManager = activity.GetSystemService(Context.InputMethodService) as InputMethodManager;
            if (inputMethodManager != null)
            {
                inputMethodManager.ShowSoftInput(inputView, Android.Views.InputMethods.ShowFlags.Forced);
                inputMethodManager.ToggleSoftInput(Android.Views.InputMethods.ShowFlags.Forced, Android.Views.InputMethods.HideSoftInputFlags.ImplicitOnly); // http://developer.android.com/reference/android/view/inputmethod/InputMethodManager.html#toggleSoftInput(int, int)
            }
        }

        /// <summary>Used to hide the soft keyboard.</summary>
        /// <param name="activity">Instance of the current activity.</param>
        /// <param name="view">The view to display the soft keyboard</param>
        public static void ExtensionHideSoftKeyboard(this Activity activity, View inputView)
        {
            if (activity == null || activity.IsFinishing)
                return;

            // Hiding works through the view's window token, so inputView must be non-null and
            // should be attached to a window for the call to have an effect.
            InputMethodManager inputMethodManager = activity.GetSystemService(Context.InputMethodService) as InputMethodManager;
            if (inputMethodManager != null)
                inputMethodManager.HideSoftInputFromWindow(inputView.WindowToken, 0);
        }

        #region SaveFile

        /// <summary>
        /// Request code sent with the create-document intent, so the activity's result callback can
        /// tell this result apart from others. It is a mutable static, so changing it affects every
        /// later call.
        /// </summary>
        public static int ExternalSaveDocumentResultCode = 1101;

        /// <summary>Extension shoudl only be run from Activity.</summary>
        public static void ExtensionDisplayFileSaveAsDialog(this Activity activity, string fullFileName)
        {
            if (activity == null || activity.IsFinishing)
                return;

            Portable.Services.FileService fileService = ServiceFactory.Resolve<Portable.Services.FileService>();

            // SdkInt above 28 means API level 29 or later, which uses the system document picker;
            // lower levels fall back to the in-app dialog and a direct file copy.
            if ((int)Build.VERSION.SdkInt > 28)
            {
                // The leading dot is trimmed because MimeTypeMap expects a bare extension such as
                // pdf; when no type is known, mimeType is null and SetType receives null.
                string mimeType = Android.Webkit.MimeTypeMap.Singleton.GetMimeTypeFromExtension(fileService.GetFileExtensionExplicit(fullFileName)?.TrimStart('.'));

                Intent saveFileIntent = new Intent(Intent.ActionCreateDocument);
                saveFileIntent.AddCategory(Intent.CategoryOpenable);
                saveFileIntent.SetType(mimeType);
                // The suggested title is the name without its extension, e.g. report for
                // report.pdf.
                saveFileIntent.PutExtra(Intent.ExtraTitle, fileService.GetFileNameWithoutExtensionExplicit(fullFileName));

                activity.StartActivityForResult(saveFileIntent, ExternalSaveDocumentResultCode);
            }
            else
            {
                // For /files/report.pdf the field is prefilled with report and the label shows
                // .pdf, so the user edits only the name and the extension is kept.
                string defaultFileName = Path.GetFileNameWithoutExtension(fullFileName);
                string defaultFileNameExtension = Path.GetExtension(fullFileName);
                // Written by the OK handler and read by the dismiss handler; it stays empty unless
                // OK is pressed with a non-empty name, which is how the dismiss handler tells a
                // save from a cancel.
                string saveAsFileName = string.Empty;

                AlertDialog.Builder dialogBuilder = new AlertDialog.Builder(activity);
                // Not cancelable, so the dialog closes only through its buttons.
                dialogBuilder.SetCancelable(false);
                dialogBuilder.SetTitle("Save File As");

                LinearLayout saveAsLayout = new LinearLayout(activity)
                {
                    Orientation = Orientation.Horizontal
                };

                EditText fileNameInput = new EditText(activity)
                {
                    LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent, 1)
                };
                fileNameInput.SetMaxLines(1);
                fileNameInput.Hint = "File Name";
                fileNameInput.Text = defaultFileName;
                saveAsLayout.AddView(fileNameInput);

                TextView fileNameExtenstionLabel = new TextView(activity)
                {
                    LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent),
                    Text = $"{defaultFileNameExtension} "
                };
                saveAsLayout.AddView(fileNameExtenstionLabel);

                dialogBuilder.SetView(saveAsLayout);
                dialogBuilder.SetPositiveButton("OK", (sender, e) =>
                {
                    // An empty name sets an error on the field and leaves saveAsFileName empty, so
                    // no file is written when the dialog closes.
                    if (string.IsNullOrEmpty(fileNameInput.Text))
                    {
                        fileNameInput.Error = "Please enter a name for file.";
                    }
                    else
                    {
                        // Example: typing summary for the original report.pdf gives summary.pdf.
                        saveAsFileName = fileNameInput.Text + defaultFileNameExtension;
                        if (sender is IDialogInterface dialog)
                            dialog.Dismiss();
                    }
                });
                dialogBuilder.SetNegativeButton("Cancel", (sender, e) =>
                {
                    if (sender is IDialogInterface dialog)
                        dialog.Dismiss();
                });

                // The dialog is created and shown on the UI thread, so the method may be called
                // from another thread; the builder is prepared on the calling thread.
                activity.RunOnUiThread(() =>
                {
                    AlertDialog saveAsDialog = dialogBuilder.Create();
                    // All saving happens after the dialog closes; both buttons end here, and only
                    // a non-empty saveAsFileName starts the copy.
                    saveAsDialog.DismissEvent += (sender, e) =>
                    {
                        if (!string.IsNullOrEmpty(saveAsFileName))
                        {
                            // The target folder comes from the extra.SAVETO string extra on the
                            // activity's launching intent; when it is missing or empty,
                            // ExtensionSaveFileToDirectory falls back to the public Downloads
                            // folder.
                            string destinationDirectoryPath = activity.Intent.GetStringExtra("extra.SAVETO");

                            Android.Net.Uri uri = ExtensionSaveFileToDirectory(activity, fullFileName, destinationDirectoryPath, saveAsFileName);
                            // Reporting and download registration need both a successful copy
                            // (non-null uri) and an activity implementing IBaseView; otherwise the
                            // copied file is left without any message here.
                            if (activity is IBaseView baseView && uri != null)
                            {
                                string filename = uri.Path;
                                // The popup says Downloads when the saved path starts, ignoring
                                // case, with the public Downloads path, and shows the full path
                                // otherwise; a null path counts as outside Downloads.
                                bool isInDownloads = filename?.StartsWith(Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDownloads).Path, StringComparison.OrdinalIgnoreCase) ?? false;
                                ServiceFactory.Resolve<IMessageService>().DisplayPopupMessage($"File saved as {saveAsFileName} in {(isInDownloads ? "Downloads" : filename)}.");
                                Java.IO.File file = new Java.IO.File(uri.Path);
                                if (file != null)
                                {
                                    string mimeType = Android.Webkit.MimeTypeMap.Singleton.GetMimeTypeFromExtension(fileService.GetFileExtensionExplicit(filename)?.TrimStart('.'));
                                    if (!string.IsNullOrEmpty(mimeType))
                                    {
                                        // AddCompletedDownload lists the copy as a finished
                                        // download with its name as title and description, not
                                        // media-scannable, with a notification shown; because it
                                        // needs a MIME type, a missing one is logged instead.
                                        DownloadManager downloadManager = (DownloadManager)(Android.App.Application.Context.GetSystemService(Context.DownloadService));
                                        downloadManager.AddCompletedDownload(file.Name, file.Name, false, mimeType, file.AbsolutePath, file.Length(), true);
                                    }
                                    else
                                    {
                                        string msg = $"ActivityExtension.ExtensionDisplayFileSaveAsDialog: Failed to get mimetype from filename:{filename}, extension:{fileService.GetFileExtensionExplicit(filename)}, isInDownloads:{isInDownloads}";
                                        Log.Error(new Exception(msg), msg);
                                    }
                                }
                            }
                        }
                    };
                    saveAsDialog.Show();
                });

            }
        }

        /// <summary>
        /// Error codes compared against the low 16 bits of a caught exception's HResult; either one
        /// leads to the insufficient-storage message.
        /// </summary>
        private const long ERROR_HANDLE_DISK_FULL = 39L;

        private const long ERROR_DISK_FULL = 112L;

        /// <summary>
        /// Copies the file from current location to external download location.
        /// </summary>
        /// <returns>Returns the uri where file was copied, else null if copy fails</returns>
        public static Android.Net.Uri ExtensionSaveFileToDirectory(this Activity activity, string sourceFullFileName, string destinationDirectoryPath = "", string destinationFileName = "")
        {
            if (activity == null || activity.IsFinishing)
                return null;

            // Empty arguments take defaults: the source's own file name and the public Downloads
            // folder, e.g. source /a/b/report.pdf with no arguments targets
            // <Downloads>/report.pdf.
            if (string.IsNullOrEmpty(destinationFileName))
                destinationFileName = System.IO.Path.GetFileName(sourceFullFileName);

            if (string.IsNullOrEmpty(destinationDirectoryPath))
                destinationDirectoryPath = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDownloads).Path;

            try
            {
                string destinationFullFileName = System.IO.Path.Combine(destinationDirectoryPath, destinationFileName);
                // A false result from Copy falls through to the final null return without any
                // message.
                if (ServiceFactory.Resolve<Portable.Services.FileService>().Copy(System.IO.Path.GetFileName(sourceFullFileName), destinationFullFileName))
                    return Android.Net.Uri.FromFile(new Java.IO.File(destinationFullFileName));
            }
            catch (Exception ex)
            {
                var messageService = ServiceFactory.Resolve<IMessageService>();
                // Each failure is shown to the user as a popup, and all but the disk-full case are
                // also logged; the method then returns null.
                if (ex is DirectoryNotFoundException)
                {
                    messageService.DisplayPopupMessage("Could not access the path to save file.");
                    Log.Error(ex, $"ActivityExtension.ExtensionSaveFileToDirectory: DirectoryNotFoundException sourceFullFileName:{sourceFullFileName}, destinationDirectoryPath:{destinationDirectoryPath}, destinationFileName:{destinationFileName}");
                }
                else if (ex is UnauthorizedAccessException)
                {
                    messageService.DisplayPopupMessage("Permission not granted to save file location.");
                    Log.Error(ex, $"ActivityExtension.ExtensionSaveFileToDirectory: UnauthorizedAccessException sourceFullFileName:{sourceFullFileName}, destinationDirectoryPath:{destinationDirectoryPath}, destinationFileName:{destinationFileName}");
                }
                else
                {
                    const int CODE_MASK = 0x0000FFFF;
                    // The mask keeps the low 16 bits, e.g. 0x80070070 & 0x0000FFFF gives 0x70,
                    // which is 112 and matches ERROR_DISK_FULL.
                    int errorCode = ex.HResult & CODE_MASK;
                    if (errorCode == ERROR_HANDLE_DISK_FULL || errorCode == ERROR_DISK_FULL)
                        messageService.DisplayPopupMessage("Insufficent storage available to save file.");
                    else
                    {
                        messageService.DisplayPopupMessage("Could not copy file.");
                        Log.Error(ex, $"ActivityExtension.ExtensionSaveFileToDirectory: Exception sourceFullFileName:{sourceFullFileName}, destinationDirectoryPath:{destinationDirectoryPath}, destinationFileName:{destinationFileName}");
                    }
                }
            }
            // Reached after a copy that returned false or after any caught exception.
            return null;
        }

        #endregion SaveFile


    }
}
