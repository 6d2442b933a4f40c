internal partial class Module1 {
    /// <summary>
    /// Writes state value 4 with change cause 0. IsRunningOrDone accepts 4, so an item marked done
    /// here reports true there.
    /// </summary>
    internal static unsafe void SetStateDone(CPostProcessingItem* a) {
        SetState(a, (IPostProcessingQueue.CJob.eStates)4, (CPostProcessingItem.EStateChangeCause)0);
    }
    /// <summary>
    /// State value 5 is not one of the two values IsRunningOrDone accepts, so a failed item reports
    /// false there.
    /// </summary>
    internal static unsafe void SetStateFailed(CPostProcessingItem* a) {
        SetState(a, (IPostProcessingQueue.CJob.eStates)5, (CPostProcessingItem.EStateChangeCause)0);
    }
    /// <summary>
    /// State value 1 is the other value IsRunningOrDone accepts. All three setters pass cause 0, so
    /// none of them records a different cause.
    /// </summary>
    internal static unsafe void SetStateRunning(CPostProcessingItem* a) {
        SetState(a, (IPostProcessingQueue.CJob.eStates)1, (CPostProcessingItem.EStateChangeCause)0);
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsDownloadItem(CPostProcessingItem* item) {
        // An item matches when its source is Download or Wishlist.
        return IPostProcessingQueue.eItemSource.Download == GetItemSource(item) || IPostProcessingQueue.eItemSource.Wishlist == GetItemSource(item);
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsRipItem(CPostProcessingItem* item) {
        // RecordedRip is also accepted by IsRecordedItem, so one item can be both a rip and a
        // recorded item.
        return IPostProcessingQueue.eItemSource.Rip == GetItemSource(item) || IPostProcessingQueue.eItemSource.RecordedRip == GetItemSource(item);
    }
    /// <summary>
    /// The source predicates overlap. StreamRecording also satisfies IsRadioItem and
    /// IsRecordingItem, and RecordedRip also satisfies IsRipItem, so callers cannot treat them as
    /// exclusive categories.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsRecordedItem(CPostProcessingItem* item) {
        return IPostProcessingQueue.eItemSource.StreamRecording == GetItemSource(item) || IPostProcessingQueue.eItemSource.RecordedRip == GetItemSource(item);
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsRadioItem(CPostProcessingItem* item) {
        // StreamRecording is shared with IsRecordedItem.
        return IPostProcessingQueue.eItemSource.StreamRecording == GetItemSource(item) || IPostProcessingQueue.eItemSource.Radio == GetItemSource(item);
    }
    /// <summary>
    /// Six sources count as recordings here. ShouldCheckDuplicates narrows this set further.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsRecordingItem(CPostProcessingItem* item) {
        // Any source not listed here, including Radio, Download and Wishlist, is not a recording.
        switch (GetItemSource(item)) {
        case IPostProcessingQueue.eItemSource.StreamRecording:
        case IPostProcessingQueue.eItemSource.Rip:
        case IPostProcessingQueue.eItemSource.RecordedRip:
        case IPostProcessingQueue.eItemSource.Autoripper:
        case IPostProcessingQueue.eItemSource.Capture:
        case IPostProcessingQueue.eItemSource.VideoRecording:
            return true;
        default:
            return false;
        }
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsRunningOrDone(CPostProcessingItem* item) {
        // The state block lives at offset 36 of the item, the same block whose job type AddItem
        // resets.
        IPostProcessingQueue.CJob.eStates state = GetJobState((CTormeraItemState*)((nint)item + 36));
        // After SetStateRunning the state is 1 and this returns true. After SetStateFailed the
        // state is 5 and this returns false.
        return (IPostProcessingQueue.CJob.eStates)1 == state || (IPostProcessingQueue.CJob.eStates)4 == state;
    }
    /// <summary>
    /// The length is read straight from the item data, without the file lookup that
    /// GetSongLengthInMilliseconds does. An item whose length was never filled in therefore keeps
    /// the flag false until that method stores a length and this one runs again.
    /// </summary>
    internal static unsafe void UpdateJingleFlag(CPostProcessingItem* item) {
        GetItemData((gcroot_ItemData*)((nint)item + 8)).isJingle = false;
        // The flag is cleared first, so an item that no longer qualifies loses a flag set earlier.
        // Only a StreamRecording can be a jingle. A length of zero or less means unknown and never
        // counts. Integer division truncates before the compare against MinSongLength, which is in
        // seconds: 29999 ms gives 29, so it is a jingle when MinSongLength is 30.
        if (GetItemSource(item) == IPostProcessingQueue.eItemSource.StreamRecording && GetItemData((gcroot_ItemData*)((nint)item + 8)).songLengthInMilliseconds > 0 && GetItemData((gcroot_ItemData*)((nint)item + 8)).songLengthInMilliseconds / 1000 < ManagedConfig.PostProcessingConfig.Instance.MinSongLength) {
            GetItemData((gcroot_ItemData*)((nint)item + 8)).isJingle = true;
        }
    }
    /// <summary>
    /// Returns a pointer into the item at offset 28 rather than a copy. It stays valid only as long
    /// as the item's memory does, and writes through it change the item.
    /// </summary>
    internal static unsafe CUniqueTormeraId* GetUniqueId(CPostProcessingItem* item) {
        return (CUniqueTormeraId*)((nint)item + 28);
    }
    /// <summary>
    /// The list is created on first use, so an item that never had a duplicate keeps a null list.
    /// Readers of duplicateFilesToBeDeleted must allow for null.
    /// </summary>
    internal static unsafe void AddDuplicateFileToDelete(CPostProcessingItem* item, int dbId) {
        if (null == GetItemData((gcroot_ItemData*)((nint)item + 8)).duplicateFilesToBeDeleted) {
            GetItemData((gcroot_ItemData*)((nint)item + 8)).duplicateFilesToBeDeleted = new System.Collections.Generic.List<int>();
        }
        // A linear scan keeps the ids unique. Adding 7, 9, 7 leaves the list as 7, 9, and each add
        // costs time proportional to the list length.
        foreach (int id in GetItemData((gcroot_ItemData*)((nint)item + 8)).duplicateFilesToBeDeleted) {
            if (id == dbId) {
                return;
            }
        }
        GetItemData((gcroot_ItemData*)((nint)item + 8)).duplicateFilesToBeDeleted.Add(dbId);
    }
    /// <summary>
    /// Of the six recording sources, only Rip, Autoripper, Capture and VideoRecording can pass, and
    /// only when the flag byte is also set.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool ShouldCheckDuplicates(CPostProcessingItem* item) {
        // The byte at offset 386 must be non-zero. RecordedRip and StreamRecording are excluded
        // here even though IsRecordingItem accepts them.
        return *(byte*)((nint)item + 386) != 0 && IsRecordingItem(item) && GetItemSource(item) != IPostProcessingQueue.eItemSource.RecordedRip && GetItemSource(item) != IPostProcessingQueue.eItemSource.StreamRecording;
    }
    /// <summary>
    /// Fills the length lazily from the output file when the stored value is zero or negative, and
    /// caches it in milliseconds for later calls and for UpdateJingleFlag.
    /// </summary>
    internal static unsafe int GetSongLengthInMilliseconds(CPostProcessingItem* item) {
        int seconds;
        if (GetItemData((gcroot_ItemData*)((nint)item + 8)).songLengthInMilliseconds <= 0) {
            // With a stored 0 and a file of 215 seconds, 215000 is stored and returned.
            seconds = GetFileLengthInSeconds(getOutputFilePath(item));
            // A file length of zero or less is not stored. The old non-positive value is returned,
            // and the file is read again on the next call.
            if (seconds > 0) {
                GetItemData((gcroot_ItemData*)((nint)item + 8)).songLengthInMilliseconds = seconds * 1000;
            }
        }
        int p = GetItemData((gcroot_ItemData*)((nint)item + 8)).songLengthInMilliseconds;
        return p;
    }
    /// <summary>
    /// Only the three listed sources can return true. A Rip item with either flag set returns
    /// false, as does every other source.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsCompleteRecording(CPostProcessingItem* item) {
        switch (GetItemSource(item)) {
        case IPostProcessingQueue.eItemSource.StreamRecording:
        case IPostProcessingQueue.eItemSource.RecordedRip:
            return true;
        case IPostProcessingQueue.eItemSource.Rip:
            // A Rip item counts as complete only when it is neither a continuous rip nor a
            // ripped file from history. StreamRecording and RecordedRip always count as complete.
            return !GetItemData((gcroot_ItemData*)((nint)item + 8)).rippedFileData.isContinuousRip && !GetItemData((gcroot_ItemData*)((nint)item + 8)).isRippedFileFromHistory;
        default:
            return false;
        }
    }
    internal static unsafe void DestroyContainer(std.container* a) {
        Container_Tidy(a);
    }
    /// <summary>
    /// The gcroot helpers below share one layout: the first 32 bits of each slot hold a GCHandle
    /// value. Get and To turn that value back into a handle and cast its target. A null target
    /// comes back as null, and a target of another type throws InvalidCastException.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe PostProcessing.PPQJobProgressInfo GetProgressInfo(gcroot_ProgressInfo* a) {
        PostProcessing.PPQJobProgressInfo b;
        // The handle value is kept as a 32-bit int in the slot and widened through IntPtr before
        // it is converted back to a GCHandle.
        nint p = new System.IntPtr(*(int*)a);
        System.Runtime.InteropServices.GCHandle r = (System.Runtime.InteropServices.GCHandle)p;
        b = (PostProcessing.PPQJobProgressInfo)r.Target;
        return b;
    }
    [System.Security.SecuritySafeCritical]
    internal static unsafe PostProcessing.PPQJobProgressInfo ToProgressInfo(gcroot_ProgressInfo* a) {
        PostProcessing.PPQJobProgressInfo b;
        nint p = new System.IntPtr(*(int*)a);
        System.Runtime.InteropServices.GCHandle r = (System.Runtime.InteropServices.GCHandle)p;
        b = (PostProcessing.PPQJobProgressInfo)r.Target;
        return b;
    }
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe gcroot_ProgressInfo* AssignProgressInfo(gcroot_ProgressInfo* a, PostProcessing.PPQJobProgressInfo t) {
        gcroot_ProgressInfo* b;
        nint p = new System.IntPtr(*(int*)a);
        System.Runtime.InteropServices.GCHandle r = (System.Runtime.InteropServices.GCHandle)p;
        r.Target = (object)t;
        b = a;
        return b;
    }
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe void FreeProgressInfo(gcroot_ProgressInfo* a) {
        nint b = new System.IntPtr(*(int*)a);
        System.Runtime.InteropServices.GCHandle p = (System.Runtime.InteropServices.GCHandle)b;
        p.Free();
        *(int*)a = 0;
    }
    [System.Security.SecuritySafeCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe gcroot_ProgressInfo* InitProgressInfo(gcroot_ProgressInfo* a) {
        System.IntPtr b = (nint)System.Runtime.InteropServices.GCHandle.Alloc((object)null);
        *(int*)a = b.ToInt32();
        return a;
    }
    [System.Security.SecuritySafeCritical]
    internal static unsafe PostProcessing.PPQJob GetJob(gcroot_Job* a) {
        PostProcessing.PPQJob b;
        nint p = new System.IntPtr(*(int*)a);
        System.Runtime.InteropServices.GCHandle r = (System.Runtime.InteropServices.GCHandle)p;
        b = (PostProcessing.PPQJob)r.Target;
        return b;
    }
    [System.Security.SecuritySafeCritical]
    internal static unsafe PostProcessing.PPQJob ToJob(gcroot_Job* a) {
        PostProcessing.PPQJob b;
        nint p = new System.IntPtr(*(int*)a);
        System.Runtime.InteropServices.GCHandle r = (System.Runtime.InteropServices.GCHandle)p;
        b = (PostProcessing.PPQJob)r.Target;
        return b;
    }
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe gcroot_Job* AssignJob(gcroot_Job* a, PostProcessing.PPQJob t) {
        gcroot_Job* b;
        nint p = new System.IntPtr(*(int*)a);
        System.Runtime.InteropServices.GCHandle r = (System.Runtime.InteropServices.GCHandle)p;
        r.Target = (object)t;
        b = a;
        return b;
    }
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe void FreeJob(gcroot_Job* a) {
        nint b = new System.IntPtr(*(int*)a);
        System.Runtime.InteropServices.GCHandle p = (System.Runtime.InteropServices.GCHandle)b;
        p.Free();
        *(int*)a = 0;
    }
    [System.Security.SecuritySafeCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe gcroot_Job* InitJob(gcroot_Job* a) {
        System.IntPtr b = (nint)System.Runtime.InteropServices.GCHandle.Alloc((object)null);
        *(int*)a = b.ToInt32();
        return a;
    }
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe gcroot_GuiItem* AssignGuiItem(gcroot_GuiItem* a, TormeraComponents.PPQGuiItem t) {
        gcroot_GuiItem* b;
        nint p = new System.IntPtr(*(int*)a);
        System.Runtime.InteropServices.GCHandle r = (System.Runtime.InteropServices.GCHandle)p;
        r.Target = (object)t;
        b = a;
        return b;
    }
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void FreeGuiItem(gcroot_GuiItem* a) {
        nint b = new System.IntPtr(*(int*)a);
        System.Runtime.InteropServices.GCHandle p = (System.Runtime.InteropServices.GCHandle)b;
        p.Free();
        *(int*)a = 0;
    }
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecuritySafeCritical]
    internal static unsafe gcroot_GuiItem* InitGuiItem(gcroot_GuiItem* a) {
        System.IntPtr b = (nint)System.Runtime.InteropServices.GCHandle.Alloc((object)null);
        *(int*)a = b.ToInt32();
        return a;
    }
    [System.Security.SecuritySafeCritical]
    internal static unsafe TormeraItems.TormeraItemData GetItemData(gcroot_ItemData* a) {
        TormeraItems.TormeraItemData b;
        nint p = new System.IntPtr(*(int*)a);
        System.Runtime.InteropServices.GCHandle r = (System.Runtime.InteropServices.GCHandle)p;
        b = (TormeraItems.TormeraItemData)r.Target;
        return b;
    }
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe void FreeItemData(gcroot_ItemData* a) {
        nint b = new System.IntPtr(*(int*)a);
        System.Runtime.InteropServices.GCHandle p = (System.Runtime.InteropServices.GCHandle)b;
        p.Free();
        *(int*)a = 0;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe gcroot_String* CopyHandle(gcroot_String* a, gcroot_String* r) {
        nint b = new System.IntPtr(*(int*)r);
        System.IntPtr p;
        System.Runtime.InteropServices.GCHandle t = (System.Runtime.InteropServices.GCHandle)b;
        p = (nint)System.Runtime.InteropServices.GCHandle.Alloc(t.Target);
        *(int*)a = p.ToInt32();
        return a;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe gcroot_Object* CopyHandle(gcroot_Object* a, gcroot_Object* r) {
        nint b = new System.IntPtr(*(int*)r);
        System.IntPtr p;
        System.Runtime.InteropServices.GCHandle t = (System.Runtime.InteropServices.GCHandle)b;
        p = (nint)System.Runtime.InteropServices.GCHandle.Alloc(t.Target);
        *(int*)a = p.ToInt32();
        return a;
    }
    /// <summary>
    /// Runs only when the 32-bit word at offset 4 is non-zero. The head node comes from offset 12.
    /// Before the walk, the word at offset 4 of that node and the pointer slot reached through
    /// offset 8 are both set to null.
    /// </summary>
    internal static unsafe void ClearNodes(std.tb* a) {
        if (*(int*)((nint)a + 4) != 0) {
            std.ax* node = *(std.ax**)((nint)a + 12);
            *(std.ax**)((nint)node + 4) = null;
            **(std.ax***)((nint)a + 8) = null;
            // The walk follows the link at offset 0 of each node and stops at the first null link,
            // deleting every node it visits.
            while (node != null) {
                std.ax* current = node;
                // The next pointer is read before the current node is handed to delete, because the
                // node cannot be read after that call.
                node = *(std.ax**)current;
                delete((void*)current);
            }
        }
    }
    /// <summary>
    /// Only the count pointer at offset 4 is read. The pointer at offset 0 is left as it is.
    /// </summary>
    internal static unsafe void ReleaseSharedCount(boost.shared_ptr* a) {
        boost.detail.shared_count* b = (boost.detail.shared_count*)((nint)a + 4);
        // ReleaseCountedBase is called only when the shared count pointer is non-zero, so an empty slot is
        // skipped.
        if (*(int*)b != 0) {
            ReleaseCountedBase(*(int*)b);
        }
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool ShutDown(CPostProcessingQueue* queue) {
        bool b;
        CProcessingItemsManager p = null;
        if (TryStopQueue(queue)) {
            // This runs only when TryStopQueue returns true. It returns true even if no items manager was
            // set.
            if (ToItemsManager((gcroot_ItemsManager*)((nint)queue + 28)) != null) {
                GetItemsManager((gcroot_ItemsManager*)((nint)queue + 28)).DestroyProcessingItemsManager();
                nint r;
                gcroot_ItemsManager* t;
                // The slot at 32 is retargeted to null and returned, so ToItemsManager on it
                // yields null. That null then becomes the target of the slot at 28, and later
                // ToItemsManager calls on either slot return null.
                gcroot_ItemsManager* x = AssignItemsManager((gcroot_ItemsManager*)((nint)queue + 32), null);
                t = (gcroot_ItemsManager*)((nint)queue + 28);
                p = ToItemsManager(x);
                r = new System.IntPtr(*(int*)t);
                System.Runtime.InteropServices.GCHandle ar = (System.Runtime.InteropServices.GCHandle)r;
                ar.Target = (object)p;
            }
            b = true;
        } else {
            b = false;
        }
        return b;
    }
    /// <summary>
    /// The list object itself serves as the lock, so AddGuiItem and ClearGuiItems never interleave.
    /// Only other code that locks the same list is ordered with them.
    /// </summary>
    internal static unsafe void AddGuiItem(CPostProcessingQueue* queue, TormeraComponents.PPQGuiItem item, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool addFirstInList) {
        System.Threading.Monitor.Enter((object)ToGuiItems((gcroot_GuiItems*)((nint)queue + 24)));
        // Inserting at index 0 shifts every existing entry one place. With addFirstInList set, the
        // newest item comes first; otherwise it goes last.
        if (addFirstInList) {
            GetGuiItems((gcroot_GuiItems*)((nint)queue + 24)).Insert(0, item);
        } else {
            GetGuiItems((gcroot_GuiItems*)((nint)queue + 24)).Add(item);
        }
        System.Threading.Monitor.Exit((object)ToGuiItems((gcroot_GuiItems*)((nint)queue + 24)));
    }
    /// <summary>
    /// Clears under the same lock as AddGuiItem, so a concurrent add lands either entirely before
    /// or entirely after the clear.
    /// </summary>
    internal static unsafe void ClearGuiItems(CPostProcessingQueue* queue) {
        System.Threading.Monitor.Enter((object)ToGuiItems((gcroot_GuiItems*)((nint)queue + 24)));
        GetGuiItems((gcroot_GuiItems*)((nint)queue + 24)).Clear();
        System.Threading.Monitor.Exit((object)ToGuiItems((gcroot_GuiItems*)((nint)queue + 24)));
    }
    /// <summary>
    /// The job type is reset to None before the manager sees the item, so whatever job type the
    /// item held is replaced.
    /// </summary>
    internal static unsafe void AddItem(CPostProcessingQueue* queue, CPostProcessingItem* pPPItem) {
        SetJobType((CTormeraItemState*)((nint)pPPItem + 36), TormeraItems.PpqJobType.None);
        // Reads the manager slot at offset 28. A successful ShutDown sets that slot's target to
        // null, so AddItem belongs before ShutDown.
        GetItemsManager((gcroot_ItemsManager*)((nint)queue + 28)).AddPPItem(pPPItem);
    }
    [System.Security.SecuritySafeCritical]
    internal static unsafe TormeraComponents.PPQGuiItem GetGuiItem(gcroot_GuiItem* a) {
        TormeraComponents.PPQGuiItem b;
        nint p = new System.IntPtr(*(int*)a);
        System.Runtime.InteropServices.GCHandle r = (System.Runtime.InteropServices.GCHandle)p;
        b = (TormeraComponents.PPQGuiItem)r.Target;
        return b;
    }
    [System.Security.SecuritySafeCritical]
    internal static unsafe CDiskOperationsHandlerImpl GetDiskOperationsHandler(gcroot_DiskOperationsHandler* a) {
        CDiskOperationsHandlerImpl b;
        nint p = new System.IntPtr(*(int*)a);
        System.Runtime.InteropServices.GCHandle r = (System.Runtime.InteropServices.GCHandle)p;
        b = (CDiskOperationsHandlerImpl)r.Target;
        return b;
    }
    [System.Security.SecuritySafeCritical]
    internal static unsafe CDiskOperationsHandlerImpl ToDiskOperationsHandler(gcroot_DiskOperationsHandler* a) {
        CDiskOperationsHandlerImpl b;
        nint p = new System.IntPtr(*(int*)a);
        System.Runtime.InteropServices.GCHandle r = (System.Runtime.InteropServices.GCHandle)p;
        b = (CDiskOperationsHandlerImpl)r.Target;
        return b;
    }
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe gcroot_DiskOperationsHandler* AssignDiskOperationsHandler(gcroot_DiskOperationsHandler* a, CDiskOperationsHandlerImpl t) {
        gcroot_DiskOperationsHandler* b;
        nint p = new System.IntPtr(*(int*)a);
        System.Runtime.InteropServices.GCHandle r = (System.Runtime.InteropServices.GCHandle)p;
        r.Target = (object)t;
        b = a;
        return b;
    }
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void FreeDiskOperationsHandler(gcroot_DiskOperationsHandler* a) {
        nint b = new System.IntPtr(*(int*)a);
        System.Runtime.InteropServices.GCHandle p = (System.Runtime.InteropServices.GCHandle)b;
        p.Free();
        *(int*)a = 0;
    }
    [System.Security.SecuritySafeCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe gcroot_DiskOperationsHandler* InitDiskOperationsHandler(gcroot_DiskOperationsHandler* a) {
        System.IntPtr b = (nint)System.Runtime.InteropServices.GCHandle.Alloc((object)null);
        *(int*)a = b.ToInt32();
        return a;
    }
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe gcroot_MoInterface* AssignMoInterface(gcroot_MoInterface* a, ManagedInterfaces.IMoInterfaceForPPQ t) {
        gcroot_MoInterface* b;
        nint p = new System.IntPtr(*(int*)a);
        System.Runtime.InteropServices.GCHandle r = (System.Runtime.InteropServices.GCHandle)p;
        r.Target = (object)t;
        b = a;
        return b;
    }
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe void FreeMoInterface(gcroot_MoInterface* a) {
        nint b = new System.IntPtr(*(int*)a);
        System.Runtime.InteropServices.GCHandle p = (System.Runtime.InteropServices.GCHandle)b;
        p.Free();
        *(int*)a = 0;
    }
    [System.Security.SecuritySafeCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe gcroot_MoInterface* InitMoInterface(gcroot_MoInterface* a) {
        System.IntPtr b = (nint)System.Runtime.InteropServices.GCHandle.Alloc((object)null);
        *(int*)a = b.ToInt32();
        return a;
    }
    [System.Security.SecuritySafeCritical]
    internal static unsafe ManagedInterfaces.ITormeraInterfaces GetTormeraInterfaces(gcroot_TormeraInterfaces* a) {
        ManagedInterfaces.ITormeraInterfaces b;
        nint p = new System.IntPtr(*(int*)a);
        System.Runtime.InteropServices.GCHandle r = (System.Runtime.InteropServices.GCHandle)p;
        b = (ManagedInterfaces.ITormeraInterfaces)r.Target;
        return b;
    }
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe gcroot_TormeraInterfaces* AssignTormeraInterfaces(gcroot_TormeraInterfaces* a, ManagedInterfaces.ITormeraInterfaces t) {
        gcroot_TormeraInterfaces* b;
        nint p = new System.IntPtr(*(int*)a);
        System.Runtime.InteropServices.GCHandle r = (System.Runtime.InteropServices.GCHandle)p;
        r.Target = (object)t;
        b = a;
        return b;
    }
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void FreeTormeraInterfaces(gcroot_TormeraInterfaces* a) {
        nint b = new System.IntPtr(*(int*)a);
        System.Runtime.InteropServices.GCHandle p = (System.Runtime.InteropServices.GCHandle)b;
        p.Free();
        *(int*)a = 0;
    }
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecuritySafeCritical]
    internal static unsafe gcroot_TormeraInterfaces* InitTormeraInterfaces(gcroot_TormeraInterfaces* a) {
        System.IntPtr b = (nint)System.Runtime.InteropServices.GCHandle.Alloc((object)null);
        *(int*)a = b.ToInt32();
        return a;
    }
    [System.Security.SecuritySafeCritical]
    internal static unsafe CProcessingItemsManager GetItemsManager(gcroot_ItemsManager* a) {
        CProcessingItemsManager b;
        nint p = new System.IntPtr(*(int*)a);
        System.Runtime.InteropServices.GCHandle r = (System.Runtime.InteropServices.GCHandle)p;
        b = (CProcessingItemsManager)r.Target;
        return b;
    }
    [System.Security.SecuritySafeCritical]
    internal static unsafe CProcessingItemsManager ToItemsManager(gcroot_ItemsManager* a) {
        CProcessingItemsManager b;
        nint p = new System.IntPtr(*(int*)a);
        System.Runtime.InteropServices.GCHandle r = (System.Runtime.InteropServices.GCHandle)p;
        b = (CProcessingItemsManager)r.Target;
        return b;
    }
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe gcroot_ItemsManager* AssignItemsManager(gcroot_ItemsManager* a, CProcessingItemsManager t) {
        gcroot_ItemsManager* b;
        nint p = new System.IntPtr(*(int*)a);
        System.Runtime.InteropServices.GCHandle r = (System.Runtime.InteropServices.GCHandle)p;
        r.Target = (object)t;
        b = a;
        return b;
    }
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe void FreeItemsManager(gcroot_ItemsManager* a) {
        nint b = new System.IntPtr(*(int*)a);
        System.Runtime.InteropServices.GCHandle p = (System.Runtime.InteropServices.GCHandle)b;
        p.Free();
        *(int*)a = 0;
    }
    [System.Security.SecuritySafeCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe gcroot_ItemsManager* InitItemsManager(gcroot_ItemsManager* a) {
        System.IntPtr b = (nint)System.Runtime.InteropServices.GCHandle.Alloc((object)null);
        *(int*)a = b.ToInt32();
        return a;
    }
    [System.Security.SecuritySafeCritical]
    internal static unsafe System.Collections.Generic.List<TormeraComponents.PPQGuiItem> GetGuiItems(gcroot_GuiItems* a) {
        System.Collections.Generic.List<TormeraComponents.PPQGuiItem> b;
        nint p = new System.IntPtr(*(int*)a);
        System.Runtime.InteropServices.GCHandle r = (System.Runtime.InteropServices.GCHandle)p;
        b = (System.Collections.Generic.List<TormeraComponents.PPQGuiItem>)r.Target;
        return b;
    }
    [System.Security.SecuritySafeCritical]
    internal static unsafe System.Collections.Generic.List<TormeraComponents.PPQGuiItem> ToGuiItems(gcroot_GuiItems* a) {
        System.Collections.Generic.List<TormeraComponents.PPQGuiItem> b;
        nint p = new System.IntPtr(*(int*)a);
        System.Runtime.InteropServices.GCHandle r = (System.Runtime.InteropServices.GCHandle)p;
        b = (System.Collections.Generic.List<TormeraComponents.PPQGuiItem>)r.Target;
        return b;
    }
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe gcroot_GuiItems* AssignGuiItems(gcroot_GuiItems* a, System.Collections.Generic.List<TormeraComponents.PPQGuiItem> t) {
        gcroot_GuiItems* b;
        nint p = new System.IntPtr(*(int*)a);
        System.Runtime.InteropServices.GCHandle r = (System.Runtime.InteropServices.GCHandle)p;
        r.Target = (object)t;
        b = a;
        return b;
    }
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe void FreeGuiItems(gcroot_GuiItems* a) {
        nint b = new System.IntPtr(*(int*)a);
        System.Runtime.InteropServices.GCHandle p = (System.Runtime.InteropServices.GCHandle)b;
        p.Free();
        *(int*)a = 0;
    }
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecuritySafeCritical]
    internal static unsafe gcroot_GuiItems* InitGuiItems(gcroot_GuiItems* a) {
        System.IntPtr b = (nint)System.Runtime.InteropServices.GCHandle.Alloc((object)null);
        *(int*)a = b.ToInt32();
        return a;
    }
    /// <summary>
    /// The counted object for an AutoMovieTagWorker reports no deleter of any kind (untyped, typed
    /// or local), whatever type is requested.
    /// </summary>
    internal static unsafe void* GetUntypedDeleter(boost.detail.AutoMovieTagWorkerCountedImpl* a) {
        return null;
    }
    internal static unsafe void* GetDeleter(boost.detail.AutoMovieTagWorkerCountedImpl* a, type_info* A_0) {
        return null;
    }
    internal static unsafe void* GetLocalDeleter(boost.detail.AutoMovieTagWorkerCountedImpl* a, type_info* A_0) {
        return null;
    }
    /// <summary>
    /// Reads the worker pointer stored at offset 12 of the counted object and hands it to
    /// DeleteAutoMovieTagWorker.
    /// </summary>
    internal static unsafe void Dispose(boost.detail.AutoMovieTagWorkerCountedImpl* a) {
        DeleteAutoMovieTagWorker(*(CPPAutoMovieTagWorker**)((nint)a + 12));
    }
    internal static unsafe void DeleteAutoMovieTagWorker(CPPAutoMovieTagWorker* worker) {
        // A null worker is ignored. Otherwise DestroyAutoMovieTagWorker runs before the 48 bytes are freed, so the
        // worker is torn down before its memory goes away.
        if (worker != null) {
            DestroyAutoMovieTagWorker(worker);
            delete((void*)worker, 48u);
        }
    }
    /// <summary>
    /// Both overloads pass the same pointer to TidyPathTree twice, once as the tree and once as its
    /// allocator.
    /// </summary>
    internal static unsafe void ReleaseNodes(std.ty* a) {
        std.PathTree* b = (std.PathTree*)a;
        TidyPathTree(b, (std.PathTreeAllocator*)a);
    }
    internal static unsafe void ReleaseNodes(std.ua* a) {
        std.PathTree* b = (std.PathTree*)a;
        TidyPathTree(b, (std.PathTreeAllocator*)a);
    }
}
