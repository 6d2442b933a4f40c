/*
 * Native queue items and the queue block are built and read by raw byte offsets.
 * CreatePostProcessingItem zeroes a 392-byte block, roots the item data, state, job, string and
 * tags objects in it, and copies the item data's fields in through LoadItemFields.
 * DestroyPostProcessingItem releases the job and frees those same slots. Items sit in a circular
 * doubly linked list with a self-linked sentinel head and a count. SetState writes an item's
 * state, driven by UpdateItemState, TryStartItem and FinishItem. CreatePostProcessingQueue nests
 * stage managers into a chain, and RunQueuePass starts it at the first.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// The queue's own item and list functions: an item block of 392 bytes (DESIGN 4) with its
/// gcroots at +8 (item data), +12 and +40 (managed state), +20 (job), +316 (string), +320 (tags).
/// </summary>
internal partial class Module1
{
    /// <summary>
    /// Allocation, zeroing and the final delete all use this size. The highest byte written in this
    /// file is the removed flag at +388, which fits inside the 392 bytes.
    /// </summary>
    private const uint ItemSize = 392u;

    /// <summary>
    /// The CStringW fields of the item that UpdateItemData reads, paired with the item data they
    /// come from when the host hands the item in.
    /// </summary>
    private static readonly int[] ItemStringOffsets = { 28, 112, 124, 128, 132, 136, 152, 156, 172, 180, 184, 288, 296, 300, 308, 332, 336, 352, 360, 96, 100 };

    /// <summary>
    /// The collection is 8 bytes, with the head pointer at +0 and the count at +4. The head is a
    /// sentinel whose next (+0) and previous (+4) both point back to itself, so an empty list has
    /// one node and a count of 0.
    /// </summary>
    internal static unsafe std.ItemCollection* CreateItemCollection()
    {
        std.ItemCollection* collection = (std.ItemCollection*)AllocateMemory(8u);
        std.ItemListNode* head = AllocateItemBlock(null, 1u);
        *(std.ItemListNode**)head = head;
        *(std.ItemListNode**)((byte*)head + 4) = head;
        *(std.ItemListNode**)collection = head;
        *(int*)((byte*)collection + 4) = 0;
        return collection;
    }

    /// <summary>
    /// The new node keeps the item pointer at +8. A two-int stack builder carries the node in its
    /// second slot, and LinkNodeBefore receives it together with the sentinel head. The count at +4
    /// then goes up by one.
    /// </summary>
    internal static unsafe void AppendItemNode(std.ItemCollection* collection, CPostProcessingItem* item)
    {
        std.ItemListNode* node = AllocateItemBlock(null, 1u);
        *(CPostProcessingItem**)((byte*)node + 8) = item;
        int* builder = stackalloc int[2];
        builder[1] = (int)node;
        LinkNodeBefore((std.ItemListNodeBuilder*)builder, *(std.ItemListNode**)collection);
        *(int*)((byte*)collection + 4) = *(int*)((byte*)collection + 4) + 1;
    }

    /// <summary>
    /// Splices the node out by joining its previous and next neighbours, frees the 12-byte node,
    /// and lowers the count. The item the node pointed to stays allocated, so the caller still owns
    /// it. The sentinel must not be passed, because the collection keeps pointing at the head.
    /// </summary>
    internal static unsafe void UnlinkItemNode(std.ItemCollection* collection, std.ItemListNode* node)
    {
        std.ItemListNode* next = *(std.ItemListNode**)node;
        std.ItemListNode* previous = *(std.ItemListNode**)((byte*)node + 4);
        *(std.ItemListNode**)previous = next;
        *(std.ItemListNode**)((byte*)next + 4) = previous;
        delete(node, 12u);
        *(int*)((byte*)collection + 4) = *(int*)((byte*)collection + 4) - 1;
    }

    [System.Security.SecuritySafeCritical]
    internal static unsafe CPostProcessingItem* CreatePostProcessingItem(TormeraItems.TormeraItemData data, TormeraItems.ManagedTormeraItemState state, IPostProcessingQueue.eItemSource source, PostProcessing.PPQJob job)
    {
        byte* item = (byte*)AllocateMemory(ItemSize);
        // Zeroing gives every handle and string slot a null start for the Free calls, and starts
        // every flag at 0, including the removed flag at +388.
        for (uint i = 0; i < ItemSize; i++)
        {
            item[i] = 0;
        }
        *(int*)(item + 8) = ((IntPtr)GCHandle.Alloc(data)).ToInt32();
        // One state object is rooted twice, at +12 and at +40. DestroyPostProcessingItem frees
        // each root separately.
        AssignItemState(InitItemState((ItemSlot*)(item + 12)), state);
        AssignItemState(InitItemState((ItemSlot*)(item + 40)), state);
        AssignJob(InitJob((gcroot_Job*)(item + 20)), job);
        AllocStringHandle((StringHandle*)(item + 316));
        SetTags(AllocTagsHandle((TagsHandle*)(item + 320)), new MediaManager.Tagging.TagsCollection());
        *(int*)(item + 32) = (int)source;
        // The unique id is a fresh GUID written as 32 hex digits with no hyphens. LoadItemFields
        // never writes +28, so the id survives the initial copy and the reload in FinishItem.
        AssignManagedString((ATL.FixedSizeHandle*)(item + 28), Guid.NewGuid().ToString("N"));
        LoadItemFields((CPostProcessingItem*)item, data);
        return (CPostProcessingItem*)item;
    }

    /// <summary>
    /// Fills the native fields and the meta file from the item data the host handed in, or that a
    /// finished job wrote, so that UpdateItemData gives them back unchanged.
    /// </summary>
    private static unsafe void LoadItemFields(CPostProcessingItem* this_, TormeraItems.TormeraItemData data)
    {
        byte* item = (byte*)this_;
        TormeraItems.ConverterData converter = data.converterData;
        TormeraItems.FileTagsData tags = data.fileTagsData;
        // AssignManagedString frees the slot's old buffer before it writes. A second call from
        // FinishItem therefore replaces each string, and a null or empty source field leaves its
        // slot null.
        AssignManagedString((ATL.FixedSizeHandle*)(item + 112), data.currentFilePath);
        AssignManagedString((ATL.FixedSizeHandle*)(item + 128), tags.FILETAGSDATA_pureTitle);
        AssignManagedString((ATL.FixedSizeHandle*)(item + 132), tags.FILETAGSDATA_titleSuffix);
        AssignManagedString((ATL.FixedSizeHandle*)(item + 136), tags.artist);
        AssignManagedString((ATL.FixedSizeHandle*)(item + 152), data.sourceName);
        AssignManagedString((ATL.FixedSizeHandle*)(item + 156), data.sourceUrl);
        AssignManagedString((ATL.FixedSizeHandle*)(item + 172), data.originalFileData.filePath);
        AssignManagedString((ATL.FixedSizeHandle*)(item + 180), converter.customOutputFolderPath);
        AssignManagedString((ATL.FixedSizeHandle*)(item + 184), converter.profileName);
        AssignManagedString((ATL.FixedSizeHandle*)(item + 288), data.originalFileData.desiredFilename);
        AssignManagedString((ATL.FixedSizeHandle*)(item + 296), data.searchData.clipUID);
        AssignManagedString((ATL.FixedSizeHandle*)(item + 300), data.searchData.resultXML);
        AssignManagedString((ATL.FixedSizeHandle*)(item + 308), data.browserTitle);
        AssignManagedString((ATL.FixedSizeHandle*)(item + 332), tags.serie);
        AssignManagedString((ATL.FixedSizeHandle*)(item + 336), tags.episode);
        AssignManagedString((ATL.FixedSizeHandle*)(item + 352), tags.tvNetworkName);
        AssignManagedString((ATL.FixedSizeHandle*)(item + 360), tags.subtitles);
        *(item + 116) = (byte)(data.hasVideo ? 1 : 0);
        *(item + 117) = (byte)(data.isMusic ? 1 : 0);
        *(item + 118) = (byte)(data.isReviewed ? 1 : 0);
        *(item + 168) = (byte)(converter.isAudioBook ? 1 : 0);
        *(item + 176) = (byte)(data.originalFileData.hasVideo ? 1 : 0);
        *(item + 177) = (byte)(data.originalFileData.isProtected ? 1 : 0);
        *(item + 178) = (byte)(converter.useCustomOutputFolder ? 1 : 0);
        *(item + 188) = (byte)(converter.automaticQuality ? 1 : 0);
        *(item + 189) = (byte)(converter.halveSizeUsed ? 1 : 0);
        *(int*)(item + 192) = converter.droppedFrames;
        *(int*)(item + 196) = converter.correctedFrames;
        *(int*)(item + 200) = converter.deliveredFrames;
        *(int*)(item + 204) = converter.recordingMethod;
        *(double*)(item + 208) = converter.conversionQualityPercent;
        *(int*)(item + 216) = converter.conversionResult;
        // Four capture error codes land at +220, +224, +228 and +232, ending just before
        // playerType at +236. captureErrors needs at least four entries.
        for (int i = 0; i < 4; i++)
        {
            *(int*)(item + 220 + i * 4) = converter.captureErrors[i];
        }
        *(int*)(item + 236) = converter.playerType;
        *(item + 292) = (byte)(data.searchData.isSubjectToCopyrigth ? 1 : 0);
        *(item + 293) = (byte)(data.searchData.isCriticalCopyright ? 1 : 0);
        *(item + 304) = (byte)(data.captureData.isStreamRecordingContinuous ? 1 : 0);
        *(item + 305) = (byte)(data.TaggingRequired ? 1 : 0);
        *(int*)(item + 340) = tags.seasonNr;
        *(int*)(item + 344) = tags.episodeNr;
        *(int*)(item + 356) = tags.movieType;
        *(item + 386) = (byte)(data.checkDuplicates ? 1 : 0);
        // The tag source URL goes to the string handle at +316, apart from the item data's
        // sourceUrl kept at +156.
        SetStringTarget((StringHandle*)(item + 316), tags.sourceUrl);
        // The TagsCollection created at +320 is updated in place rather than replaced. Any holder
        // of that same object sees the new values.
        MediaManager.Tagging.TagsCollection metaFile = GetTags((TagsHandle*)(item + 320));
        metaFile.Title = tags.FILETAGSDATA_pureTitle;
        metaFile.Artist = tags.artist;
        metaFile.AlbumArtist = tags.albumArtist;
        metaFile.Album = tags.album;
        metaFile.Genre = tags.genre;
        metaFile.TrackNumber = tags.trackNumber;
        metaFile.Year = tags.year;
        metaFile.Lyrics = tags.lyrics;
        // Negative durations clamp to zero. For example, -1 gives TimeSpan.Zero and 90000 ms gives
        // 1 minute 30 seconds.
        metaFile.Duration = TimeSpan.FromMilliseconds(Math.Max(0, tags.duration));
        metaFile.MovieDirectors = tags.directors;
        metaFile.MovieProducers = tags.producers;
        metaFile.MovieActors = tags.actors;
        metaFile.MovieWriters = tags.writers;
        metaFile.MovieStudio = tags.productionCompany;
        metaFile.MovieDescription = tags.movieDescription;
        metaFile.PrimaryPicturePath = tags.pictureFilePath;
        metaFile.TvNetworkName = tags.tvNetworkName;
    }

    [System.Security.SecurityCritical]
    internal static unsafe void DestroyPostProcessingItem(CPostProcessingItem* this_)
    {
        byte* item = (byte*)this_;
        // The job is released while its root still holds it; after FreeJob below it can no longer
        // be reached.
        PostProcessing.PPQJob job = GetJob((gcroot_Job*)(item + 20));
        if (null != job)
        {
            job.releaseJob();
        }
        FreeItemData((gcroot_ItemData*)(item + 8));
        FreeItemState((ItemSlot*)(item + 12));
        FreeItemState((ItemSlot*)(item + 40));
        FreeJob((gcroot_Job*)(item + 20));
        FreeStringHandle((StringHandle*)(item + 316));
        FreeTagsHandle((TagsHandle*)(item + 320));
        foreach (int offset in ItemStringOffsets)
        {
            FreeStringBuffer((ATL.WideStringBuffer*)(item + offset));
        }
        // The block is freed with the same size used to allocate it.
        delete(item, ItemSize);
    }

    /// <summary>
    /// Copies a managed string into a CStringW slot; null or empty leaves the slot empty.
    /// </summary>
    internal static unsafe void AssignManagedString(ATL.FixedSizeHandle* target, string value)
    {
        // Freeing the old buffer and then nulling the pointer means an empty value leaves a null
        // slot, not a pointer to freed memory.
        FreeStringBuffer((ATL.WideStringBuffer*)target);
        *(char**)target = null;
        if (!string.IsNullOrEmpty(value))
        {
            // Bytes are two per UTF-16 unit plus a terminator. For "abc" that is (3 + 1) * 2 = 8.
            char* buffer = (char*)AllocateMemory((uint)(value.Length + 1) * 2u);
            for (int i = 0; i < value.Length; i++)
            {
                buffer[i] = value[i];
            }
            buffer[value.Length] = '\0';
            *(char**)target = buffer;
        }
    }

    /// <summary>
    /// The managed state shows which stage's job the item is in while the stage processes it.
    /// </summary>
    internal static unsafe void BeginItemProcessing(CPostProcessingItem* item)
    {
        // The int at +36 is the job type that SetJobType writes at the start of the state block.
        // It is passed as the current job flags.
        SetCurrentJobFlags((CTormeraItemState*)((byte*)item + 36), *(int*)((byte*)item + 36));
    }

    /// <summary>
    /// An item with a job follows the job's state; one without a job moves one state a call. A
    /// waiting item whose job already runs or ended goes straight to Running, Finished or Failed.
    /// </summary>
    internal static unsafe void UpdateItemState(CPostProcessingItem* item)
    {
        PostProcessing.PPQJob job = GetJob((gcroot_Job*)((byte*)item + 20));
        IPostProcessingQueue.CJob.eStates state = (IPostProcessingQueue.CJob.eStates)(*(int*)((byte*)item + 104));
        // No job counts as a Finished job. A Running item without a job becomes Finished on the
        // next call, while a waiting one is queued first.
        PostProcessing.JobStateType jobState = null == job ? PostProcessing.JobStateType.Finished : job.getJobState();
        switch (state)
        {
            case IPostProcessingQueue.CJob.eStates.Waiting:
            case IPostProcessingQueue.CJob.eStates.Paused:
            case IPostProcessingQueue.CJob.eStates.Stopped:
                // A waiting, paused or stopped item with no job, or with an inactive job, moves to
                // Queued only. TryStartItem is what makes it Running.
                if (null == job || PostProcessing.JobStateType.Inactive == jobState)
                {
                    QueueItem(item);
                }
                else if (PostProcessing.JobStateType.StartPerformed == jobState)
                {
                    SetState(item, IPostProcessingQueue.CJob.eStates.Running, CPostProcessingItem.EStateChangeCause.None);
                }
                else
                {
                    // Any job state other than Inactive or StartPerformed falls into the Running
                    // checks. Finished, Failed or CouldNotBeStarted then take effect in this same
                    // call, and other job states leave the item as it is.
                    goto case IPostProcessingQueue.CJob.eStates.Running;
                }
                break;
            case IPostProcessingQueue.CJob.eStates.Running:
                if (PostProcessing.JobStateType.Finished == jobState)
                {
                    SetState(item, IPostProcessingQueue.CJob.eStates.Finished, CPostProcessingItem.EStateChangeCause.None);
                }
                else if (PostProcessing.JobStateType.Failed == jobState || PostProcessing.JobStateType.CouldNotBeStarted == jobState)
                {
                    SetState(item, IPostProcessingQueue.CJob.eStates.Failed, CPostProcessingItem.EStateChangeCause.None);
                }
                // Item states other than the four listed, such as Queued, Finished or Failed, are
                // left unchanged here.
                break;
        }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool TryStartItem(CPostProcessingItem* item)
    {
        PostProcessing.PPQJob job = GetJob((gcroot_Job*)((byte*)item + 20));
        // No job counts as a successful start. Only a job whose startJob returns false leads to
        // Failed and a false result.
        if (null != job && !job.startJob())
        {
            SetState(item, IPostProcessingQueue.CJob.eStates.Failed, CPostProcessingItem.EStateChangeCause.None);
            return false;
        }
        SetState(item, IPostProcessingQueue.CJob.eStates.Running, CPostProcessingItem.EStateChangeCause.None);
        return true;
    }

    internal static unsafe void StartItemImmediately(CPostProcessingItem* item)
    {
        // The result is dropped, but a failed start still shows as the Failed state.
        TryStartItem(item);
    }

    internal static unsafe void QueueItem(CPostProcessingItem* item)
    {
        SetState(item, IPostProcessingQueue.CJob.eStates.Queued, CPostProcessingItem.EStateChangeCause.None);
    }

    internal static unsafe void SetItemJob(CPostProcessingItem* item, PostProcessing.PPQJob job)
    {
        PostProcessing.PPQJob previous = GetJob((gcroot_Job*)((byte*)item + 20));
        // The previous job is released only when a different job replaces it, so assigning the
        // same job again keeps it alive.
        if (null != previous && previous != job)
        {
            previous.releaseJob();
        }
        Set_FileInfo(item, job);
    }

    /// <summary>
    /// Marks the item to leave the queue; its stage destroys it once it has reported it.
    /// </summary>
    internal static unsafe void RemoveItem(CPostProcessingItem* item)
    {
        *((byte*)item + 388) = 1;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsItemRemoved(CPostProcessingItem* item)
    {
        // Only RemoveItem sets this byte. Zeroing at creation makes a new item read as not
        // removed.
        return *((byte*)item + 388) != 0;
    }

    /// <summary>
    /// The item data is refreshed from the item; then the finished job writes its result to it,
    /// which the item takes back, and the job is released.
    /// </summary>
    internal static unsafe void FinishItem(CPostProcessingItem* item)
    {
        PostProcessing.PPQJob job = GetJob((gcroot_Job*)((byte*)item + 20));
        // UpdateItemData first copies the item's current fields into the data. The job's result is
        // then written over them, and LoadItemFields brings the merged values back into the item.
        UpdateItemData(item);
        if (null != job)
        {
            TormeraItems.TormeraItemData data = GetItemData((ItemDataHandle*)((byte*)item + 8));
            job.writeJobResultTo(data);
            LoadItemFields(item, data);
            job.releaseJob();
            // With the root cleared, UpdateItemState treats the item as jobless, and
            // DestroyPostProcessingItem finds no job to release a second time.
            SetJob((gcroot_Job*)((byte*)item + 20), null);
        }
    }

    /// <summary>
    /// Both +104 and +44 get the same value. UpdateItemState and CollectItemReport read +104, and
    /// GetJobState reads +44, which is +8 of the state block at +36. CopyStatusToItemState runs
    /// only after both are written.
    /// </summary>
    internal static unsafe void SetState(CPostProcessingItem* item, IPostProcessingQueue.CJob.eStates state, CPostProcessingItem.EStateChangeCause cause)
    {
        *(int*)((byte*)item + 104) = (int)state;
        *(int*)((byte*)item + 44) = (int)state;
        CopyStatusToItemState((CTormeraItemState*)((byte*)item + 36));
    }

    internal static unsafe void ResetProcessingData(CPostProcessingItem* item)
    {
        // Both status strings become null, and +96 is also the status shown in the GUI row. The
        // job flags reset to 0.
        AssignManagedString((ATL.FixedSizeHandle*)((byte*)item + 96), null);
        AssignManagedString((ATL.FixedSizeHandle*)((byte*)item + 100), null);
        SetCurrentJobFlags((CTormeraItemState*)((byte*)item + 36), 0);
    }

    /// <summary>
    /// Clears the meta file's file information (its duration) in place, so a job that took the
    /// item's tags keeps the same object as the item.
    /// </summary>
    internal static unsafe void ClearMetaFileInfo(CPostProcessingItem* item)
    {
        GetTags((TagsHandle*)((byte*)item + 320)).Duration = TimeSpan.Zero;
    }

    internal static unsafe void SetJob(gcroot_Job* slot, PostProcessing.PPQJob job)
    {
        AssignJob((gcroot_Job*)slot, job);
    }

    internal static unsafe TormeraItems.ManagedTormeraItemState GetManagedItemState(ItemSlot* slot)
    {
        return GetItemState((ItemSlot*)slot);
    }

    /// <summary>
    /// Adds the item's GUI row to the queue, which is the report collector.
    /// </summary>
    internal static unsafe void CollectItemReport(CPostProcessingItem* item, IReportCollector* reportCollector)
    {
        TormeraComponents.PPQGuiItem guiItem = new TormeraComponents.PPQGuiItem();
        // new string(char*) reads up to the null terminator.
        guiItem.UniqueId = new string(GetStringBuffer((ATL.NameBuffer*)GetUniqueId(item)));
        guiItem.Title = new string(GetStringBuffer((ATL.NameBuffer*)getPureTitle(item)));
        // The stage name is the PpqJobType name of the int at +36. A value with no enum member
        // shows as its number.
        guiItem.Stage = ((TormeraItems.PpqJobType)(*(int*)((byte*)item + 36))).ToString();
        guiItem.State = *(int*)((byte*)item + 104);
        guiItem.Status = new string(GetStringBuffer((ATL.NameBuffer*)((byte*)item + 96)));
        // An item handed on during the pass is reported again by its next stage: that row replaces
        // the earlier one.
        System.Collections.Generic.List<TormeraComponents.PPQGuiItem> rows = GetGuiItems((gcroot_GuiItems*)((byte*)reportCollector + 24));
        // Old rows for this id are removed under the list's lock before the new row is added,
        // which leaves one row per item from this call.
        lock (rows)
        {
            rows.RemoveAll(row => row.UniqueId == guiItem.UniqueId);
        }
        AddGuiItem((CPostProcessingQueue*)reportCollector, guiItem, false);
    }

    internal static ManagedConfig.PostProcessingConfig CreatePostProcessingConfig()
    {
        return ManagedConfig.PostProcessingConfig.Instance;
    }

    /// <summary>
    /// The host's limit of items encoded or normalized at once.
    /// </summary>
    internal static uint GetPostProcessingFlags(ManagedConfig.PostProcessingConfig config)
    {
        // The config's parallel encoding limit is returned as is.
        return (uint)config.MaxParallelEncodings;
    }

    internal static unsafe void SetJobType(CTormeraItemState* state, TormeraItems.PpqJobType jobType)
    {
        *(int*)state = (int)jobType;
    }

    internal static unsafe IPostProcessingQueue.CJob.eStates GetJobState(CTormeraItemState* state)
    {
        return (IPostProcessingQueue.CJob.eStates)(*(int*)((byte*)state + 8));
    }

    /// <summary>
    /// The queue's stop check: true the first time, when it stops the queue; false once stopped.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool TryStopQueue(CPostProcessingQueue* queue)
    {
        // The first int of the queue block is the stop flag, which starts at 0 because creation
        // zeroes the block.
        if (*(int*)queue != 0)
        {
            return false;
        }
        *(int*)queue = 1;
        return true;
    }

    /// <summary>
    /// Each name's native copy is cached by the name string. Nothing here removes entries, so a
    /// returned pointer stays usable across calls.
    /// </summary>
    private static readonly System.Collections.Generic.Dictionary<string, IntPtr> NativeNames = new System.Collections.Generic.Dictionary<string, IntPtr>();

    internal static unsafe char* GetNativeName(string name)
    {
        lock (NativeNames)
        {
            IntPtr handle;
            if (!NativeNames.TryGetValue(name, out handle))
            {
                // handle is IntPtr.Zero after a failed lookup, so nothing is freed first. An empty
                // name caches a null pointer.
                AssignManagedString((ATL.FixedSizeHandle*)&handle, name);
                NativeNames[name] = handle;
            }
            return (char*)handle;
        }
    }

    /// <summary>
    /// The component keeps no audio core: the reference the host handed over is given back.
    /// </summary>
    internal static unsafe void ReleaseAudioCore(IAudioCore* audioCore)
    {
        ManagedInterfaces.AudioCore.Release((IntPtr)audioCore);
    }

    /// <summary>
    /// The queue block: its stop flag at +0, the disk-operations handler at +4, the MO interface
    /// at +8, the host interfaces at +12, the GUI items at +24 and the first and last stage at +28
    /// and +32.
    /// </summary>
    internal static unsafe CPostProcessingQueue* CreatePostProcessingQueue(ManagedInterfaces.IMoInterfaceForPPQ moInterface, CaptureCore.IAdaptiveStreamingJoiner joiner)
    {
        // Zeroing the 52 bytes starts the stop flag at 0 and every root slot empty.
        byte* queue = (byte*)AllocateMemory(52u);
        for (int i = 0; i < 52; i++)
        {
            queue[i] = 0;
        }
        // One handler object serves both the file-moving stage and the queue's root at +4.
        CDiskOperationsHandlerImpl handler = new CDiskOperationsHandlerImpl();
        AssignDiskOperationsHandler(InitDiskOperationsHandler((gcroot_DiskOperationsHandler*)(queue + 4)), handler);
        AssignMoInterface(InitMoInterface((gcroot_MoInterface*)(queue + 8)), moInterface);
        InitTormeraInterfaces((gcroot_TormeraInterfaces*)(queue + 12));
        AssignGuiItems(InitGuiItems((gcroot_GuiItems*)(queue + 24)), new System.Collections.Generic.List<TormeraComponents.PPQGuiItem>());
        // The chain is built from the end backwards, each constructor receiving the manager built
        // before it. The processed-items manager is innermost and is stored as the last stage at
        // +32. The downloading manager, built last, is stored as the first at +28.
        CProcessingItemsManager processed = new CProcessedItemsManager(moInterface);
        CProcessingItemsManager chain = new CFileMovingItemsManager(processed, new CPPFilesManager(), handler);
        chain = new TagsWriterItemsManager(chain, handler);
        chain = new CFPUploadManager(chain, null);
        chain = new CAutoTaggingItemsManager(chain);
        chain = new CAutoSubtitlesItemsManager(chain, null);
        chain = new CAutoMovieTaggingItemsManager(chain, null);
        chain = new CNormalizingItemsManager(chain);
        chain = new CEncodingItemsManager(chain, null);
        chain = new AdaptiveStreamJoiningItemsManager(chain, joiner);
        chain = new WishedItemsDuplicatesFilterManager(chain);
        chain = new AutoripDuplicatesFilterManager(chain);
        chain = new ReviewedDuplicatesFilterManager(chain);
        chain = new CRTRecordingItemsManager(chain);
        chain = new CDownloadingItemsManager(chain);
        AssignItemsManager(InitItemsManager((gcroot_ItemsManager*)(queue + 28)), chain);
        AssignItemsManager(InitItemsManager((gcroot_ItemsManager*)(queue + 32)), processed);
        return (CPostProcessingQueue*)queue;
    }

    /// <summary>
    /// One pass: the GUI rows are cleared and every stage, from the first, processes its items.
    /// </summary>
    internal static unsafe void RunQueuePass(CPostProcessingQueue* queue)
    {
        // Clearing the rows first means the pass reports only what the stages report this time.
        ClearGuiItems(queue);
        CProcessingItemsManager first = GetItemsManager((gcroot_ItemsManager*)((byte*)queue + 28));
        if (null != first)
        {
            first.ProcessItems((IReportCollector*)queue);
        }
    }
}

internal partial class Module1
{
    /// <summary>
    /// Tears down the auto movie tag worker: it holds the host's autotagger in the root at +0.
    /// </summary>
    internal static unsafe void DestroyAutoMovieTagWorker(CPPAutoMovieTagWorker* worker)
    {
        // The worker block's only freed slot is the autotagger root at +0.
        FreePpqAutotaggerHandle((PpqAutotaggerHandle*)worker);
    }
}
