/*
 * Tells the shared UI which MIME types a file picker may accept for each request type, and hands
 * existing downloaded files to the document viewer. The three private getters fill their cache
 * fields from MIVELIAConstants on first use, and GetAcceptableFileTypes merges them per request
 * type.
 */
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.MIVELIA.Portable.Helpers;
using Employment.Mobile.MIVELIA.Portable.Models.Forms;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.IoC;
using System.Collections.Generic;
using System.Linq;

[assembly: Xamarin.Forms.Dependency(typeof(Employment.Mobile.MIVELIA.AndroidUI.Helpers.FileBrowseHelper))]

namespace Employment.Mobile.MIVELIA.AndroidUI.Helpers
{
    public class FileBrowseHelper : IFileBrowseHelper
	{
		private string[] _acceptableResumeOrCoverLetterDocumentFileTypes;
		private string[] _acceptableDocumentFileTypes;
		private string[] _acceptableImageFileTypes;

		/// <summary>
		/// Resolved from ServiceFactory on every access rather than held in a field.
		/// </summary>
		IDocumentViewer _documentViewer => ServiceFactory.Resolve<IDocumentViewer>();

		public bool OpenDocument(DownloadFile downloadFile)
		{
			// A null file and a file whose Exists is false both return false without opening the
			// viewer.
			if (downloadFile?.Exists == true)
			{
				_documentViewer.NavigateToFileContentTypeDisplay(downloadFile);
				return true;
			}

			return false;
		}

		public string[] GetAcceptableFileTypes(FileRequestType fileRequestType)
		{
			var fileTypes = new List<string>();

			// Documents and images are added in that order, so for a combined request the document
			// types come first in the array.
			switch (fileRequestType)
			{
				case FileRequestType.ResumesOrCoverLetters:
					fileTypes.AddRange(GetDocumentResumeOrCoverLetterTypes());
					break;
				case FileRequestType.Documents:
					fileTypes.AddRange(GetDocumentFileTypes());
					break;
				case FileRequestType.Images:
					fileTypes.AddRange(GetImageFileTypes());
					break;
				case FileRequestType.DocumentsAndImages:
				// DocumentsAndImages and unrecognised request types accept both documents and images.
				default:
					fileTypes.AddRange(GetDocumentFileTypes());
					fileTypes.AddRange(GetImageFileTypes());
					break;
			}

			return fileTypes.ToArray();
		}

		/// <summary>
		/// Returns the path unchanged, so callers on this platform get back the same file they
		/// passed in.
		/// </summary>
		public string ConvertImageFromHeic(string filePath)
		{
			return filePath;
		}

        private string[] GetDocumentResumeOrCoverLetterTypes()
        {
			// The cache is refilled whenever it is null or empty, so an empty constant array is
			// read again on every call.
			if (_acceptableResumeOrCoverLetterDocumentFileTypes?.Any() != true)
			{
				_acceptableResumeOrCoverLetterDocumentFileTypes = MIVELIAConstants.AcceptableResumeOrCoverLetterDocumentMimeTypes;
			}

			return _acceptableResumeOrCoverLetterDocumentFileTypes;
		}

		private string[] GetDocumentFileTypes()
        {
            if (_acceptableDocumentFileTypes?.Any() != true)
            {
				_acceptableDocumentFileTypes = MIVELIAConstants.AcceptableDocumentMimeTypes;
			}
				
			return _acceptableDocumentFileTypes;
		}

		private string[] GetImageFileTypes()
		{
			if (_acceptableImageFileTypes?.Any() != true)
			{
				_acceptableImageFileTypes = MIVELIAConstants.AcceptableImageMimeTypes;
			}

			return _acceptableImageFileTypes;
		}
	}
}
