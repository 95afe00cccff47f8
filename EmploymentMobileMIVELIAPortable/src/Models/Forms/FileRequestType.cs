/*
 * File picking request kinds, which IFileBrowseHelper.GetAcceptableFileTypes maps to the file
 * types it accepts.
 */
namespace Employment.Mobile.MIVELIA.Portable.Models.Forms
{
    public enum FileRequestType
    {
        ResumesOrCoverLetters,
        Documents,
        Images,
        DocumentsAndImages,
        Picture,
        PdfOrImage,
        FileFolder,
        CameraOrGalleryOrFile,
        SingleFileSelection
    }
}
