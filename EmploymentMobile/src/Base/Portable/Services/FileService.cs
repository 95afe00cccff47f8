/*
 * Wraps file reads, writes, copies, renames and deletes under the documents folder. Every file
 * operation goes through one static mutex with a 3-second wait, and reads are served from a file
 * cache keyed by full path. Each method without "Explicit" resolves a name through GetFullFilePath
 * and hands it to its Explicit counterpart. Reads fill the cache on a miss with a thirty-second
 * lifetime. The byte and string saves, deletes and new streams drop the cached entry, so the next
 * read reaches the disk. Streamed writes take the lock in StartFileStream and hold it across
 * SaveToFileStreamFromBytes calls until EndFileStream releases it on the same thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.Portable.Models;
using Employment.Mobile.Base.Portable.Models.Cache;
using Employment.Mobile.Base.Portable.Services.Interface;
using Employment.Mobile.SystemPortable.Services.Interface;
using Serilog;

namespace Employment.Mobile.Base.Portable.Services
{
    public class FileService : IClearable
    {
        /// <summary>
        /// The mutex is static, so every FileService instance in the process shares one lock. A
        /// Mutex can be taken again by the thread that already owns it, which lets nested calls
        /// such as ExistsExplicit inside CopyExplicit's catch go ahead instead of waiting. It must
        /// be released on the thread that took it.
        /// </summary>
        private static readonly Mutex _mutex = new Mutex();
        /// <summary>
        /// This is the wait limit in milliseconds for every WaitOne here. When 3000 ms pass without
        /// the lock, methods log and return false, null, an empty list or DateTime.MinValue rather
        /// than throw.
        /// </summary>
        private readonly int _timeout = 3000;
        /// <summary>
        /// Holds the stream opened by StartFileStreamExplicit until EndFileStream closes it and
        /// sets it back to null. The stream belongs to this instance, while the lock that guards it
        /// is shared by all instances.
        /// </summary>
        private FileStream fileStream;

        /// <summary>
        /// The provider is resolved from the container on every access rather than stored, so each
        /// use gets whatever the container returns at that moment.
        /// </summary>
        private ICacheProvider _cacheProvider => ServiceFactory.Resolve<ICacheProvider>();

       /// <summary>
       /// If the lock is not obtained within the timeout, nothing is cleared and nothing is logged.
       /// </summary>
       public void ClearCache()
        {
            if (_mutex.WaitOne(_timeout))
            {
                int itemsCleared = _cacheProvider.ClearCache(CacheClassification.File, CacheEvictionReason.Removed);
                Log.Verbose($"FileController.ClearCache: Clearing the cache of {itemsCleared} files");
                _mutex.ReleaseMutex();
            }
        }
        /// <summary>
        /// Returns the file's bytes, reading from disk only on a cache miss. It returns null when
        /// the lock times out or an IOException occurs; a missing file or folder surfaces as one.
        /// Other exceptions propagate, but the finally still releases the lock.
        /// </summary>
        public byte[] GetFileAsBytesExplicit(string fullPath)
        {
            var fileName = Path.GetFileName(fullPath);
            if (_mutex.WaitOne(_timeout))
            {
                try
                {
                    if (!_cacheProvider.IsCached(fullPath, CacheClassification.File))
                    {
                        Log.Verbose("FileController.GetFileAsBytesExplicit: Fetching " + fileName + " from fileSystem");
                        // The entry expires after the provider's ThirtySeconds span, so repeated
                        // reads within that window skip the disk.
                        _cacheProvider.Set(fullPath, new CachedFile(File.ReadAllBytes(fullPath)), _cacheProvider.ThirtySeconds, CacheClassification.File);
                    }
                    // Lookup and fill use the same full-path key and File classification, so an
                    // entry stored for this path by GetFileAsStringExplicit is also returned here.
                    return _cacheProvider.Get<CachedFile>(fullPath, CacheClassification.File).FileAsBytes;
                }
                catch (IOException ex)
                {
                    Log.Verbose(ex, "FileController.GetFileAsBytesExplicit: caught exception " + fileName + ", doesnt exist");
                }
                finally
                {
                    _mutex.ReleaseMutex();
                }

            }
            else
            {
                Log.Verbose("FileController.GetFileAsBytesExplicit: Timed out while requesting getting File " + fileName);
            }

            return null;
        }

        /// <summary>
        /// fileName is taken relative to the folder returned by GetFullPath.
        /// </summary>
        public byte[] GetFileAsBytes(string fileName)
        {
            var fullPath = GetFullFilePath(fileName);
            return GetFileAsBytesExplicit(fullPath);
        }
        
        public bool WriteFileToStream(string fileName, Stream outputStream)
        {
            var fullPath = GetFullFilePath(fileName);
            return WriteFileToStreamExplicit(fullPath, outputStream);
        }

        /// <summary>
        /// Reads the bytes first, which takes and releases the lock on its own, then takes the lock
        /// again for the write. A missing, unreadable or empty file returns false without touching
        /// outputStream.
        /// </summary>
        public bool WriteFileToStreamExplicit(string fullPath, Stream outputStream)
        {
            var success = false;
            var fileBytes = GetFileAsBytesExplicit(fullPath);
            if (fileBytes?.Length > 0)
            {
                var fileName = Path.GetFileName(fullPath);

                if (_mutex.WaitOne(_timeout))
                {
                    try
                    {
                        // A null or read-only stream leaves success false, and the lock is still
                        // released in finally.
                        if (outputStream != null && outputStream.CanWrite)
                        {
                            outputStream.Write(fileBytes);
                            outputStream.Flush();
                            // The caller's stream is closed here, so it cannot be used after a
                            // successful call.
                            outputStream.Close();
                            success = true;
                        }
                    }
                    catch (IOException ex)
                    {
                        Log.Verbose(ex, "FileController.GetFileAsStringExplicit: caught exception " + fileName + ", doesnt exist");
                    }
                    finally
                    {
                        _mutex.ReleaseMutex();
                    }
                }
            }

            return success;

        }


        /// <summary>
        /// Mirrors GetFileAsBytesExplicit for text: a cache miss reads the file as UTF-8, and null
        /// is returned on IOException or timeout.
        /// </summary>
        public string GetFileAsStringExplicit(string fullPath)
        {
            var fileName = Path.GetFileName(fullPath);
            if (_mutex.WaitOne(_timeout))
            {
                string result = null;
                try
                {
                    // If a byte read already cached this path, that entry is reused rather than
                    // read again as text.
                    if(!_cacheProvider.IsCached(fullPath, CacheClassification.File))
                    {
                        Log.Verbose("FileController.GetFileAsStringExplicit: Fetching " + fileName + " from fileSystem");
                        _cacheProvider.Set(fullPath, new CachedFile(File.ReadAllText(fullPath, Encoding.UTF8)), _cacheProvider.ThirtySeconds, CacheClassification.File);
                    }
                    return _cacheProvider.Get<CachedFile>(fullPath, CacheClassification.File).FileAsString;
                }
                catch (IOException ex)
                {
                    Log.Verbose(ex, "FileController.GetFileAsStringExplicit: caught exception " + fileName + ", doesnt exist");
                }
                finally
                {
                    _mutex.ReleaseMutex();
                }
                return result;
            }
            else
            {
                Log.Verbose("FileController.GetFileAsStringExplicit: has timed out while requesting getting File " + fileName);
                return null;
            }
        }

        public string GetFileAsString(string fileName)
        {
            var fullPath = GetFullFilePath(fileName);
            return GetFileAsStringExplicit(fullPath);
        }

        /// <summary>
        /// Copies over any existing destination. A blank destination or a missing source never
        /// reaches WaitOne, because the conditions short-circuit; it falls through to the timed-out
        /// log and returns false. Exists takes and releases the lock separately before this wait.
        /// </summary>
        public bool CopyExplicit(string sourcePath, string destinationPath)
        {
            var fileName = Path.GetFileName(sourcePath);
            if (!string.IsNullOrWhiteSpace(destinationPath) && Exists(sourcePath) && _mutex.WaitOne(_timeout))
            {
                var result = false;
                try
                {
                    Log.Verbose("FileController.CopyExplicit: Copy for File " + fileName + " to " + destinationPath);
                    // The third argument allows overwriting; without it File.Copy throws
                    // IOException when destinationPath exists.
                    File.Copy(sourcePath, destinationPath, true);
                    result = true;
                }
                catch (UnauthorizedAccessException e)
                {
                    // This check runs while the lock is still held; because the owning thread can
                    // take the mutex again, ExistsExplicit does not wait on itself.
                    if (ExistsExplicit(destinationPath))
                    {
                        // File was copied by another thread
                        // Since mutex should protect partial writes, assume that this was a unique opening
                        // of a different file with the same name. i.e. not copying to the same location and not re-opening
                        // This method is used for moving completed files from temp to user storage
                        return true;
                    }

                    Log.Error(e, "FileController.CopyExplicit: caught UnauthorizedAccessException exception " + fileName + ", couldn't Copy to " + destinationPath + " file");
                    // When the destination is absent the exception is rethrown, and finally
                    // releases the lock first.
                    throw;
                }
                catch (IOException ex)
                {
                    // An IOException is logged and reported as false instead of rethrown.
                    Log.Error(ex, "FileController.CopyExplicit: caught IOException exception " + fileName + ", couldn't Copy to " + destinationPath + " file");
                }
                finally
                {
                    _mutex.ReleaseMutex();
                }
                return result;
            }
            else
            {
                Log.Verbose("FileController.CopyExplicit: has timed out while requesting copy File " + fileName);
                return false;
            }
        }

        /// <summary>
        /// fileName is resolved under the documents folder, while destinationPath is used as given.
        /// </summary>
        public bool Copy(string fileName, string destinationPath)
        {
            return CopyExplicit(GetFullFilePath(fileName), destinationPath);
        }

        public bool StartFileStream(string fileName)
        {
            return StartFileStreamExplicit(GetFullFilePath(fileName));
        }
        /// <summary>
        /// On success the lock is left held and fileStream is open. The caller must write with
        /// SaveToFileStreamFromBytes and then call EndFileStream on the same thread to release it.
        /// Until then, every locked operation on another thread times out.
        /// </summary>
        public bool StartFileStreamExplicit(string fullPath)
        {
            var fileName = Path.GetFileName(fullPath);
            //This operation will be followed soon by saving a byte[] to the stream
            if (_mutex.WaitOne(_timeout))
            {
                try
                {
                    Log.Verbose("FileController.StartFileStream: beginning filestream for File " + fileName);
                    // FileMode.Create truncates an existing file or creates a new one, so the old
                    // contents are gone once this succeeds.
                    fileStream = new FileStream(fullPath, FileMode.Create, FileAccess.Write);
                    // The cached copy is dropped because the file on disk is about to change.
                    RemoveCachedFile(fullPath);
                    return true;
                }
                catch (IOException ex)
                {
                    Log.Error(ex, "FileController.StartFileStream: caught exception " + fileName + ", couldn't OpenOrCreate file");
                    // The lock is released only on the failure paths, since on success it is
                    // handed over to EndFileStream.
                    _mutex.ReleaseMutex();
                }
                catch (UnauthorizedAccessException)
                {
                    _mutex.ReleaseMutex();
                    throw;
                }
            }
            // Also reached after an IOException, with the lock then released and no stream open.
            Log.Verbose("FileController.StartFileStream: has timed out while requesting starting filestream File " + fileName);
            return false;
        }

        /// <summary>
        /// Writes one chunk to the open stream without taking the lock itself; it relies on the
        /// caller holding the lock between StartFileStream and EndFileStream. fileName is used only
        /// in log messages. Null or empty content, or no writable stream, returns false.
        /// </summary>
        public bool SaveToFileStreamFromBytes(string fileName, byte[] content)
        {
            if (content?.Length > 0 && fileStream?.CanWrite == true)
            {
                try
                {
                    fileStream.Write(content, 0, content.Length);
                    return true;
                }
                catch (IOException ex)
                {
                    Log.Error(ex, $"FileController.SavePartialFileFromBytes: caught exception {fileName}, couldn't write {content.Length} bytes to file");
                }
            }
            Log.Verbose($"FileController.SaveToFileStreamFromBytes: Can't write to filestream byte Length {content?.Length} filestream.CanWrite {fileStream?.CanWrite} for File {fileName}");
            return false;
        }

        /// <summary>
        /// Must follow a successful StartFileStream on the same thread, because Mutex.ReleaseMutex
        /// throws when the calling thread does not own the lock. Closing the FileStream flushes the
        /// written bytes, and fileName only appears in the log.
        /// </summary>
        public void EndFileStream(string fileName)
        {
            Log.Verbose("FileController.EndFileStream: Completed filestream for File " + fileName);
            fileStream?.Close();
            fileStream = null;
            _mutex.ReleaseMutex();          
        }

        /// <summary>
        /// fileName is resolved under the documents folder before delegating.
        /// </summary>
        public bool SaveStreamAsFile(string fileName, Stream inputStream)
        {
            var fullPath = GetFullFilePath(fileName);
            return SaveStreamAsFileExplicit(fullPath, inputStream);
        }

        /// <summary>
        /// Creates the target folder if needed, opens the file through StartFileStream and copies
        /// inputStream into it. When the stream was started, finally ends it whatever happened.
        /// </summary>
        public bool SaveStreamAsFileExplicit(string fullPath, Stream inputStream)
        {
            //This method might add fairly substantial processing time as the wait is until the file is completely saved, 
            //or IO/Access is disucovered to be an issue
            var started = false;
            try
            {
                var info = new DirectoryInfo(Path.GetDirectoryName(fullPath));
                if (!info.Exists)
                {
                    info.Create();
                }
                // StartFileStream runs the path through GetFullFilePath, where Path.Combine
                // returns its second argument unchanged when it is rooted, so an absolute fullPath
                // is opened as given.
                started = StartFileStream(fullPath);
                if (started)
                {
                    // CopyTo reads inputStream from its current position to the end.
                    inputStream.CopyTo(fileStream);
                    // Returns true only when the stream was started and the copy completed.
                    return true;
                }

            }
            catch (FileNotFoundException fnfex)
            {
                // FileNotFoundException is caught ahead of IOException because it derives from it;
                // a broader catch placed first would make this one unreachable.
                Log.Error(fnfex, "FileController.SaveStreamAsFile: caught Filenotfound exception " + fullPath + ", couldn't find the file to write to");
            }
            catch (UnauthorizedAccessException uaex)
            {
                Log.Error(uaex, "FileController.SaveStreamAsFile: caught access exception " + fullPath + ", couldn't access the path to write the stream to file");
            }
            catch (IOException ex)
            {
                Log.Error(ex, "FileController.SaveStreamAsFile: caught exception " + fullPath + ", couldn't write stream to file");
            }
            finally
            {
                // Runs only when the start succeeded and the lock is held.
                if (started)
                {
                    // EndFileStream closes the stream and releases the lock taken by
                    // StartFileStream, including when CopyTo threw.
                    EndFileStream(fullPath);
                }
            }
            // This line is also reached after a caught exception, not only on timeout.
            Log.Verbose("FileController.SaveStreamAsFile: has timed out while saving stream File " + fullPath);
            return false;
        }

        /// <summary>
        /// Null or empty content returns false without waiting for the lock. The path is built
        /// three times from the same fileName, and each call yields the same full path.
        /// </summary>
        public bool SaveFileFromBytes(string fileName, byte[] content)
        {
            if (content?.Length > 0)
            {
                if (_mutex.WaitOne(_timeout))
                {
                    try
                    {

                        // The directory comes from the full path under the documents folder, where
                        // the file is written.
                        var directory = Path.GetDirectoryName(GetFullFilePath(fileName));

                        if(!string.IsNullOrEmpty(directory))
                        {
                            DirectoryInfo info = new DirectoryInfo(directory);
                            // A missing folder is created first, because File.WriteAllBytes does
                            // not create folders.
                            if (!info.Exists)
                            {
                                info.Create();
                            }
                        }
                       
                        Log.Verbose("FileController.SaveFileFromBytes: Saving " + fileName + " to fileSystem");
                        File.WriteAllBytes(
                            GetFullFilePath(fileName),
                            content);
                        // Dropping the cached entry after the write makes the next read return the
                        // new contents instead of a stale copy kept for up to thirty seconds.
                        RemoveCachedFile(GetFullFilePath(fileName));
                    }
                    catch (IOException ex)
                    {
                        Log.Error(ex, $"FileController.SaveFileFromBytes: caught exception {fileName}, couldn't write {content.Length} bytes to file");
                        // Returning inside catch still runs finally, so the lock is released on
                        // this path too.
                        return false;
                    }
                    finally
                    {
                        _mutex.ReleaseMutex();
                    }
                    // True once the write completed.
                    return true;
                }

            }
            Log.Verbose("FileController.SaveFileFromBytes: has timed out while saving File " + fileName);
            return false;
        }

        /// <summary>
        /// Writes UTF-8 and overwrites any existing file; the cached copy of that path is
        /// removed.
        /// </summary>
        public bool SaveFileFromString(string fileName, string content)
        {
            // Null or empty content returns false. Unlike SaveFileFromBytes this does not create a
            // missing folder; the resulting DirectoryNotFoundException is an IOException, so it is
            // logged and reported as false.
            if (!string.IsNullOrEmpty(content))
            {
                if (_mutex.WaitOne(_timeout))
                {
                    try
                    {
                        Log.Verbose("FileController.SaveFileFromString: Saving " + fileName + " to fileSystem");
                        File.WriteAllText(
                            GetFullFilePath(fileName),
                            content,
                            Encoding.UTF8);
                        RemoveCachedFile(GetFullFilePath(fileName));
                    }
                    catch (IOException ex)
                    {
                        Log.Error(ex, $"FileController.SaveFileFromString: caught exception {fileName}, couldn't write {content.Length} characters to file");
                        return false;
                    }
                    finally
                    {
                        _mutex.ReleaseMutex();
                    }
                    // True once the write completed.
                    return true;
                }
            }
            Log.Verbose("FileController.SaveFileFromString: has timed out while saving File " + fileName);
            return false;
        }

        /// <summary>
        /// File.Delete does not throw when the file itself does not exist, so deleting a missing
        /// file still returns true. A null or empty path returns false without taking the lock.
        /// </summary>
        public bool DeleteExplicit(string filePath)
        {
            if (!string.IsNullOrEmpty(filePath))
            {
                var fileName = Path.GetFileName(filePath);
                if (_mutex.WaitOne(_timeout))
                {
                    try
                    {
                        Log.Verbose("FileController.Delete: Deleting " + filePath + " from fileSystem");

                        File.Delete(filePath);

                        // The cache is checked by full path, matching how reads cache it.
                        RemoveCachedFile(filePath);
                    }
                    catch (IOException ex)
                    {
                        Log.Error(ex, "FileController.DeleteExplicit: caught exception, couldn't delete " + filePath + " from fileSystem");
                        return false;
                    }
                    finally
                    {
                        _mutex.ReleaseMutex();
                    }
                    // True once the delete completed.
                    return true;
                }
            }
            Log.Verbose("FileController.Delete: has timed out while deleting File " + filePath);
            return false;
        }

        /// <summary>
        /// fileName is resolved under the documents folder.
        /// </summary>
        public bool Delete(string fileName)
        {
            return DeleteExplicit(GetFullFilePath(fileName));
        }

        /// <summary>
        /// Lists top-level files in the documents folder that match the search pattern, deletes
        /// each one not matched by an exclusion, and returns the names actually deleted. An
        /// IOException while listing, or a lock timeout, gives an empty list.
        /// </summary>
        public List<string> DeleteWithExclusions(string fileNamePattern, List<string> exclusions, bool partialMatch = false)
        {
            var result = new List<string>();
            if (_mutex.WaitOne(_timeout))
            {
                // Needs to be lifted off enumerable before mutex release
                IEnumerable<string> files = null;

                try
                {
                    files = Directory.GetFiles(GetFullPath(), fileNamePattern).Select(Path.GetFileName);
                }
                catch (IOException ex)
                {
                    Log.Error(ex, $"FileController.DeleteWithExclusions: caught exception, fileNamePattern: {fileNamePattern} with {exclusions?.Count ?? 0} exclusions, partialMatch:{partialMatch}");
                }
                finally
                {
                    // The lock is released before deleting because each Delete call takes it again
                    // for its own file.
                    _mutex.ReleaseMutex();
                }

                if (files != null)
                {
                    if (files.Any())
                    {
                        // Except compares names through CachedFileNameComparer with the
                        // partialMatch flag, and it also drops duplicate names. exclusions must be
                        // non-null here, since Except throws on a null second sequence.
                        foreach (var file in files.Except(exclusions, new DownloadFile.CachedFileNameComparer(partialMatch)))
                        {
                            // Names are bare file names, so Delete resolves each one back under
                            // the documents folder; a failed delete is left out of the result.
                            if (Delete(file))
                            {
                                result.Add(file);
                            }
                        }
                    }
                }
            }

            return result;
        }
        

        /// <summary>
        /// Moves a file within the documents folder, replacing any file already named renameTo. It
        /// returns false without moving when renameTo is blank, equals fileName, or the source is
        /// absent.
        /// </summary>
        public bool Rename(string fileName, string renameTo)
        {
            if (!string.IsNullOrWhiteSpace(renameTo) && !fileName.Equals(renameTo) && Exists(fileName))
            {
                var fullRenameToPath = GetFullFilePath(renameTo);
                // Exists passes the already full path through GetFullFilePath, where Path.Combine
                // keeps a rooted path unchanged.
                if (Exists(fullRenameToPath))
                {
                    // File.Move throws when the destination exists, so an existing target is
                    // deleted first. That delete takes and releases the lock on its own before
                    // this method waits for it.
                    DeleteExplicit(fullRenameToPath);
                }

                if (_mutex.WaitOne(_timeout))
                {
                    var result = false;
                    try
                    {
                        Log.Verbose("FileController.Rename: for File " + fileName + " to " + renameTo);
                        var oldFilePath = GetFullFilePath(fileName);
                        File.Move(oldFilePath, fullRenameToPath);
                        // The cache is updated for the old and new full paths only after the move
                        // has succeeded.
                        _cacheProvider.SwapItems(oldFilePath, fullRenameToPath, CacheClassification.File);
                        result = true;
                    }
                    catch (IOException ex)
                    {
                        // Only IOException is caught here; result stays false and finally still
                        // releases the lock.
                        Log.Error(ex, "FileController.Rename: caught exception " + fileName + ", couldn't Move file to " + renameTo);
                    }
                    finally
                    {
                        _mutex.ReleaseMutex();
                    }
                    return result;
                }
            }
            Log.Verbose("FileController.Rename: has timed out or wasent needed during rename for File " + fileName + " to " + renameTo);
            return false;
        }

        /// <summary>
        /// False covers a missing file, an empty path, a timeout and an IOException alike, so
        /// callers cannot tell these apart.
        /// </summary>
        public bool ExistsExplicit(string filePath)
        {
            if (!string.IsNullOrEmpty(filePath) && _mutex.WaitOne(_timeout))
            {
                var exists = false;
                try
                {
                    exists = File.Exists(filePath);
                }
                catch (IOException ex)
                {
                    Log.Error(ex, "FileController.ExistsExplicit: caught exception, couldn't verify if " + filePath + " exists");
                }
                finally
                {
                    _mutex.ReleaseMutex();
                }
                return exists;
            }
            else
            {
                Log.Verbose("FileController.ExistsExplicit: has timed out while for checking if exists File " + filePath);
                return false;
            }
        }

        public bool Exists(string fileName)
        {
            return ExistsExplicit(GetFullFilePath(fileName));
        }

        /// <summary>
        /// DateTime.MinValue is returned for an empty name, a timeout or an IOException.
        /// </summary>
        public DateTime GetModified(string fileName)
        {
            var modified = DateTime.MinValue;
            if (!string.IsNullOrEmpty(fileName) && _mutex.WaitOne(_timeout))
            {
                try
                {
                    Log.Verbose("FileController.GetModified: Getting Last Modified time for " + fileName);
                    // GetLastWriteTime reports local time.
                    modified = File.GetLastWriteTime(GetFullFilePath(fileName));
                }
                catch (IOException ex)
                {
                    Log.Error(ex, "FileController.GetModified: caught exception, couldn't get modified date of " + fileName);
                }
                finally
                {
                    _mutex.ReleaseMutex();
                }
                return modified;
            }
            else
            {
                Log.Verbose("FileController.GetModified: has timed out while for fetching Modified date of File " + fileName);
                return modified;
            }
        }
        /// <summary>
        /// Failures and timeouts are only logged, so the caller gets no signal either way.
        /// </summary>
        public void SetModified(string fileName, DateTime modified)
        {
            if (!string.IsNullOrEmpty(fileName) && _mutex.WaitOne(_timeout))
            {
                try
                {
                    Log.Verbose($"FileController.SetModified: Updating Last Modified time for {fileName} to {modified}");
                    File.SetLastWriteTime(GetFullFilePath(fileName), modified);
                }
                catch (IOException ex)
                {
                    Log.Error(ex, $"FileController.SetModified: caught exception, couldn't set modified date of {fileName} to {modified}");
                }
                finally
                {
                    _mutex.ReleaseMutex();
                }
            }
            else
            {
                Log.Verbose("FileController.SetModified: has timed out while for setting Modified date of File " + fileName);
            }
        }

        /// <summary>
        /// Free space comes from the IFileService registered in the container, not from this class.
        /// The comparison is strict, so space exactly equal to bytes returns false.
        /// </summary>
        public bool HasSpaceForBytes(long bytes)
        {
            return ServiceFactory.Resolve<IFileService>().GetAvailableFreeSpace() > bytes;
        }
       
        /// <summary>
        /// The name is first combined with the documents folder, which does not change its
        /// extension; a null name gives an empty string.
        /// </summary>
        public string GetFileExtension(string fileName)
        {
            return fileName != null ?
                GetFileExtensionExplicit(
                    GetFullFilePath(fileName))
                : string.Empty;
        }

        /// <summary>
        /// A null name gives an empty string; otherwise the folder prefix is added and then
        /// stripped again along with the extension.
        /// </summary>
        public string GetFileNameWithoutExtension(string fileName)
        {
            return fileName != null ?
                GetFileNameWithoutExtensionExplicit(
                    GetFullFilePath(fileName))
                : string.Empty;
        }

        public string GetFileExtensionExplicit(string path)
        {
            return Path.GetExtension(path) ?? string.Empty;
        }

        public string GetFileNameWithoutExtensionExplicit(string path)
        {
            return Path.GetFileNameWithoutExtension(path) ?? string.Empty;
        }

        public string GetFileNameExplicit(string path)
        {
            return Path.GetFileName(path) ?? string.Empty;
        }

        /// <summary>
        /// Every non-Explicit method builds its path here. Path.Combine returns fileName itself
        /// when it is rooted, so passing a full path yields that path unchanged.
        /// </summary>
        public string GetFullFilePath(string fileName)
        {
            return Path.Combine(GetFullPath(), fileName);
        }

        /// <summary>
        /// Path.GetRandomFileName returns eight characters, a dot and three more. Removing the dot
        /// leaves 11 characters, so GetRandomFileName("img") gives "img" followed by 11 random
        /// characters.
        /// </summary>
        public string GetRandomFileName(string startsWith = "")
        {
            return startsWith + Path.GetRandomFileName().Replace(".", string.Empty);
        }

        /// <summary>
        /// Returns true only for a name with no invalid file-name characters and a non-empty
        /// extension. For example, "dir/report.pdf" reduces to "report.pdf" with ".pdf" and passes,
        /// while "report" has no extension and fails.
        /// </summary>
        public bool ContainsFileName(string fileName)
        {
            var result = false;
            if (!string.IsNullOrEmpty(fileName))
            {
                var fileNameExplicit = GetFileNameExplicit(fileName);
                if (fileNameExplicit != null && 
                    fileNameExplicit.IndexOfAny(Path.GetInvalidFileNameChars()) == -1 && 
                    GetFileExtensionExplicit(fileNameExplicit).Length > 0)
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// The default limit of 3145728 is 3 × 1024 × 1024 bytes, and the file must be non-empty
        /// and strictly smaller than the limit. The whole file is read and cached to measure it, so
        /// an unreadable file or a lock timeout returns false.
        /// </summary>
        public bool CheckDocumentForSize(string filePath, int fileSize = 3145728)
        {
            var result = false;
            var fileBytes = GetFileAsBytesExplicit(filePath);
            if (fileBytes?.Length > 0 && fileBytes.Length < fileSize)
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Every name-based method resolves under this folder, the current user's MyDocuments
        /// special folder.
        /// </summary>
        public string GetFullPath()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
        }

        /// <summary>
        /// Returns the shared CommonDocuments folder instead; no other method in this class calls
        /// it.
        /// </summary>
        public string GetDocumentsPath()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments);
        }

        /// <summary>
        /// Drops the cached copy of a file, keyed by its full path as reads cache it, so the next
        /// read comes from the file system.
        /// </summary>
        void RemoveCachedFile(string fullPath)
        {
            // IsCached is checked first so Remove is only called for a key that is present.
            if (_cacheProvider.IsCached(fullPath, CacheClassification.File))
            {
                _cacheProvider.Remove(fullPath, CacheClassification.File, CacheEvictionReason.Removed);
            }
        }

        /// <summary>
        /// The mutex is static and shared with every other instance; only the file cache is
        /// cleared here.
        /// </summary>
        ~FileService()
        {
	        // The provider is resolved from the container at finalization, as with every other use
	        // of it.
	        _cacheProvider.ClearCache(CacheClassification.File, CacheEvictionReason.Removed);
	    }
    }
}
