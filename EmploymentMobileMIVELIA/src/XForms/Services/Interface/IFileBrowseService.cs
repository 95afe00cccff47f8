/*
 * Declares the app's file picking and handling: a prompt to pick from camera, gallery or files,
 * direct file requests, saving a picked FileResult locally, taking or choosing a photo at a
 * compression quality, mapping a MIME type to an extension and opening a downloaded file.
 */
using System.Threading.Tasks;
using Employment.Mobile.MIVELIA.Portable.Models.Forms;
using Employment.Mobile.Base.Portable;
using Plugin.Media.Abstractions;
using Xamarin.Essentials;

namespace Employment.Mobile.MIVELIA.XForms.Services.Interface
{
	public interface IFileBrowseService
	{
		/// <summary>
		/// Defaults ask for a PDF or image at quality 90; here quality is nullable, unlike the
		/// photo methods.
		/// </summary>
		Task<string> RequestAFileCameraOrGallerySelection(FileRequestType fileRequestType = FileRequestType.PdfOrImage, string reason = "Please select where to get file from", string photoFolder = "Camera", string photoName = "", string fileBrowserFolder = "downloads", string fileNamePreface = "", int? initialCompressionQuality = 90, string trackServiceEventId = "RequestAFileCameraOrGallerySelection");
		Task<string> RequestFile(FileRequestType fileRequestType, string fileBrowserFolder = "downloads", string fileNamePreface = "", bool trackRequest = false,string trackServiceEventId = "RequestAFile");
		/// <summary>
		/// Overload returning the Xamarin.Essentials FileResult rather than a string.
		/// </summary>
		Task<FileResult> RequestFile(FileRequestType fileRequestType);
		Task<string> SaveFileDataStreamLocally(string trackServiceEventId, string directory, FileResult fileData, string fileNamePreface = "");
		Task<MediaFile> SelectFromGallery(int initialCompressionQuality = 90);
		Task<MediaFile> TakeAPhoto(string directory, string fileName, int initialCompressionQuality = 90);
		string GetExtensionFromMimeType(string mimeType);
		bool OpenDocument(DownloadFile downloadFile);
	}
}
