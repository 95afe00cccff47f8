/*
 * Records a downloaded file as a SQLite row keyed by FileName, together with its extension, ETag,
 * update and storage timestamps, and content type. FullFileName, Exists and FileDisplayName are
 * marked Ignore and are never stored. SetContentType lower-cases the content type and, when the
 * name has no dot, derives FileExtension from it; FullFileName then appends that extension. The
 * nested comparer matches cached file names either exactly or by containment.
 */
using System;
using System.Collections.Generic;
using SQLite;

namespace Employment.Mobile.Base.Portable
{
    public class DownloadFile
    {
        [PrimaryKey]
        public string FileName
        { 
            get; 
            set; 
        }

        public string FileExtension
        {
            get;
            set;
        }

        [Ignore]
        public string FullFileName
        {
            // Appends a dot and the extension only when the extension is not blank and the name
            // does not already end with it. For example, report with pdf gives report.pdf, while
            // report.pdf with pdf stays report.pdf.
            get { return $"{FileName}{(string.IsNullOrWhiteSpace(this.FileExtension) || FileName.EndsWith(FileExtension) ? string.Empty : $".{ FileExtension}")}"; }
        }

        public string ETag
        {
            get;
            set;
        }

        public DateTime LastUpdatedDate
        {
            get;
            set;
        }

        public DateTime FileStorageTimeStamp
        {
            get;
            set;
        }

        public string ContentType
        {
            get;
            private set;
        }

        [Ignore]
        public bool Exists
        {
            get;
            set;
        }

        [Ignore]
        public string FileDisplayName
        {
            get;
            set;
        }

        /// <summary>
        /// Starts ContentType and FileExtension as empty strings rather than null. Until an
        /// extension is set, FullFileName's blank check holds and it returns FileName alone.
        /// </summary>
        public DownloadFile()
        {
            this.Exists = false;
            this.ContentType = string.Empty;
            this.FileExtension = string.Empty; 
        }

        public void SetContentType(string contentType)
        {
            // Both contentType and FileName are dereferenced here, so neither may be null.
            this.ContentType = contentType.ToLower();

            // A name that already has a dot keeps its current extension, even though ContentType
            // was updated above.
            if (!FileName.Contains("."))
            {
                switch (this.ContentType)
                {
                    case "application/pdf":
                        FileExtension = "pdf";
                        break;

                    case "application/rtf":
                        FileExtension = "rtf";
                        break;

                    case "application/docx":
                        FileExtension = "docx";
                        break;

                    case "text/plain":
                        FileExtension = "txt";
                        break;

                    default:
                        // Any other application type uses its subtype as the extension, so
                        // application/zip gives zip. Types outside application/, such as
                        // image/png, leave FileExtension unchanged.
                        if (this.ContentType.Contains("application/"))
                        {
                            FileExtension = this.ContentType.Replace("application/", string.Empty);
                        }
                        break;

                }
            } 
        }

        /// <summary>
        /// GetHashCode hashes only the part of the name before the first dot. Names that differ
        /// only in extension therefore share a hash and are then compared by Equals.
        /// </summary>
        public class CachedFileNameComparer : IEqualityComparer<string>
        {
            private bool _partialMatch;

            public CachedFileNameComparer(bool partialMatch = false)
            {
                _partialMatch = partialMatch;
            }

            public bool Equals(string nameA, string nameB)
            {
                if (_partialMatch)
                {
                    // In partial mode two names are equal when either one contains the other, so
                    // report and report.pdf match.
                    return nameA.Contains(nameB) || nameB.Contains(nameA);
                }

                return nameA.Equals(nameB);
            }

            public int GetHashCode(string fileName)
            {
                return fileName.Split('.')[0].GetHashCode();
            }
        }

    }
}
