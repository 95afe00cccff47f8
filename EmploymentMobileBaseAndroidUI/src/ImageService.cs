/*
 * Works through one activity to pick or capture photos, decode them at reduced size, compress them
 * to JPEG and turn content URIs into file paths. ChoosePhoto and TakePhoto start other activities
 * under ChoosePhotoRequestCode and TakePhotoRequestCode. The host must pass the result to
 * GetImageFromActivityResult on the same instance, because TakePhoto stores the target path in a
 * field that the result step reads back. Resizing methods read the image size in a bounds-only
 * pass, choose a power-of-two sample size in CalculateSampleSize, then decode again.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Provider;
using Android.Webkit;
using System.IO;

namespace Employment.Mobile.Base.AndroidUI
{
    public class ImageService
    {
        #region "Public Methods"

        /// <summary>
        /// Request codes shared by every instance; the host compares the code it receives with
        /// them, and changing one affects all instances.
        /// </summary>
        public static int TakePhotoRequestCode = 111;
        public static int ChoosePhotoRequestCode = 222;

        /// <summary>
        /// Set by TakePhoto and read back by GetImageFromActivityResult; each later TakePhoto call
        /// overwrites it.
        /// </summary>
        private string newPhotoFilePath;
        /// <summary>
        /// Activity used to start intents, reach the content resolver and package manager, and show
        /// dialogs.
        /// </summary>
        private readonly Activity context;

        public ImageService(Activity context)
        {
            this.context = context;
        }

        public void ChoosePhoto()
        {
            // Asks for any app that can return an image, limited to local content by the
            // local-only extra; the chosen item's URI comes back as the result intent's data.
            Intent intent = new Intent(Intent.ActionGetContent);
            intent.SetType("image/*");
            intent.PutExtra("android.intent.extra.LOCAL_ONLY", true);
            intent.PutExtra(Intent.CategoryOpenable, true);//will enforce use of providers that can open file directly
            context.StartActivityForResult(Intent.CreateChooser(intent, "Select photo"), ChoosePhotoRequestCode);
        }

        public void TakePhoto(string imagePath)
        {
            // With no app able to capture images, an error dialog is shown and nothing is started,
            // so no result will come back.
            if (!IsCameraAvailable())
            {
                ShowErrorMessage("No camera available.");
                return;
            }
            newPhotoFilePath = imagePath;

            Intent intent = new Intent(MediaStore.ActionImageCapture);
            Java.IO.File imageFile = new Java.IO.File(imagePath); //takes full path to make directory

            // The camera app writes the photo to the file URI given as ExtraOutput; the image is
            // not read from the result intent, which is why the path is stored.
            intent.PutExtra(MediaStore.ExtraOutput, Android.Net.Uri.FromFile(imageFile));
            context.StartActivityForResult(intent, TakePhotoRequestCode);
        }

        public bool IsCameraAvailable()
        {
            Intent intent = new Intent(MediaStore.ActionImageCapture);
            // MatchDefaultOnly limits the query to activities that accept the default category,
            // the ones an implicit intent like this can start.
            var availableActivities = context.PackageManager.QueryIntentActivities(intent, Android.Content.PM.PackageInfoFlags.MatchDefaultOnly);
            return availableActivities != null && availableActivities.Count > 0;
        }

        public static string CreateDirectoryForPictures(string folderName)
        {
            Java.IO.File storageDir = new Java.IO.File(Environment.GetExternalStoragePublicDirectory(Environment.DirectoryPictures), folderName);
            // Mkdirs is tried only when the folder is missing; a failure is only logged and the
            // path is still returned, so the result does not show whether the folder exists.
            if (!storageDir.Exists() && !storageDir.Mkdirs())
            {
                Serilog.Log.Verbose("ImageServiceCreateDirectoryForPictures: Failed to create directory to store images " + folderName);
            }

            return storageDir.Path;
        }

        /// <summary>
        /// After choosing a photo from the chooser or taking a new phot, process the activity result data
        /// </summary>
        /// <param name="requestCode">retrieved from onActivityResult</param>
        /// <param name="resultCode">retrieved from onActivityResult</param>
        /// <param name="data">retrieved from onActivityResult</param>
        /// <returns></returns>
        public Android.Net.Uri GetImageFromActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // Returns null when the result is not Ok or the request code matches neither constant;
            // chosen photos give the result's data URI, taken photos a file URI for the path
            // stored by TakePhoto.
            Android.Net.Uri uri = null;
            // User didn't cancel the ImagePicker
            if (resultCode == Result.Ok)
            {
                if (requestCode == ChoosePhotoRequestCode) //If chosen photo from the chooser
                {
                    uri = data.Data;
                }
                else if (requestCode == TakePhotoRequestCode) //If new photo was taken
                {
                    uri = Android.Net.Uri.FromFile(new Java.IO.File(this.newPhotoFilePath));
                }
            }
            return uri;
        }

        public void ViewImageInFullScreen(string filePath)
        {
            if (!filePath.StartsWith("file://", System.StringComparison.OrdinalIgnoreCase))
            {
                string path = GetPathFromUri(Android.Net.Uri.Parse(filePath));
                filePath = "file://" + path;
            }

            Android.Net.Uri imageUri = Android.Net.Uri.Parse(filePath);
            Intent intent = new Intent();
            intent.SetAction(Intent.ActionView);
            // The image type lets the system offer apps that can view the URI.
            intent.SetDataAndType(imageUri, "image/*");
            context.StartActivity(intent);
        }

        private void ShowErrorMessage(string message)
        {
            // Not cancelable, so it closes only through OK, whose handler does nothing beyond the
            // default dismissal.
            AlertDialog errorDialog = new AlertDialog.Builder(context).Create();
            errorDialog.SetCancelable(false);
            errorDialog.SetMessage(message);
            errorDialog.SetButton("OK", OkClicked);

            errorDialog.Show();
        }

        private void OkClicked(object sender, DialogClickEventArgs e)
        {
            //Do nothing
        }


        #endregion

        #region "Utilities"

        public Bitmap GetThumbnail(string imagePath)
        {
            Android.Net.Uri uri = Android.Net.Uri.Parse(imagePath);
            // Thumbnails aim at 100 by 100; the sample size chosen keeps each side at or above
            // that size when the source is larger, rather than fitting inside it.
            int height = 100;
            int width = 100;
            return GetThumbnail(uri, width, height);
        }

        public Bitmap GetThumbnail(Android.Net.Uri uri, int width, int height)
        {
            return LoadBitmapWithResize(uri, width, height);
        }

        /// <summary>
        /// Gets compressed image locally
        /// Properties are hard coded with compression percentage param
        /// </summary>
        /// <param name="imagePath"></param>
        /// <returns></returns>
        public byte[] GetCompressedImage(string imagePath)
        {
            Android.Net.Uri uri = Android.Net.Uri.Parse(imagePath);
            return GetCompressedImage(uri);
        }

        /// <summary>
        /// Gets compressed image locally
        /// Properties are hard coded with compression percentage param
        /// </summary>
        /// <param name="uri"></param>
        /// <returns></returns>
        public byte[] GetCompressedImage(Android.Net.Uri uri)
        {
            // Decodes at full size before compressing; returns null when decoding gives no bitmap.
            Bitmap bitmap = LoadBitmap(uri);
            byte[] data = null;
            if (bitmap != null)
            {
                data = CompressBitmap(bitmap);
            }
            return data;
        }

        public byte[] GetCompressedImage(Bitmap bitmap)
        {
            byte[] data = null;
            if (bitmap != null)
            {
                data = CompressBitmap(bitmap);
            }
            return data;
        }

        public Bitmap LoadBitmap(Android.Net.Uri uri)
        {
            BitmapFactory.Options options = new BitmapFactory.Options();
            options.InJustDecodeBounds = false;

            // No sample size is set, so the whole image is decoded at full resolution.
            Bitmap bitmap = BitmapFactory.DecodeStream(context.ContentResolver.OpenInputStream(uri), null, options);

            return bitmap;
        }

        public byte[] CompressBitmap(Bitmap bitmap)
        {
            using (MemoryStream stream = new MemoryStream()) //using was done so the stream is disposed
            {
                // JPEG at quality 50; the bytes are copied out of the stream before it is
                // disposed.
                bitmap.Compress(Bitmap.CompressFormat.Jpeg, 50, stream);
                byte[] image = stream.ToArray();

                return image;
            }
        }

        public Bitmap LoadBitmapWithResize(Android.Net.Uri uri, int dstWidth, int dstHeight)
        {
            BitmapFactory.Options options = new BitmapFactory.Options();
            // The bounds-only pass fills OutWidth and OutHeight without decoding pixels, so the
            // bitmap it returns is null; the stream is opened again for the real decode because
            // the first one has already been read.
            options.InJustDecodeBounds = true;
            Bitmap bitmap = BitmapFactory.DecodeStream(context.ContentResolver.OpenInputStream(uri), null, options);
            int height = options.OutHeight;
            int width = options.OutWidth;

            int inSampleSize = CalculateSampleSize(dstWidth, dstHeight, width, height);

            options.InSampleSize = inSampleSize;
            options.InJustDecodeBounds = false;

            bitmap = BitmapFactory.DecodeStream(context.ContentResolver.OpenInputStream(uri), null, options);

            return bitmap;
        }

        public Bitmap LoadBitmapWithScale(byte[] buffer, int dstWidth = 0, int dstHeight = 0)
        {
            BitmapFactory.Options options = new BitmapFactory.Options();
            options.InJustDecodeBounds = true;
            BitmapFactory.DecodeByteArray(buffer, 0, buffer.Length, options);
            int newWidth = options.OutWidth;
            int newHeight = options.OutHeight;

            // With both targets positive, the image is fitted inside the target keeping its ratio:
            // a 400x200 image with a 100x100 target starts at height 100 and width 200, then drops
            // the height one pixel at a time until the width fits, ending at 100x50. With either
            // target 0 the target stays the source size, so the sample size is 1.
            if (dstWidth > 0 && dstHeight > 0)
            {
                float ratioImage = (float)options.OutWidth / options.OutHeight;

                newWidth = dstWidth;
                newHeight = dstHeight;

                newWidth = (int)(newHeight * ratioImage);
                while (newWidth > dstWidth)
                {
                    newHeight -= 1;
                    newWidth = (int)(newHeight * ratioImage);
                }
            }

            // For that 400x200 image and 100x50 target, the halves 200x100 are both larger at
            // sample 1, giving 2; at 2 the half height 50 is not above 50, so the decode is
            // 200x100.
            options.InSampleSize = CalculateSampleSize(newWidth, newHeight, options.OutWidth, options.OutHeight);
            options.InJustDecodeBounds = false;

            //load the thumbnail
            return BitmapFactory.DecodeByteArray(buffer, 0, buffer.Length, options);
        }

        public Bitmap LoadBitmapWithScale(Android.Net.Uri uri, int dstWidth, int dstHeight)
        {
            BitmapFactory.Options options = new BitmapFactory.Options();
            options.InJustDecodeBounds = true;
            BitmapFactory.DecodeStream(context.ContentResolver.OpenInputStream(uri), null, options);

            //get the orientation
            int rotation = getOrientation(context, uri);

            int sourceHeight = options.OutHeight;
            int sourceWidth = options.OutWidth;

            //swap height/width if 
            if (rotation == 90 || rotation == 270)
            {
                sourceWidth = options.OutHeight;
                sourceHeight = options.OutWidth;
                int tmp = dstWidth;
                dstWidth = dstHeight;
                dstHeight = tmp;
            }

            //adjust the height to accomodate the width
            float ratioImage = (float)sourceWidth / (float)sourceHeight;

            int newWidth = dstWidth;
            int newHeight = dstHeight;
            newWidth = (int)(newHeight * ratioImage);
            if (newWidth > dstWidth)
            {
                while (newWidth > dstWidth)
                {
                    newHeight -= 1;
                    newWidth = (int)(newHeight * ratioImage);
                }
            }

            int inSampleSize = CalculateSampleSize(newWidth, newHeight, sourceWidth, sourceHeight);
            options.InSampleSize = inSampleSize;
            options.InJustDecodeBounds = false;

            Bitmap bitmap = BitmapFactory.DecodeStream(context.ContentResolver.OpenInputStream(uri), null, options);
            // The rotated copy is made with filtering; rotation 0 or -1 returns the decoded bitmap
            // unchanged.
            if (rotation > 0)
            {
                Matrix matrix = new Matrix();
                matrix.PostRotate(rotation);
                bitmap = Bitmap.CreateBitmap(bitmap, 0, 0, bitmap.Width, bitmap.Height, matrix, true);
            }
            return bitmap;
        }

        private int CalculateSampleSize(int dstWidth, int dstHeight, int fileWidth, int fileHeight)
        {
            // Doubles the divisor while both half sides divided by it stay above the target.
            // Example: a 4000x3000 file and 100x100 target have halves 2000x1500, which stay above
            // at 1, 2, 4 and 8; at 16 the half height gives 93, so 16 is returned and the decode
            // is about 250x187. A file no larger than the target on both sides gets 1.
            int inSampleSize = 1;

            if (fileHeight > dstHeight || fileWidth > dstWidth)
            {
                int halfHeight = fileHeight / 2;
                int halfWidth = fileWidth / 2;
                while ((halfHeight / inSampleSize) > dstHeight
                        && (halfWidth / inSampleSize) > dstWidth)
                {
                    inSampleSize *= 2;
                }
            }

            return inSampleSize;
        }

        public string GetFileType(Android.Net.Uri uri)
        {
            // The content resolver's type is preferred; when it reports none, the type is guessed
            // from the extension in the URI text.
            var type = context.ContentResolver.GetType(uri);
            if (type == null)
            {
                type = GetFileType(uri.ToString());
            }
            return type;
        }

        public string GetFileType(string url)
        {
            string type = null;
            // MimeTypeMap reads the extension from the URL; on null, Path.GetExtension is used
            // with dots removed, e.g. .png becomes png. The result is null when no MIME type
            // matches.
            string extension = MimeTypeMap.GetFileExtensionFromUrl(url);
            if (extension == null)
            {
                extension = System.IO.Path.GetExtension(url);
                extension = extension.Replace(".", string.Empty);
            }
            if (extension != null)
            {
                type = MimeTypeMap.Singleton.GetMimeTypeFromExtension(extension);
            }
            return type;
        }

        //getting the orientation of the File
        public int getOrientation(Context context, Android.Net.Uri uri)
        {
            // Only the orientation column is requested; the finally block closes the cursor even
            // when the value is returned from inside the try.
            var projection = new string[] { MediaStore.Images.ImageColumns.Orientation };
            Android.Database.ICursor cursor = null;
            try
            {
                cursor = context.ContentResolver.Query(uri, projection, null, null, null);
                if (cursor != null && cursor.MoveToFirst())
                {
                    return cursor.GetInt(0);
                }
            }
            finally
            {
                if (cursor != null)
                {
                    cursor.Close();
                }
            }
            // -1 means no row was found, which the caller treats as no rotation.
            return -1;
        }

        public string GetPathFromUri(Android.Net.Uri uri)
        {
            // Document URIs are recognised only on API level 19 and later; other URIs are handled
            // by scheme, and anything unmatched returns uri.Path unchanged.
            bool isKitKat = Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.Kitkat;
            string path = uri.Path;

            // DocumentProvider
            if (isKitKat && IsDocumentUri(uri))
            {
                // ExternalStorageProvider
                if (IsExternalStorageDocument(uri))
                {
                    // External-storage ids look like primary:DCIM/a.jpg, and the part after the
                    // colon is appended to the external storage root; ids of any other volume
                    // leave path as uri.Path.
                    string[] split = GetDocumentId(uri).Split(':');
                    string type = split[0];
                    if ("primary".Equals(type))
                    {
                        return Android.OS.Environment.ExternalStorageDirectory?.ToString() + "/" + split[1];
                    }
                }
                // DownloadsProvider
                else if (IsDownloadsDocument(uri))
                {
                    string id = GetDocumentId(uri);
                    // The document id is converted to a number and appended to the public
                    // downloads URI, whose _data column supplies the path; a non-numeric id makes
                    // Convert.ToInt64 throw.
                    Android.Net.Uri contentUri = ContentUris.WithAppendedId(Android.Net.Uri.Parse("content://downloads/public_downloads"), System.Convert.ToInt64(id));
                    path = GetDataColumn(context, contentUri, null, null);
                }
                // MediaProvider
                else if (IsMediaDocument(uri))
                {
                    // An id such as image:42 selects the images table and queries the row with _id
                    // 42 for its _data column; a type other than image, video or audio leaves
                    // contentUri null.
                    string[] split = GetDocumentId(uri).Split(':');
                    string type = split[0];

                    Android.Net.Uri contentUri = null;
                    if ("image".Equals(type))
                    {
                        contentUri = Android.Provider.MediaStore.Images.Media.ExternalContentUri;
                    }
                    else if ("video".Equals(type))
                    {
                        contentUri = Android.Provider.MediaStore.Video.Media.ExternalContentUri;
                    }
                    else if ("audio".Equals(type))
                    {
                        contentUri = Android.Provider.MediaStore.Audio.Media.ExternalContentUri;
                    }

                    string selection = "_id=?";
                    string[] selectionArgs = new string[] { split[1] };

                    path = GetDataColumn(context, contentUri, selection, selectionArgs);
                }
            }
            // MediaStore (and general)
            else if ("content".Equals(uri.Scheme))
            {
                // Return the remote address
                if (IsGooglePhotosUri(uri))
                    path = uri.LastPathSegment;
                else
                    path = GetDataColumn(context, uri, null, null);
            }
            // File
            else if ("file".Equals(uri.Scheme))
            {
                path = uri.Path;
            }
            return path;
        }

        public string GetDataColumn(Context context, Android.Net.Uri uri, string selection, string[] selectionArgs)
        {
            Android.Database.ICursor cursor = null;
            // The _data column holds a file-system path for providers that expose it; the first
            // row's value is returned, or null when the query gives no rows.
            string column = "_data";
            string[] projection = { column };

            try
            {
                cursor = context.ContentResolver.Query(uri, projection, selection, selectionArgs, null);
                if (cursor != null && cursor.MoveToFirst())
                {
                    // GetColumnIndexOrThrow throws when the provider's result has no _data column.
                    int column_index = cursor.GetColumnIndexOrThrow(column);
                    return cursor.GetString(column_index);
                }
            }
            finally
            {
                if (cursor != null)
                    cursor.Close();
            }
            return null;
        }

        /// <summary>
        /// Check if the URI is a Document URI
        /// </summary>
        /// <param name="uri">the uri to check</param>
        /// <returns>true if it is a document uri, false otherwise</returns>
        public bool IsDocumentUri(Android.Net.Uri uri)
        {
            // A document URI has at least two path segments with document first, e.g.
            // /document/primary:DCIM/a.jpg; the second segment is the id that GetDocumentId
            // returns.
            var paths = uri.PathSegments;
            if (paths.Count < 2)
            {
                return false;
            }
            if (!"document".Equals(paths[0]))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Get the Document Id from a Document Uri
        /// </summary>
        /// <param name="documentUri">the document uri</param>
        /// <returns>the document id</returns>
        public string GetDocumentId(Android.Net.Uri documentUri)
        {
            // Returns null for URIs that are not document URIs; GetPathFromUri calls it only after
            // IsDocumentUri has passed.
            if (!IsDocumentUri(documentUri))
            {
                return null;
            }
            return documentUri.PathSegments[1];
        }

        /// <summary>
        /// Check from ExternalStorageProvider
        /// </summary>
        /// <param name="uri"></param>
        /// <returns></returns>
        private bool IsExternalStorageDocument(Android.Net.Uri uri)
        {
            // Each provider is matched by an exact, case-sensitive comparison of the URI
            // authority.
            return "com.android.externalstorage.documents".Equals(uri.Authority);
        }

        /// <summary>
        /// Check from DownloadsProvider
        /// </summary>
        /// <param name="uri"></param>
        /// <returns></returns>
        private bool IsDownloadsDocument(Android.Net.Uri uri)
        {
            return "com.android.providers.downloads.documents".Equals(uri.Authority);
        }
        /// <summary>
        /// Check from MediaProvider
        /// </summary>
        /// <param name="uri"> </param>
        /// <returns></returns>
        private bool IsMediaDocument(Android.Net.Uri uri)
        {
            return "com.android.providers.media.documents".Equals(uri.Authority);
        }

        /// <summary>
        /// Check from Google photos
        /// </summary>
        /// <param name="uri"> </param>
        /// <returns></returns>
        private bool IsGooglePhotosUri(Android.Net.Uri uri)
        {
            return "com.google.android.apps.photos.content".Equals(uri.Authority);
        }

        /// <summary>
        /// This method is used so that it can be universal regardles of device scale and sizes.
        /// </summary>
        /// <param name="dp"></param>
        /// <returns></returns>
        public float ConvertDpToPixel(float dp, Context context)
        {

            var resources = context.Resources;
            // The Dip conversion multiplies by the display density, e.g. 10 dp at density 2.0
            // gives 20 px; ConvertPixelsToDp divides by the same density to go back.
            float px = Android.Util.TypedValue.ApplyDimension(Android.Util.ComplexUnitType.Dip, dp, resources.DisplayMetrics);
            return px;
        }
        public float ConvertPixelsToDp(float px, Context context)
        {
            float dp = px / context.Resources.DisplayMetrics.Density;
            return dp;
        }

        #endregion
    }
}
