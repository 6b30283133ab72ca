using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using NLog;
using System.Linq;
namespace Ranorex.Core.Blob
{
    /// <summary>
    /// Basic file-based page-oriented blob store.
    /// </summary>
    /// <remarks>
    /// This class is not thread-safe.
    /// </remarks>
    public sealed class BlobStore : IDisposable
    {
        // NOTE: This class allows the client to hold open multiple handles to the same file. However,
        //       we do use a mutex. This works as designed in .NET, but keep in mind that a mutex protects
        //       a thread, not an object/handle. That is, we can use only a single BlobStore object per file
        //       per process. If the client requires another BlobStore object to the same file, the mutex
        //       must be changed!
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        private const int PageSize = 512;
        private const int EntrySize = 32;
        private const int MasterIndexSize = 16;
        private const int MasterBitMapSize = 8;
        private const int ReservedIndexArea = 18;

        /// <summary>
        /// Null entry G_0 - reserved for file detection
        /// </summary>
        private static readonly byte[] NullEntry = new Guid("00000000000000000000000000000000").ToByteArray();

        /// <summary>
        ///  G_0 - reserved for file detection
        /// </summary>
        private static readonly byte[] MagicRef = new Guid("0f1726b9e71c44319b8f54f65e599521").ToByteArray();

        /// <summary>
        /// G_1 - index page end reserved
        /// </summary>
        private static readonly byte[] IndexRef = new Guid("b7949bac17eb47339fb395924f71fa85").ToByteArray();

        /// <summary>
        /// G_1 - bit map reserved in master index
        /// </summary>
        private static readonly byte[] BitMapRef = new Guid("667760ea3803443f8bb37596ddeac7f7").ToByteArray();

        /// <summary>
        /// Buffer size of .NET stream object.
        /// </summary>
        private const int StreamBufferSize = 65536;

        private readonly string fileName;
        private readonly bool createNew;
        private readonly object sync = new object();
        private int refCnt;
        private FileStream stream;
        private Mutex streamLock;
        private readonly byte[] tmpPage = new byte[PageSize];
        private byte[] entryFindBuf;
        private byte[] entryAppendBuf;
        private byte[] bitmapCache;

        // used as optimization
        private readonly byte[] masterIndexHeaderBuf = new byte[PageSize];

        /// <summary>
        /// Opens or creates the specified file.
        /// </summary>
        /// <param name="fileName">Full path to file.</param>
        /// <param name="createIfNotFound">If <paramref name="createIfNotFound"/> the file
        /// is created if it does not exist.</param>
        public BlobStore(string fileName, bool createIfNotFound)
        {
            this.fileName = fileName;
            createNew = createIfNotFound;
        }

        /// <summary>
        /// The associated file name.
        /// </summary>
        public string FileName { get { return fileName; } }

        public struct EntryInfo
        {
            public byte[] Guid { get; set; }
            public int StartPage { get; set; }
            public int BlobLen { get; set; }
        }
        private struct ItemEntryInfo
        {
            public byte[] Guid;
            public int StartPage;
            public int BlobLen;
            public int IndexStartPage;
            public byte[] IndexPages;
            public int Entry;
        }

        /// <summary>
        /// Looks up the specified blob by key (a 128 bit guid).
        /// </summary>
        public bool TryGet(Guid key, out byte[] value)
        {
            // CornerCase: User might have inserted key with GUID.Empty that is reserved for local usage. 
            if (key.Equals(Guid.Empty))
                throw new ArgumentException("Key cannot be Null GUID.");

            lock (sync)
            {
                try
                {
                    BeginUpdate(true);
                    // find index page of blob

                    byte[] guid = key.ToByteArray();

                    ItemEntryInfo info;
                    if (TryFindEntry(guid, out info))
                    {
                        // read blob data
                        value = ReadRegion(info.StartPage * (long)PageSize, info.BlobLen);
                        return true;
                    }
                    else
                    {
                        value = null;
                        return false;
                    }
                }
                finally
                {
                    EndUpdate();
                }
            }
        }

        /// <summary>
        /// Checks if the blob with the supplied key is defined.
        /// </summary>
        public bool Contains(Guid key)
        {
            // CornerCase: User might have inserted key with GUID.Empty that is reserved for local usage. 
            if (key.Equals(Guid.Empty))
                throw new ArgumentException("Key cannot be Null GUID.");

            lock (sync)
            {
                try
                {
                    BeginUpdate(true);

                    // find index page of blob
                    byte[] guid = key.ToByteArray();

                    ItemEntryInfo info;
                    return TryFindEntry(guid, out info);
                }
                finally
                {
                    EndUpdate();
                }
            }
        }

        public void Put(Guid key, byte[] blobData)
        {
            lock (sync)
            {
                try
                {
                    // CornerCase: User might have inserted key with GUID.Empty that is reserved for local usage. 
                    if (key.Equals(Guid.Empty))
                        throw new BlobStoreException("Empty GUID cannot be used a key.");

                    if (blobData == null) throw new ArgumentNullException("blobData");

                    BeginUpdate(false);

                    byte[] guid = key.ToByteArray();

                    // check if entry exists, which is currently an error
                    ItemEntryInfo existingItem;
                    if (TryFindEntry(guid, out existingItem))
                        throw new BlobStoreException("Put failed because key has already been inserted.");

                    bool isGrown = false;

                    int requiredPages = RequiredPagesFromBytes(blobData.Length);
                    while (true)
                    {
                        // try a few times to find free space
                        int pageNum, pageLen;
                        if (TryGetFreeRegion(blobData.Length, existingItem, out pageNum, out pageLen))
                        {
                            // reserve free region
                            WriteRegion(blobData, (pageNum * (long)PageSize), 0, blobData.Length);
                            int targetIndexStartPage;
                            byte[] targetIndexPages;
                            if (TryAppendItemRef(guid, existingItem, pageNum, blobData.Length,
                                                                        out targetIndexStartPage, out targetIndexPages))
                            {
                                WriteIndexPages(targetIndexPages, targetIndexStartPage);
                                break;
                            }
                            else { throw new BlobStoreException("Put failed because of an internal error. Failed to append item ref."); }
                        }
                        
                        // enough space so cannot fail
                        if (isGrown)
                            throw new BlobStoreException("Put failed because of an internal error. Failed to append item ref.");

                        // not enough space, so grow and retry to find a free region
                        int unused;
                        Grow(requiredPages, out unused); // that will increase the file size if needed
                        isGrown = true;
                        existingItem.IndexStartPage = -1; // reset cache
                    }
                }
                finally
                {
                    if (stream != null)
                        stream.Flush();
                    EndUpdate();
                }
            }
        }

        /// <summary>
        /// Removes the item with the specified key from the blob store.
        /// </summary>
        /// <param name="key">The key of the item to be removed.</param>
        /// <returns>True, if an item with the specified key has been removed, false if the key does not exist.</returns>
        public bool Remove(Guid key)
        {
            lock (sync)
            {
                try
                {
                    // CornerCase: User might have inserted key with GUID.Empty that is reserved for local usage. 
                    if (key.Equals(Guid.Empty))
                        throw new BlobStoreException("Empty GUID cannot be used a key.");

                    BeginUpdate(false);

                    // find index page of blob
                    byte[] guid = key.ToByteArray();
                    ItemEntryInfo info;
                    if (TryFindEntry(guid, out info))
                    {
                        FreeItemRef(info.IndexPages, info.Entry);
                        WriteIndexPages(info.IndexPages, info.IndexStartPage);
                        SetBitmapRegion(info.StartPage, RequiredPagesFromBytes(info.BlobLen), true);
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                finally
                {
                    if (stream != null)
                        stream.Flush();
                    EndUpdate();
                }
            }
        }

        /// <summary>
        /// Gets all blobs currently inside the blob store.
        /// </summary>
        /// <returns>List of entries.</returns>
        public List<EntryInfo> InternalGetAllEntries()
        {
            try
            {
                BeginUpdate(true);
                var tmpBuf = new byte[PageSize * MasterIndexSize];
                var datas = new List<EntryInfo>();
                // iteratively get all entries 
                var indexBlocks = new Stack<KeyValuePair<int, int>>();
                indexBlocks.Push(new KeyValuePair<int, int>(0, MasterIndexSize));
                while (indexBlocks.Count > 0)
                {
                    var idxBlk = indexBlocks.Pop();
                    int indexStartPage = idxBlk.Key;
                    int indexPages = idxBlk.Value;
                    var indexPageBuf = ReadIndexPages(tmpBuf, indexStartPage, indexPages);
                    var entries = indexPageBuf.Length / EntrySize;
                    // skip first entry because it is the index page header itself
                    for (var entry = 1; entry < entries; ++entry)
                    {
                        // skip empty
                        if (CompareGuidEntry(IndexRef, indexPageBuf, entry))
                            indexBlocks.Push(new KeyValuePair<int, int>(GetEntryRefOffset(indexPageBuf, entry), GetEntryRefLen(indexPageBuf, entry)));
                        else if (CompareGuidEntry(MagicRef, indexPageBuf, entry)
                            || CompareGuidEntry(BitMapRef, indexPageBuf, entry)
                            || CompareGuidEntry(NullEntry, indexPageBuf, entry)) { }
                        else
                            datas.Add(new EntryInfo
                            {
                                StartPage = GetEntryRefOffset(indexPageBuf, entry),
                                BlobLen = GetEntryRefLen(indexPageBuf, entry),
                                Guid = GetEntryGuid(indexPageBuf, entry)
                            });
                    }
                }

                return datas;
            }
            finally
            {
                EndUpdate();
            }
        }

        /// <summary>
        /// Gets all GUIDs currently inside the blob store.
        /// </summary>
        public IList<Guid> GetAllGuids()
        {
            lock (sync)
            {
                try
                {
                    BeginUpdate(true);
                    var tmpBuf = new byte[PageSize * MasterIndexSize];
                    var guids = new List<Guid>();

                    // iteratively get all entries 
                    var indexBlocks = new Stack<KeyValuePair<int, int>>();
                    indexBlocks.Push(new KeyValuePair<int, int>(0, MasterIndexSize));
                    while (indexBlocks.Count > 0)
                    {
                        var idxBlk = indexBlocks.Pop();
                        int indexStartPage = idxBlk.Key;
                        int indexPages = idxBlk.Value;
                        var indexPageBuf = ReadIndexPages(tmpBuf, indexStartPage, indexPages);
                        var entries = indexPageBuf.Length / EntrySize;
                        // skip first entry because it is the index page header itself
                        for (var entry = 1; entry < entries; ++entry)
                        {
                            // skip empty
                            if (CompareGuidEntry(IndexRef, indexPageBuf, entry))
                                indexBlocks.Push(new KeyValuePair<int, int>(GetEntryRefOffset(indexPageBuf, entry), GetEntryRefLen(indexPageBuf, entry)));
                            else if (CompareGuidEntry(MagicRef, indexPageBuf, entry)
                                || CompareGuidEntry(BitMapRef, indexPageBuf, entry)
                                || CompareGuidEntry(NullEntry, indexPageBuf, entry)) { } 
                            else guids.Add(new Guid(GetEntryGuid(indexPageBuf, entry)));
                        }
                    }

                    return guids;
                }
                finally
                {
                    EndUpdate();
                }
            }
        }

        public void CloneToFile(string newFileName)
        {
            lock (sync)
            {
                BlobStore newFile = null;
                if (File.Exists(newFileName))
                    throw new BlobStoreException("Target file name already exists.");

                try
                {

                    var tmpBuf = new byte[PageSize * MasterIndexSize];
                    newFile = new BlobStore(newFileName, true);

                    BeginUpdate(true);
                    newFile.BeginUpdate(false);
                    // iteratively get all entries 
                    var indexBlocks = new Stack<KeyValuePair<int, int>>();
                    indexBlocks.Push(new KeyValuePair<int, int>(0, MasterIndexSize));
                    while (indexBlocks.Count > 0)
                    {
                        var idxBlk = indexBlocks.Pop();
                        int indexStartPage = idxBlk.Key;
                        int indexPages = idxBlk.Value;
                        var indexPageBuf = ReadIndexPages(tmpBuf, indexStartPage, indexPages);
                        var entries = indexPageBuf.Length / EntrySize;
                        // skip first entry because it is the index page header itself
                        for (var entry = 1; entry < entries; ++entry)
                        {
                            if (CompareGuidEntry(IndexRef, indexPageBuf, entry))
                            {
                                indexBlocks.Push(new KeyValuePair<int, int>(GetEntryRefOffset(indexPageBuf, entry),
                                                                            GetEntryRefLen(indexPageBuf, entry)));
                            }
                            else if (CompareGuidEntry(MagicRef, indexPageBuf, entry)
                            || CompareGuidEntry(BitMapRef, indexPageBuf, entry)
                            || CompareGuidEntry(NullEntry, indexPageBuf, entry))
                            {
                                // skip
                            }
                            else
                            {
                                var guid = new Guid(GetEntryGuid(indexPageBuf, entry));
                                var page = ReadRegion(GetEntryRefOffset(indexPageBuf, entry) * (long)PageSize,
                                                        GetEntryRefLen(indexPageBuf, entry));
                                newFile.Put(guid, page);
                            }
                        }
                    }
                }
                finally
                {
                    if (newFile != null)
                    {
                        newFile.EndUpdate();
                        newFile.Dispose();
                    }
                    EndUpdate();
                }
            }
        }

        /// <summary>
        /// Retrieves the entry for a blob with the specified key. Raises a <see cref="BlobStoreException"/> if
        /// the key does not exist.
        /// </summary>
        /// <param name="key">Key of the blob to retrieve.</param>
        public byte[] Get(Guid key)
        {
            byte[] value;
            if (TryGet(key, out value)) return value;

            else throw new BlobStoreException("Key " + key.ToString() + " not found.");
        }

        /// <summary>
        /// Begins an atomic update. Opens the file if necessary. 
        /// </summary>
        /// <remarks>
        /// Call this method when you assume a updates and writes. If no writes or updates are requested, it is important
        /// to pass <paramref name="readOnly"/> so the stream can be opened in read-only mode.
        /// <paramref name="readOnly"/> does not determine exclusivity, i.e. you can open a single writer and multiple
        /// readers.
        /// </remarks>
        /// <param name="readOnly">If the client write access is needed.</param>
        public void BeginUpdate(bool readOnly)
        {
            lock (sync)
            {
                if (refCnt == 0)
                {
                    Open(readOnly);
                }
                refCnt++;
            }
        }

        /// <summary>
        /// Marks the end of a write/update or of reads. Closes the file if possible.
        /// </summary>
        /// <remarks>
        /// It is important to counter calls to <see cref="BeginUpdate"/> or an exception will be raised if the underlying
        /// file was closed.
        /// </remarks>
        public void EndUpdate()
        {
            lock (sync)
            {
                if (refCnt > 0) refCnt--;
                if (refCnt == 0)
                {
                    Close();
                }
            }
        }

        /// <summary>
        /// If the file did not exist at object creation, this method will create and initialize a valid file.
        /// </summary>
        /// <returns>True, if a new file has been created, false otherwise.</returns>
        public bool InitializeFile()
        {
            if (!createNew) return false;
            var ret = EnsureInitialized(false);
            Close();
            return ret;
        }

        #region Private methods
        private void Open(bool readOnly)
        {
            EnsureInitialized(readOnly);
        }

        private void EnsureStreamCreated(bool readOnly)
        {
            // if they are not available, the stream was not created yet
            bool ownsMutex = false;
            try
            {
                Close();  // always try to close 

                streamLock = new Mutex(false, Libs.StringTools2.FixName("BlobStore" + this.FileName));
                ownsMutex = streamLock.WaitOne();
                stream = new FileStream(fileName,
                                        createNew ? FileMode.OpenOrCreate : FileMode.Open,
                                        readOnly ? FileAccess.Read : FileAccess.ReadWrite,
                                        FileShare.Read,
                                        StreamBufferSize,
                                        FileOptions.RandomAccess);
            }
            catch (IOException ex)
            {
                // release lock if an exception was thrown.
                // otherwise the release has to be done in Close()
                if (ownsMutex)
                    streamLock.ReleaseMutex();
                throw new BlobStoreException("Failed to create file stream.", ex);
            }
            catch (Exception)
            {
                // release lock if an exception was thrown.
                if (ownsMutex)
                    streamLock.ReleaseMutex();
                throw;
            }
        }

        /// <summary>
        /// Ensures that the internal stream has been created and that the file has been correctly initialized.
        /// </summary>
        /// <returns>
        /// True, if the file has been initialized during this method. 
        /// False if the file has been already initialized. 
        /// The method might throw if the initialization failed, because the file is not empty but has not valid content.
        /// </returns>
        private bool EnsureInitialized(bool readOnly)
        {
            EnsureStreamCreated(readOnly);
            if (!CheckMasterIndexPage())
            {
                if (createNew && !readOnly)
                {
                    // the file is empty => create file content
                    // 1. create bit map
                    WriteBitMap(MasterIndexSize, MasterBitMapSize, 0, MasterIndexSize);
                    // 2. write master index page
                    WriteNewIndex(0, MasterIndexSize, false/*must not be, since bitmap yet incomplete*/);
                    byte[] masterIndex = ReadIndexPages(null, 0, MasterIndexSize);
                    SetEntryGuid(masterIndex, BitMapRef,  1);
                    SetEntryRefs(masterIndex, 1, MasterIndexSize, MasterBitMapSize);
                    WritePages(masterIndex, 0, MasterIndexSize);
                    stream.Flush();

                    return true;
                }
                throw new BlobStoreException("Cannot open file. Failed to read master index page. File may be corrupt.");
            }

            return false;
        }

        private void Close()
        {
            if (stream != null)
            {
                try
                {
                    stream.Flush();
                }
                catch (Exception ex)
                {
                    logger.Error(ex.ToString());
                }

                try
                {
                    stream.Close();
                }
                catch (Exception ex)
                {
                    logger.Error(ex.ToString());
                }

                try
                {
                    streamLock.ReleaseMutex();
                }
                catch (Exception ex)
                {
                    logger.Error(ex.ToString());
                }
            }
                
            stream = null;
            streamLock = null;
            entryAppendBuf = null;
            entryFindBuf = null;
            bitmapCache = null;
        }

        /// <summary>
        /// Checks if the current file has a valid master index page.
        /// </summary>
        /// <returns>False, if the file is empty. If the file is not empty, it must have a master index page.</returns>
        private bool CheckMasterIndexPage()
        {
            if (stream.Length >= PageSize)
            {
                // read initial page
                try
                {
                    ReadPage(tmpPage, 0);
                }
                catch (Exception ex)
                {
                    throw new BlobStoreException("Failed to read master index page. File may be corrupt.", ex);
                }

                // compare guid of first page with magic guid at pos 0

                if (CompareGuidEntry(MagicRef, tmpPage, 0))
                    return true;

                // error: first page is not a valid index page
                throw new BlobStoreException("Invalid master index page. File may be corrupt.");
            }
            // is empty
            return false;
        }

        private void WriteNewIndex(int startPage, int pages, bool updateBitmap)
        {
            var firstIndexPg = GetNewIndexPage(pages);
            WritePages(firstIndexPg, startPage, 1);
            if (updateBitmap) SetBitmapRegion(startPage, pages, false);


            // fill rest with zeros
            if (pages > 1)
            {
                var emptyIndexPgs = new byte[(pages - 1) * PageSize];
                WritePages(emptyIndexPgs, startPage + 1, pages - 1);
            }
        }

        private void WriteBitMap(int startPage, int pages, int masterIndexStartPage, int masterIndexPages)
        {
            var bitmap = new byte[PageSize * pages];
            BitMap.Set(bitmap, startPage, pages, true);
            BitMap.Set(bitmap, masterIndexStartPage, masterIndexPages, true);
            WritePages(bitmap, startPage, pages);
        }

        private int AppendAndWriteNewIndex(int parentIndexPage, ItemEntryInfo cachedItemEntryInfo, byte[] parentIndex, int entry)
        {
            var indexPageNum = parentIndex.Length / PageSize;
            // find free space
            int indexPage, unused;
            if (!TryGetFreeRegion(indexPageNum * PageSize, cachedItemEntryInfo, out indexPage, out unused))
            {
                Grow(indexPageNum, out indexPage);  // will resize file if needed
            }
            WriteNewIndex(indexPage, indexPageNum, true);
            // update parent index
            // 1. set GUID and update parent
            SetIndexRef(parentIndex, indexPage, indexPageNum, entry);
            WriteIndexPages(parentIndex, parentIndexPage);
            stream.Flush();  // always flush bitmaps when writing
            return indexPage;
        }

        private bool TryGetFreeRegion(int len, ItemEntryInfo cachedEntryInfo, out int blobStartPage, out int blobPageLen)
        {
            blobStartPage = -1;
            blobPageLen = -1;

            var masterIndexBuf = cachedEntryInfo.IndexStartPage != 0 
                                                    ? ReadIndexPages(masterIndexHeaderBuf, 0, 1) 
                                                    : cachedEntryInfo.IndexPages;

            if (CompareGuidEntry(BitMapRef, masterIndexBuf, 1))
            {
                var requiredPages = RequiredPagesFromBytes(len);
                var idx = FindAndReserveRegion(masterIndexBuf, 1, requiredPages);
                if (idx != -1)
                {
                    blobStartPage = idx;
                    blobPageLen = requiredPages;
                    return true;
                }
            }

            // no cached entry found
            return false;
        }

        private void SetBitmapRegion(int blobStartPage, int blobPages, bool free)
        {
            var masterIndexPage = ReadIndexPages(masterIndexHeaderBuf, 0, 1);
            if (CompareGuidEntry(BitMapRef, masterIndexPage, 1))
            {
                var pageNum = GetEntryRefOffset(masterIndexPage, 1);
                var pageLen = GetEntryRefLen(masterIndexPage, 1);
                var off = pageNum * (long)PageSize;
                var len = pageLen * PageSize;
                if (bitmapCache == null || bitmapCache.Length < len)
                    bitmapCache = new byte[len];
                var bitmap = ReadRegion(bitmapCache, off, len);
                int m, n;
                BitMap.Set(bitmap, blobStartPage, blobPages, !free, out m, out n);
                WriteRegion(bitmap, off + m, m, n);
            }
            else throw new BlobStoreException("Failed to read master bitmap.");
        }

        private int FindAndReserveRegion(byte[] index, int entry, int requiredPages)
        {
            var pageNum = GetEntryRefOffset(index, entry);
            var pageLen = GetEntryRefLen(index, entry);
            var off = pageNum * (long)PageSize;
            var len = pageLen * PageSize;
            if (bitmapCache == null || bitmapCache.Length < len)
                bitmapCache = new byte[len];
            var bitmap = ReadRegion(bitmapCache, off, len);
            var idx = BitMap.FindFree(bitmap, requiredPages);
            if (idx != -1)
            {
                int m, n;
                BitMap.Set(bitmap, idx, requiredPages, true, out m, out n);
                WriteRegion(bitmap, off + m, m, n);
            }

            return idx;
        }

        private bool TryFindEntry(byte[] guid, out ItemEntryInfo entryInfo)
        {
            entryInfo = new ItemEntryInfo();
            int iStartPg = 0;
            int iLen = MasterIndexSize;
            var hashPos = 0;
            while (iStartPg != -1)
            {
                // get index page
                var indexStartPg = iStartPg; // must be propagated
                if (entryFindBuf == null) entryFindBuf = new byte[PageSize * MasterIndexSize];
                var idxPage = ReadIndexPages(entryFindBuf, indexStartPg, iLen);
                // search index
                if (FindItemRef(idxPage, guid, indexStartPg, out entryInfo))
                {
                    return true;
                }
                // else check if next level is available
                // must check next BEFORE reservation of new entry !
                var next = NextIndexFromGuid(guid, hashPos++);
                if (CompareGuidEntry(IndexRef, idxPage, next))
                {
                    iStartPg = GetEntryRefOffset(idxPage, next);
                    iLen = GetEntryRefLen(idxPage, next);
                }
                else
                {
                    // error, cannot find free index!
                    return false;
                }
            }

            return false;
        }

        private bool TryAppendItemRef(byte[] guid, ItemEntryInfo cachedEntryInfo, int blobStartPage, int blobLen, 
                                        out int targetIndexStartPage, out byte[] targetIndexPages)
        {
            targetIndexStartPage = -1;
            targetIndexPages = null;
            int iStartPg = 0;
            int iLen = MasterIndexSize;
            var hashPos = 0;
            while (iStartPg != -1)
            {
                // get index page
                var indexStartPg = iStartPg; // must be propagated
                
                if (entryAppendBuf == null) entryAppendBuf = new byte[PageSize * MasterIndexSize];
                var idxPage = cachedEntryInfo.IndexStartPage == indexStartPg ? 
                                cachedEntryInfo.IndexPages : ReadIndexPages(entryAppendBuf, indexStartPg, iLen);
                
                if (AppendItemRef(idxPage, guid, blobStartPage, blobLen))
                {
                    targetIndexStartPage = indexStartPg;
                    targetIndexPages = idxPage;
                    return true;
                }

                // must check next BEFORE reservation of new entry !
                var next = NextIndexFromGuid(guid, hashPos++);

                // else check if next level is available
                if (CompareGuidEntry(IndexRef, idxPage, next))
                {
                    iStartPg = GetEntryRefOffset(idxPage, next);
                    iLen = GetEntryRefLen(idxPage, next);
                }
                else if (CompareGuidEntry(NullEntry, idxPage, next))
                {
                    // we have an empty entry so use it:
                    // possible scenarios:
                    // 1.) Blob store collision =>
                    // Append and write an new index page
                    // 2.) parent index collision =>
                    // non null-entries in parent exists => write new index page
                    iStartPg = AppendAndWriteNewIndex(indexStartPg, cachedEntryInfo, idxPage, next);
                }
                else
                {
                    throw new BlobStoreException("Internal error. Index reserved entry must point to index or null.");
                }
            }

            // error, cannot find free index!
            return false;
        }

        /// <summary>
        /// Finds the entry index that has been generated by hashing guid and index.
        /// </summary>
        /// <param name="indexPages">Indes page count.</param>
        private static int EntryFromGuid(byte[] guid, int hashPos, int indexPages)
        {
            return guid[hashPos] * guid[hashPos + 1] %
                   (indexPages * PageSize / EntrySize - ReservedIndexArea) + ReservedIndexArea;
        }

        /// <summary>
        /// Computes the index from two bytes of a guid..
        /// </summary>
        private static int NextIndexFromGuid(byte[] guid, int hashPos)
        {
            return guid[hashPos] * guid[hashPos + 1] % MasterIndexSize + 2;
        }

        /// <summary>
        /// Checks whether the guid equals the guid stored in the entry.
        /// </summary>
        private static bool CompareGuidEntry(byte[] guid, byte[] page, int entry)
        {
            int pos = 0;
            int entryStart = entry * EntrySize;
            while (pos < MasterIndexSize)
            {
                if (guid[pos++] != page[entryStart++]) return false;
            }
            return true;
        }

        private static int GetEntryRefOffset(byte[] page, int entry)
        {
            return BitConverter.ToInt32(page, entry * EntrySize + MasterIndexSize);
        }

        private static int GetEntryRefLen(byte[] page, int entry)
        {
            return BitConverter.ToInt32(page, entry * EntrySize + 20);
        }

        private static byte[] GetEntryGuid(byte[] pages, int entry)
        {
            var ret = new byte[MasterIndexSize];
            Array.Copy(pages, entry * EntrySize, ret, 0, MasterIndexSize);
            return ret;
        }

        private static void SetEntryRefs(byte[] page, int entry, int entryOffset, int entryLen)
        {
            var offsetBytes = BitConverter.GetBytes(entryOffset);
            var lenBytes = BitConverter.GetBytes(entryLen);
            var idx = entry * EntrySize;
            offsetBytes.CopyTo(page, idx + MasterIndexSize);
            lenBytes.CopyTo(page, idx + 20);
        }

        private static void SetEntryGuid(byte[] page, byte[] guid, int entry)
        {
            guid.CopyTo(page, entry * EntrySize);
        }

        private static void SetIndexRef(byte[] indexPages, int startPage, int pages, int entry)
        {
            // space must be free
            if (CompareGuidEntry(NullEntry, indexPages, entry))
            {
                SetEntryGuid(indexPages, IndexRef, entry);
                SetEntryRefs(indexPages, entry, startPage, pages);
            }
            else throw new BlobStoreException("Failed to append new index. Entry is already occupied.");
        }

        private static bool AppendItemRef(byte[] indexPages, byte[] guid, int startPage, int blobLen)
        {
            int entry = -1;
            // try all index combinations (hashing positions)
            for (var j = 0; j < MasterIndexSize - 2; ++j)
            {
                var i = EntryFromGuid(guid, j, indexPages.Length / PageSize);
                if (CompareGuidEntry(NullEntry, indexPages, i))
                {
                    entry = i;
                    break;
                }
            }

            if (entry != -1)
            {
                SetEntryGuid(indexPages, guid, entry);
                SetEntryRefs(indexPages, entry, startPage, blobLen);
                return true;
            }

            // table is FULL
            return false;
        }

        private static bool FindItemRef(byte[] indexPages, byte[] guid, int indexStartPage, out ItemEntryInfo entryInfo)
        {
            entryInfo = new ItemEntryInfo();
            var numEntries = indexPages.Length / PageSize;
            entryInfo.IndexStartPage = indexStartPage;
            entryInfo.IndexPages = indexPages;
            // try all index combinations (hashing positions)
            for (var j = 0; j < MasterIndexSize - 2; ++j)
            {
                var i = EntryFromGuid(guid, j, numEntries);
                if (CompareGuidEntry(guid, indexPages, i))
                {
                    entryInfo = new ItemEntryInfo {
                                            StartPage = GetEntryRefOffset(indexPages, i), 
                                            BlobLen = GetEntryRefLen(indexPages, i),
                                            Guid = guid,
                                            IndexStartPage = indexStartPage,
                                            IndexPages = indexPages,
                                            Entry = i
                                          };
                    return true;
                }
                // continue
            }

            // not found
            return false;
        }

        private static void FreeItemRef(byte[] indexPages, int entry)
        {
            if (CompareGuidEntry(NullEntry, indexPages, entry)
                  || CompareGuidEntry(IndexRef, indexPages, entry)
                  || CompareGuidEntry(BitMapRef, indexPages, entry))
                throw new BlobStoreException("Internal error. Cannot free special entry.");

            // mark entry as free
            SetEntryGuid(indexPages, NullEntry, entry);
        }


        private static int RequiredPagesFromBytes(long blobLen)
        {
            var mod = blobLen % PageSize > 0 || blobLen == 0 ? 1 : 0;
            return (int)(blobLen / PageSize) + mod;
        }

        private void ReadPage(byte[] buf, int pageNum)
        {
            // since the size of a master index page is always correct, we can skip checking the returned size
            if (stream == null) throw new InvalidOperationException("Invalid state.");
            var pos = stream.Position;
            var offPos = pageNum * (long)PageSize;
            if (pos != offPos) stream.Seek(offPos, SeekOrigin.Begin);
            stream.Read(buf, 0, PageSize);
        }

        private byte[] ReadIndexPages(byte[] buffer, int pageNum, int indexLen)
        {
            // since the size of a master index page is always correct, we can skip checking the returned size
            if (stream == null) throw new InvalidOperationException("Invalid state.");
            var pos = stream.Position;
            var offPos = pageNum * (long)PageSize;
            if (pos != offPos) stream.Seek(offPos, SeekOrigin.Begin);
            byte[] page;
            if (buffer != null && buffer.Length == PageSize * indexLen) page = buffer;
            else page = new byte[PageSize * indexLen];
            stream.Read(page, 0, indexLen * PageSize);
            if (GetEntryRefLen(page, 0) < indexLen)
                throw new BlobStoreException("Invalid index header len. File may be corrupt.");
            if (!CompareGuidEntry(MagicRef, page, 0))
                throw new BlobStoreException("Invalid index header signature. File may be corrupt.");
            return page;
        }

        private byte[] ReadRegion(long offset, int len)
        {
            if (stream == null) throw new InvalidOperationException("Invalid state.");
            if (stream.Position != offset) stream.Seek(offset, SeekOrigin.Begin);
            var ret = new byte[len];
            stream.Read(ret, 0, len);
            return ret;
        }

        private byte[] ReadRegion(byte[] buf, long offset, int len)
        {
            if (stream == null) throw new InvalidOperationException("Invalid state.");
            if (stream.Position != offset) stream.Seek(offset, SeekOrigin.Begin);
            stream.Read(buf, 0, len);
            return buf;
        }

        /// <param name="startPage">First page to write located.</param>
        private void WritePages(byte[] pages, int startPage, int pageNum)
        {
            if (stream == null) throw new BlobStoreException("Invalid state.");
            var pos = stream.Position;
            var offPos = startPage * (long)PageSize;
            if (pos != offPos) stream.Seek(offPos, SeekOrigin.Begin);
            stream.Write(pages, 0, PageSize * pageNum);
        }

        /// <param name="startPage">First page to write located.</param>
        private void WriteIndexPages(byte[] pages, int startPage)
        {
            if (stream == null) throw new BlobStoreException("Invalid state.");
            var pos = stream.Position;
            var offPos = startPage * (long)PageSize;
            if (pos != offPos) stream.Seek(offPos, SeekOrigin.Begin);
            stream.Write(pages, 0, pages.Length);
        }

        private void WriteRegion(byte[] buf, long offset, int srcStart, int len)
        {
            if (stream == null) throw new BlobStoreException("Invalid state.");
            if (stream.Position != offset) stream.Seek(offset, SeekOrigin.Begin);
            stream.Write(buf, srcStart, len);
        }

        private void Grow(int pages, out int startPage)
        {
            startPage = RequiredPagesFromBytes(stream.Length);
            var requiredPages = startPage + pages; // total pages required
            // ensure that the bitmap is big enough and grow if necessary
            // requiredPages must have free space
            int bitmapPage;
            byte[] bitmap;
            if (ReadMasterBitMapIfSmaller(requiredPages, out bitmapPage, out bitmap))
            {
                // remove old bitmap from bitmap
                BitMap.Set(bitmap, bitmapPage, bitmap.Length / PageSize, false);
                // new bigger bitmap
                var newBitMapPages = 2 * bitmap.Length / PageSize;
                while ((long)newBitMapPages * PageSize * 8 < (long)requiredPages + newBitMapPages)
                    newBitMapPages *= 2;
                var newBitmap = new byte[newBitMapPages * PageSize];
                Array.Copy(bitmap, newBitmap, bitmap.Length);
                // update bitmap allocation data
                BitMap.Set(newBitmap, requiredPages, newBitMapPages, true);
                // write new bitmap
                WritePages(newBitmap, requiredPages, newBitMapPages);
                // update master index page
                var masterIdxPage = ReadIndexPages(null, 0, 1);
                SetEntryRefs(masterIdxPage, 1, requiredPages, newBitMapPages);
                WriteIndexPages(masterIdxPage, 0);
                stream.Flush();
            }
        }

        /// <summary>
        /// Reads the master bitmap if it is smaller than the required pages.
        /// </summary>
        private bool ReadMasterBitMapIfSmaller(int totalPagesRequired, out int page, out byte[] bitmap)
        {
            ReadPage(tmpPage, 0);
            page = -1;
            bitmap = null;
            if (CompareGuidEntry(BitMapRef, tmpPage, 1))
            {
                var pageNum = GetEntryRefOffset(tmpPage, 1);
                var pageLen = GetEntryRefLen(tmpPage, 1);
                var off = pageNum * (long)PageSize;
                var len = pageLen * PageSize;
                if (totalPagesRequired > len * MasterBitMapSize)
                {
                    bitmap = ReadRegion(off, len);
                    page = (int)(off / PageSize);
                    return true;
                }
            }
            return false;
        }

        private static byte[] GetNewIndexPage(int indexLen)
        {
            var ret = new byte[PageSize];
            SetEntryGuid(ret, MagicRef, 0);
            SetEntryRefs(ret, 0, 0, indexLen);
            return ret;
        }
        #endregion

        #region IDisposable Members
        /// <summary>
        /// Frees up all resources.
        /// </summary>
        public void Dispose()
        {
            lock (sync)
            {
                Close();
            }
        }
        #endregion

        /// <summary>
        /// Retrieves the bitmap directly to facilitate debugging.
        /// </summary>
        public byte[] InternalGetBitmap()
        {
            var masterIndexPage = ReadIndexPages(masterIndexHeaderBuf, 0, 1);
            if (CompareGuidEntry(BitMapRef, masterIndexPage, 1))
            {
                return ReadRegion(GetEntryRefOffset(masterIndexPage, 1) * (long)PageSize, GetEntryRefLen(masterIndexPage, 1) * PageSize);
            }
            return null;
        }
    }

    [Serializable]
    public class BlobStoreException : Exception
    {
        public BlobStoreException()
        {
        }

        public BlobStoreException(string message) : base(message)
        {
        }

        public BlobStoreException(string message, Exception inner) : base(message, inner)
        {
        }

        protected BlobStoreException(
            SerializationInfo info,
            StreamingContext context) : base(info, context)
        {
        }
    }
}
