/*
 * Connects native object layouts to managed objects by reading and writing raw fields at fixed
 * byte offsets. Managed objects are reached through slots that hold a 32-bit GCHandle value, and
 * the calls on a slot must come in this order: an Init call allocates a handle with a null target,
 * Get or To reads the target, Assign replaces it, and Free releases the handle and zeroes the
 * slot. Vectors are read as three pointers, first, last and end, at offsets 0, 4 and 8. Trees are
 * read as a head pointer at 0 and a count at 4, and the head is a self-linked sentinel node. The
 * allocators share one count limit and one split between large and small blocks, and the erase
 * loops walk nodes until they reach one whose byte 13 is set.
 */
using System;

internal partial class Module1
{
    /// <summary>
    /// Reads the 32-bit handle value from the first four bytes of the slot, turns it back into a
    /// GCHandle and casts its target. Between InitItemState and the first AssignItemState the
    /// target is null, so null is returned. A target of another type makes the cast throw
    /// InvalidCastException.
    /// </summary>
    [System.Security.SecuritySafeCritical()]
    internal unsafe static TormeraItems.ManagedTormeraItemState ToItemState(ItemSlot* root) {
        var StateAsIntPtr = new System.IntPtr(*(int*)root);
        System.Runtime.InteropServices.GCHandle RetrievedState = ((System.Runtime.InteropServices.GCHandle)StateAsIntPtr);
        return (TormeraItems.ManagedTormeraItemState)RetrievedState.Target;
    }

    /// <summary>
    /// Empty body: nothing at pointer or place is freed or destroyed, so the caller keeps ownership
    /// of both.
    /// </summary>
    internal unsafe static void delete(void* pointer, void* place, PlacementScope.__clr_placement_new_t tag) {
    }

    /// <summary>
    /// The identifier is passed directly to FreeStringBuffer, so its string buffer must sit at the
    /// very start of the object.
    /// </summary>
    internal unsafe static void CUniqueTormeraId_Destruct(CUniqueTormeraId* id) {
        FreeStringBuffer((ATL.WideStringBuffer*)id);
    }

    /// <summary>
    /// The managed state handle lives at offset 4 of the native state object. The flags are written
    /// into the managed object that handle points to, and the native object's own bytes are not
    /// changed.
    /// </summary>
    internal unsafe static void SetCurrentJobFlags(CTormeraItemState* state, int iFlags) {
        GetItemState((ItemSlot*)((((nint)state) + 4))).@currentJobFlags = iFlags;
    }

    internal unsafe static void CFormatString_Destruct(CFormatString* formatString) {
        FreeStringBuffer((ATL.WideStringBuffer*)formatString);
    }

    /// <summary>
    /// Copies the native strings at offsets 60 and 64 into ProcessingStatus and StatusTooltip on
    /// the managed state. Each new string is a separate copy, so later edits to the native buffers
    /// stay unseen until this runs again.
    /// </summary>
    internal unsafe static void CopyStatusToItemState(CTormeraItemState* state) {
        GetItemState((ItemSlot*)((((nint)state) + 4))).@ProcessingStatus = new string(GetStringBuffer((ATL.NameBuffer*)((((nint)state) + 60))));
        GetItemState((ItemSlot*)((((nint)state) + 4))).@StatusTooltip = new string(GetStringBuffer((ATL.NameBuffer*)((((nint)state) + 64))));
    }

    /// <summary>
    /// Same steps as ToItemState: slot value, then GCHandle, then cast target. The slot must have
    /// been set by InitItemState and not yet cleared by FreeItemState.
    /// </summary>
    [System.Security.SecuritySafeCritical()]
    internal unsafe static TormeraItems.ManagedTormeraItemState GetItemState(ItemSlot* root) {
        var StateAsIntPtr = new System.IntPtr(*(int*)root);
        System.Runtime.InteropServices.GCHandle RetrievedState = ((System.Runtime.InteropServices.GCHandle)StateAsIntPtr);
        return (TormeraItems.ManagedTormeraItemState)RetrievedState.Target;
    }

    /// <summary>
    /// Sets the target of the handle already in the slot instead of allocating a new handle.
    /// RetrievedState is a copy of the struct, but setting Target writes to the runtime handle
    /// entry named by the slot's value, so later reads through the slot see the new object.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough()]
    [System.Security.SecurityCritical()]
    internal unsafe static ItemSlot* AssignItemState(ItemSlot* root, TormeraItems.ManagedTormeraItemState @t) {
        var StateAsIntPtr = new System.IntPtr(*(int*)root);
        System.Runtime.InteropServices.GCHandle @RetrievedState = ((System.Runtime.InteropServices.GCHandle)StateAsIntPtr);
        @RetrievedState.Target = @t;
        // Returns the slot pointer so the call can be chained like an assignment.
        return root;
    }

    /// <summary>
    /// Releasing the handle lets the garbage collector reclaim the target once nothing else refers
    /// to it, and zeroing the slot marks it empty. The slot must go through InitItemState again
    /// before any other call uses it.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough()]
    [System.Security.SecurityCritical()]
    internal unsafe static void FreeItemState(ItemSlot* root) {
        var StateAsIntPtr = new System.IntPtr(*(int*)root);
        System.Runtime.InteropServices.GCHandle @RetrievedState = ((System.Runtime.InteropServices.GCHandle)StateAsIntPtr);
        RetrievedState.Free();
        *((int*)(root)) = 0;
    }

    /// <summary>
    /// Allocates a normal handle with a null target and stores its value as a 32-bit int in the
    /// first four bytes of the slot. A handle already in the slot is overwritten without being
    /// freed, so this belongs only on a fresh or freed slot.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough()]
    [System.Security.SecuritySafeCritical()]
    internal unsafe static ItemSlot* InitItemState(ItemSlot* root) {
        var NewHandle = System.Runtime.InteropServices.GCHandle.Alloc(null);
        *((int*)(root)) = ((System.IntPtr)NewHandle).ToInt32();
        return root;
    }

    /// <summary>
    /// Forwards to CSingleLock_Destruct and does no other cleanup.
    /// </summary>
    internal unsafe static void DestroySingleLock(CSingleLock* singleLock) {
        CSingleLock_Destruct(singleLock);
    }

    internal unsafe static void DeleteBlock(void* p) {
        delete(p);
    }

    /// <summary>
    /// Initializes the native critical section that starts at offset 8 of the wrapper, with a spin
    /// count of zero. It returns 0 on success and otherwise a result built from GetLastError.
    /// </summary>
    internal unsafe static int CCriticalSection_Init(CCriticalSection* section) {
        uint @hr;
        if ((InitializeCriticalSectionAndSpinCount((_RTL_CRITICAL_SECTION*)((((nint)section) + 8)), 0u) == 0)) {
            @hr = GetLastError();
            // A last error above zero keeps its low 16 bits, gets 458752 in the upper half and the
            // sign bit set. Error 5 gives 0x80070005, which is negative as an int. A value of
            // zero, or one already negative as an int, is returned unchanged.
            return (int)((((int)@hr) <= 0) ?
                @hr :
                (((@hr & 65535u) | 458752u) | 2147483648u));
        } else {
            return 0;
        }
    }

    /// <summary>
    /// Turns a result into an MFC exception. The single value -2147024882 goes to
    /// AfxThrowMemoryException, and every other value, including zero or positive ones, goes to
    /// AfxThrowOleException.
    /// </summary>
    internal static void ThrowForHResult(int hr) {
        if ((hr == -2147024882)) {
            AfxThrowMemoryException();
        } else {
            AfxThrowOleException(hr);
        }
    }

    /// <summary>
    /// Same handle-slot read as ToItemState, returning the TagsCollection held through the slot.
    /// ReadMetaFile below performs identical steps.
    /// </summary>
    [System.Security.SecuritySafeCritical()]
    internal unsafe static MediaManager.Tagging.TagsCollection ToMetaFile(gcroot_MetaFile* root) {
        var StateAsIntPtr = new System.IntPtr(*(int*)root);
        System.Runtime.InteropServices.GCHandle RetrievedState = ((System.Runtime.InteropServices.GCHandle)StateAsIntPtr);
        return (MediaManager.Tagging.TagsCollection)RetrievedState.Target;
    }

    [System.Security.SecuritySafeCritical()]
    internal unsafe static MediaManager.Tagging.TagsCollection ReadMetaFile(gcroot_MetaFile* root) {
        var StateAsIntPtr = new System.IntPtr(*(int*)root);
        System.Runtime.InteropServices.GCHandle RetrievedState = ((System.Runtime.InteropServices.GCHandle)StateAsIntPtr);
        return (MediaManager.Tagging.TagsCollection)RetrievedState.Target;
    }

    /// <summary>
    /// Returns the managed string held through the slot. The instance is not copied, so the caller
    /// gets the same string the handle refers to.
    /// </summary>
    [System.Security.SecuritySafeCritical()]
    internal unsafe static string ToManagedString(gcroot_String* root) {
        var StateAsIntPtr = new System.IntPtr(*(int*)root);
        System.Runtime.InteropServices.GCHandle RetrievedState = ((System.Runtime.InteropServices.GCHandle)StateAsIntPtr);
        return (string)RetrievedState.Target;
    }

    /// <summary>
    /// Reports no progress: both text outputs are emptied and the percentage is set to -1. Callers
    /// get empty strings and -1 from this method whatever the job's state.
    /// </summary>
    internal unsafe static void CJob_GetProgressInfo(IPostProcessingQueue.CJob* job, ATL.CStringW* @statusText, ATL.CStringW* @tooltipText, int* @iProgressPercent) {
        CSimpleString_Empty((ATL.CSimpleStringW*)@statusText);
        CSimpleString_Empty((ATL.CSimpleStringW*)@tooltipText);
        (*@iProgressPercent) = (-1);
    }

    /// <summary>
    /// Calls terminate when the value at offset 4 of the thread object is nonzero. This matches the
    /// standard rule that destroying a still-joinable std::thread ends the program, so the thread
    /// must be joined or detached before this runs.
    /// </summary>
    internal unsafe static void DestroyThread(std.thread* thread) {
        bool IsJoinable = (*(int*)((((nint)thread) + 4)) != 0);
        if (IsJoinable) {
            terminate();
        }
    }

    /// <summary>
    /// Empty body; destroying this object releases nothing.
    /// </summary>
    internal unsafe static void IMovieSubtitlesSyncProgress_Destruct(IMovieSubtitlesSyncProgress* p) {
    }

    /// <summary>
    /// Passes the container's own address as both the tree and its allocator to EraseNameTreeHead,
    /// matching GetNameTreeAllocator, which reinterprets the container address in the same way.
    /// </summary>
    internal unsafe static void DestroyNameTree(std.em* container) {
        std.fq* @_Myt = (std.fq*)container;
        EraseNameTreeHead((std.NameTree*)@_Myt, (std.NameTreeAllocator*)container);
    }

    /// <summary>
    /// As in DestroyNameTree, the container address doubles as the allocator address, matching
    /// GetItemMapAllocator.
    /// </summary>
    internal unsafe static void DestroyItemMap(std.ItemMap* container) {
        std.ItemMap* @_Myt = container;
        EraseItemMapHead(@_Myt, (std.ItemMapAllocator*)container);
    }

    internal unsafe static void DestroyItemTree(std.ItemTree* container) {
        std.ItemTreeValue* @_Myt = (std.ItemTreeValue*)container;
        EraseItemTreeHead(@_Myt, (std.ItemTreeAllocator*)container);
    }

    /// <summary>
    /// Same pattern for the folder tree: the container is both the tree value and its allocator.
    /// </summary>
    internal unsafe static void DestroyFolderTree(std.FolderTree* container) {
        std.FolderTreeValue* @_Myt = (std.FolderTreeValue*)container;
        EraseFolderTreeHead(@_Myt, (std.FolderTreeAllocator*)container);
    }

    internal unsafe static void DestroyNameTree(std.et* container) {
        std.fn* @_Myt = (std.fn*)container;
        EraseNameTreeHead((std.NameTree*)@_Myt, (std.NameTreeAllocator*)container);
    }

    /// <summary>
    /// Adds value at the back. When last at offset 4 differs from end at offset 8 there is spare
    /// capacity and the element is built in place. Otherwise EmplaceEntryReallocate receives the
    /// current last address as the insertion point and grows the storage. Either way the new
    /// element's address is returned.
    /// </summary>
    internal unsafe static std.SubtitleEntry* EmplaceEntry(std.SubtitleEntryVector* vector, std.SubtitleEntry* value) {
        std.SubtitleEntryVector* @_Myt = vector;
        std.SubtitleEntry** @_Myptr = (std.SubtitleEntry**)((((nint)@_Myt) + 4));
        if ((*(int*)@_Myptr != *(int*)((((nint)@_Myt) + 8)))) {
            return EmplaceEntryInPlace(vector, value);
        } else {
            std.SubtitleEntry* @_Right = value;
            return EmplaceEntryReallocate(vector, *(int*)@_Myptr, @_Right);
        }
    }

    /// <summary>
    /// A LocalString is freed as a plain string buffer, so that buffer must be its first field.
    /// </summary>
    internal unsafe static void DestroyLocalString(PPQSubtitleJob.LocalString* p) {
        FreeStringBuffer((ATL.WideStringBuffer*)p);
    }

    internal unsafe static void DestroyWideStringHashSet(std.WideStringHashSet* container) {
        DestroyWideStringHash((std.WideStringHash*)container);
    }

    internal unsafe static void DestroyWideStringList(std.WideStringList* container) {
        TidyWideStringList(container);
    }

    /// <summary>
    /// Same decision as EmplaceEntry for 4-byte string elements: build in place when last differs
    /// from end, otherwise go through EmplaceStringReallocate at the current last position.
    /// </summary>
    internal unsafe static ATL.CStringW* EmplaceString(std.StringVector* vector, ATL.CStringW* value) {
        std.StringVector* @_Myt = vector;
        ATL.CStringW** @_Myptr = (ATL.CStringW**)((((nint)@_Myt) + 4));
        if ((*(int*)@_Myptr != *(int*)((((nint)@_Myt) + 8)))) {
            return EmplaceStringInPlace(vector, value);
        } else {
            ATL.CStringW* @_Right = value;
            return EmplaceStringReallocate(vector, *(int*)@_Myptr, @_Right);
        }
    }

    /// <summary>
    /// Precondition: last is below end, which EmplaceString checks before calling. The copy is
    /// built at last before last moves, so if ConstructStringCopy throws, the vector's size stays
    /// as it was.
    /// </summary>
    internal unsafe static ATL.CStringW* EmplaceStringInPlace(std.StringVector* vector, ATL.CStringW* value) {
        ATL.CStringW** @_Myptr = (ATL.CStringW**)((((nint)(vector)) + 4));
        ATL.CStringW* @_Right = value;
        int @_Where = *(int*)@_Myptr;
        ConstructStringCopy((void*)@_Where, @_Right);
        ATL.CStringW* @_Ptr = *@_Myptr;
        *((int*)(@_Myptr)) = *(((int*)(@_Myptr))) + 4;
        return @_Ptr;
    }

    internal unsafe static void DestroyStringVector(std.StringVector* vector) {
        TidyStringVector(vector);
    }

    /// <summary>
    /// Returns the subtitle file list the slot's handle points to; ToSubtitleFiles below does the
    /// same read. The list itself is returned, not a copy, so changes made through it are seen by
    /// every holder of the slot.
    /// </summary>
    [System.Security.SecuritySafeCritical()]
    internal unsafe static System.Collections.Generic.List<PPQSubtitleJob.SubtitleFile> GetSubtitleFiles(gcroot_SubtitleFiles* root) {
        var StateAsIntPtr = new System.IntPtr(*(int*)root);
        System.Runtime.InteropServices.GCHandle RetrievedState = ((System.Runtime.InteropServices.GCHandle)StateAsIntPtr);
        return (System.Collections.Generic.List<PPQSubtitleJob.SubtitleFile>)RetrievedState.Target;
    }

    [System.Security.SecuritySafeCritical()]
    internal unsafe static System.Collections.Generic.List<PPQSubtitleJob.SubtitleFile> ToSubtitleFiles(gcroot_SubtitleFiles* root) {
        var StateAsIntPtr = new System.IntPtr(*(int*)root);
        System.Runtime.InteropServices.GCHandle RetrievedState = ((System.Runtime.InteropServices.GCHandle)StateAsIntPtr);
        return (System.Collections.Generic.List<PPQSubtitleJob.SubtitleFile>)RetrievedState.Target;
    }

    /// <summary>
    /// Replaces the list the existing handle points to. The previous list is no longer held by this
    /// slot and can be collected if nothing else refers to it.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough()]
    [System.Security.SecurityCritical()]
    internal unsafe static gcroot_SubtitleFiles* AssignSubtitleFiles(gcroot_SubtitleFiles* root, System.Collections.Generic.List<PPQSubtitleJob.SubtitleFile> @t) {
        var StateAsIntPtr = new System.IntPtr(*(int*)root);
        System.Runtime.InteropServices.GCHandle @RetrievedState = ((System.Runtime.InteropServices.GCHandle)StateAsIntPtr);
        @RetrievedState.Target = @t;
        return root;
    }

    /// <summary>
    /// Frees the handle and zeroes the slot; InitSubtitleFiles must run again before the slot is
    /// used.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough()]
    [System.Security.SecurityCritical()]
    internal unsafe static void FreeSubtitleFiles(gcroot_SubtitleFiles* root) {
        var StateAsIntPtr = new System.IntPtr(*(int*)root);
        System.Runtime.InteropServices.GCHandle @RetrievedState = ((System.Runtime.InteropServices.GCHandle)StateAsIntPtr);
        RetrievedState.Free();
        *((int*)(root)) = 0;
    }

    /// <summary>
    /// Starts the slot with a handle whose target is null, so GetSubtitleFiles returns null until
    /// AssignSubtitleFiles stores a list.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough()]
    [System.Security.SecuritySafeCritical()]
    internal unsafe static gcroot_SubtitleFiles* InitSubtitleFiles(gcroot_SubtitleFiles* root) {
        var NewHandle = System.Runtime.InteropServices.GCHandle.Alloc(null);
        *((int*)(root)) = ((System.IntPtr)NewHandle).ToInt32();
        return root;
    }

    /// <summary>
    /// Destroys every element from first up to last, stepping 8 bytes, by erasing the name tree
    /// each element begins with. Setting last back to first empties the vector while end, and with
    /// it the allocated capacity, stays unchanged.
    /// </summary>
    internal unsafe static void ClearEntryVector(std.SubtitleEntryVector* vector) {
        std.SubtitleEntryVector* @_Myt = vector;
        std.SubtitleEntry** @_First = (std.SubtitleEntry**)@_Myt;
        std.SubtitleEntry** @_Mylast = (std.SubtitleEntry**)((((nint)@_Myt) + 4));
        std.SubtitleEntry* @_Last = *@_Mylast;
        std.SubtitleEntry* @_Ptr = *@_First;
        while ((@_Ptr != @_Last)) {
            std.SubtitleEntryAllocator* @_Al = (std.SubtitleEntryAllocator*)@_Ptr;
            EraseNameTreeHead((std.NameTree*)@_Ptr, (std.NameTreeAllocator*)@_Ptr);
            @_Ptr = (std.SubtitleEntry*)((((nint)@_Ptr) + 8));
        }

        (*@_Mylast) = (*@_First);
    }

    internal unsafe static void DestroyEntryVector(std.SubtitleEntryVector* vector) {
        TidyEntryVector(vector);
    }

    /// <summary>
    /// Sets first, last and end to null, which reads as an empty vector with no storage. Nothing is
    /// freed here.
    /// </summary>
    internal unsafe static std.SubtitleEntryVector* ResetEntryVector(std.SubtitleEntryVector* vector) {
        (*((int*)(vector))) = 0;
        (*((int*)((((nint)vector) + 4)))) = 0;
        (*((int*)((((nint)vector) + 8)))) = 0;
        return vector;
    }

    /// <summary>
    /// The counted-object pointer is read from offset 4. A registration holding null there has
    /// nothing to release and is skipped.
    /// </summary>
    internal unsafe static void ReleaseSharedCount(std.an* registration) {
        if ((*((int*)((((nint)registration) + 4))) != 0)) {
            ReleaseCountedBase(*((int*)((((nint)registration) + 4))));
        }
    }

    /// <summary>
    /// Same check-then-release as the overload above, for the other registration type.
    /// </summary>
    internal unsafe static void ReleaseSharedCount(std.ao* registration) {
        if ((*((int*)((((nint)registration) + 4))) != 0)) {
            ReleaseCountedBase(*((int*)((((nint)registration) + 4))));
        }
    }

    /// <summary>
    /// The guard holds a vector pointer at offset 0. When that pointer is non-null the vector is
    /// tidied, and a guard whose pointer was cleared to null does nothing.
    /// </summary>
    internal unsafe static void RunEntryVectorTidyGuard(std.SubtitleEntryVectorTidyGuard* guard) {
        if ((*((int*)(guard)) != 0)) {
            TidyEntryVector(*((std.SubtitleEntryVector**)(guard)));
        }
    }

    /// <summary>
    /// Stores only the element pointer; the container argument is not recorded in the iterator.
    /// </summary>
    internal unsafe static std.SubtitleEntryIterator* InitEntryIterator(std.SubtitleEntryIterator* iterator, std.SubtitleEntry* @_Parg, std._Container_base0* @_Pvector) {
        (*((std.SubtitleEntry**)(iterator))) = @_Parg;
        return iterator;
    }

    /// <summary>
    /// Returns the container's own address reinterpreted as the allocator; no separate allocator
    /// field is read.
    /// </summary>
    internal unsafe static std.fr* GetNameTreeAllocator(std.dz* container) {
        std.fr* @_Pal = (std.fr*)container;
        return @_Pal;
    }

    internal unsafe static std.ItemMapAllocator* GetItemMapAllocator(std.ItemMap* container) {
        std.ItemMapAllocator* @_Pal = (std.ItemMapAllocator*)container;
        return @_Pal;
    }

    /// <summary>
    /// Allocates room for _Newcapacity 8-byte entries, sets first and last to the start and end to
    /// just past the last slot, which gives an empty vector of that capacity. For a capacity of 10,
    /// end is first plus 80 bytes. For 0, AllocateEntries returns null and all three pointers
    /// become null.
    /// </summary>
    internal unsafe static void AllocateEntryVector(std.SubtitleEntryVector* vector, uint _Newcapacity) {
        std.SubtitleEntry* @_Newvec = AllocateEntries((std.SubtitleEntryAllocator*)vector, _Newcapacity);
        std.SubtitleEntryVector* @_Myt = vector;
        std.SubtitleEntry** @_Myfirst = (std.SubtitleEntry**)@_Myt;
        std.SubtitleEntry** @_Mylast = (std.SubtitleEntry**)((((nint)@_Myt) + 4));
        (*@_Myfirst) = @_Newvec;
        (*@_Mylast) = @_Newvec;
        std.SubtitleEntry** @_Myend = (std.SubtitleEntry**)((((nint)@_Myt) + 8));
        (*@_Myend) = (std.SubtitleEntry*)((((nint)@_Newvec) + ((int)_Newcapacity * 8)));
    }

    /// <summary>
    /// Destroys the entries in the range the same way ClearEntryVector does but leaves the vector's
    /// pointers as they are, so last still covers entries that are no longer live.
    /// </summary>
    internal unsafe static void DestroyEntryElements(std.SubtitleEntryVector* vector, std.SubtitleEntry* @_First, std.SubtitleEntry* @_Last) {
        std.SubtitleEntry* @_Ptr = @_First;
        while ((@_Ptr != @_Last)) {
            std.SubtitleEntryAllocator* @_Al = (std.SubtitleEntryAllocator*)@_Ptr;
            EraseNameTreeHead((std.NameTree*)@_Ptr, (std.NameTreeAllocator*)@_Ptr);
            @_Ptr = (std.SubtitleEntry*)((((nint)@_Ptr) + 8));
        }
    }

    /// <summary>
    /// Stores only the node pointer; the list argument is not kept.
    /// </summary>
    internal unsafe static std.WideStringListIterator* InitListIterator(std.WideStringListIterator* iterator, std.WideStringListNode* @_Pnode, std.WideStringList* @_Plist) {
        (*((std.WideStringListNode**)(iterator))) = @_Pnode;
        return iterator;
    }

    /// <summary>
    /// Swaps two trees by exchanging their head pointers at offset 0 and their counts at offset 4.
    /// No node is moved or copied, so existing node pointers stay valid and now belong to the other
    /// tree.
    /// </summary>
    internal unsafe static void SwapNameTrees(std.fa* left, std.fa* @_Right) {
        std.fn* @_Left = (std.fn*)left;
        std.fn* @_Left_hold = (std.fn*)@_Right;
        std.gs* @_Temp = *((std.gs**)(@_Left));
        *((std.gs**)(@_Left)) = *((std.gs**)(@_Left_hold));
        *((std.gs**)(@_Left_hold)) = @_Temp;
        uint* @_Right_size = (uint*)((((nint)@_Left_hold) + 4));
        uint* @_Left_size = (uint*)((((nint)@_Left) + 4));
        uint @_Temp_size = (*@_Left_size);
        (*@_Left_size) = (*@_Right_size);
        (*@_Right_size) = @_Temp_size;
    }

    /// <summary>
    /// Frees the buffer of each 4-byte string from first up to last; the vector's own pointers are
    /// not changed.
    /// </summary>
    internal unsafe static void DestroyStringElements(std.StringVector* vector, ATL.CStringW* @_First, ATL.CStringW* @_Last) {
        ATL.CStringW* @_Ptr = @_First;
        while ((@_Ptr != @_Last)) {
            FreeStringBuffer((ATL.WideStringBuffer*)@_Ptr);
            @_Ptr = (ATL.CStringW*)((((nint)@_Ptr) + 4));
        }
    }

    internal unsafe static std.SubtitleEntry* AllocateEntries(std.SubtitleEntryAllocator* allocator, uint _Count) {
        uint @_Max_possible_count = 536870911;
        // The limit keeps count times 8 within 32 bits. Above it, ThrowLengthError is called before any
        // multiply can overflow.
        if ((_Count > @_Max_possible_count)) {
            ThrowLengthError();
        }

        uint @_Bytes = (_Count * 8);
        void* @_Ptr;
        // Blocks of 4096 bytes or more go through AllocateLargeBlock and smaller ones through plain new. A count
        // of zero allocates nothing and returns null, so callers must not treat null as failure.
        if (@_Bytes >= 4096) {
            @_Ptr = AllocateLargeBlock(@_Bytes);
        } else if (@_Bytes != 0) {
            @_Ptr = AllocateMemory(@_Bytes);
        } else {
            @_Ptr = null;
        }
        return (std.SubtitleEntry*)(@_Ptr);
    }

    /// <summary>
    /// Each bucket slot is 4 bytes, so 1073741823 is the largest count whose byte size fits in 32
    /// bits. 1024 slots make exactly 4096 bytes and use AllocateLargeBlock, while 1023 make 4092
    /// bytes and use AllocateMemory.
    /// </summary>
    internal unsafe static std.WideStringListIterator* AllocateBucketArray(std.BucketArrayAllocator* allocator, uint _Count) {
        uint @_Max_possible_count = 1073741823;
        if ((_Count > @_Max_possible_count)) {
            ThrowLengthError();
        }

        uint @_Bytes = (_Count * 4);
        void* @_Ptr;
        if (@_Bytes >= 4096) {
            @_Ptr = AllocateLargeBlock(@_Bytes);
        } else if (@_Bytes != 0) {
            @_Ptr = AllocateMemory(@_Bytes);
        } else {
            @_Ptr = null;
        }
        return (std.WideStringListIterator*)(@_Ptr);
    }

    /// <summary>
    /// Frees every node reachable from the root stored at head offset 4. It then relinks all three
    /// head links to the head and sets the count at tree offset 4 to zero, leaving an empty tree
    /// with the same head. An empty tree's root is the head itself, whose byte 13 is set, so the
    /// loop does not run.
    /// </summary>
    internal unsafe static void ClearNameTree(std.dz* tree) {
        std.fq* @_Myt = (std.fq*)tree;
        std.gf* @_Head = *((std.gf**)(@_Myt));
        std.gf* @_Pnode = *((std.gf**)((((nint)@_Head) + 4)));
        std.fr* @_Al = (std.fr*)tree;
        // For each node along the offset 0 links, the subtree under offset 8 is erased first and
        // then the node is freed. The next pointer is read before the free because the node's
        // memory cannot be used afterwards.
        while ((*((sbyte*)((((nint)@_Pnode) + 13))) == 0)) {
            EraseNameTreeSubtree(@_Myt, @_Al, *((std.gf**)((((nint)@_Pnode) + 8))));
            std.gf* @_Pnext = *((std.gf**)(@_Pnode));
            FreeNameTreeNode((std.NameTreeAllocator*)@_Al, (std.NameTreeNode*)@_Pnode);
            @_Pnode = @_Pnext;
        }

        (*((std.gf**)((((nint)@_Head) + 4)))) = @_Head;
        (*((std.gf**)(@_Head))) = @_Head;
        (*((std.gf**)((((nint)@_Head) + 8)))) = @_Head;
        (*((int*)((((nint)@_Myt) + 4)))) = 0;
    }

    /// <summary>
    /// Same clearing steps as ClearNameTree for item map nodes: erase each subtree, free the node,
    /// then restore the self-linked empty head and a zero count.
    /// </summary>
    internal unsafe static void ClearItemMap(std.ItemMap* tree) {
        std.ItemMap* @_Myt = tree;
        std.ItemMapNode* @_Head = *((std.ItemMapNode**)(@_Myt));
        std.ItemMapNode* @_Pnode = *((std.ItemMapNode**)((((nint)@_Head) + 4)));
        std.ItemMapAllocator* @_Al = (std.ItemMapAllocator*)tree;
        while ((*((sbyte*)((((nint)@_Pnode) + 13))) == 0)) {
            EraseItemMapBranch(@_Myt, @_Al, *((std.ItemMapNode**)((((nint)@_Pnode) + 8))));
            std.ItemMapNode* @_Pnext = *((std.ItemMapNode**)(@_Pnode));
            FreeItemMapNode(@_Al, @_Pnode);
            @_Pnode = @_Pnext;
        }

        (*((std.ItemMapNode**)((((nint)@_Head) + 4)))) = @_Head;
        (*((std.ItemMapNode**)(@_Head))) = @_Head;
        (*((std.ItemMapNode**)((((nint)@_Head) + 8)))) = @_Head;
        (*((int*)((((nint)@_Myt) + 4)))) = 0;
    }

    /// <summary>
    /// List nodes are 32 bytes, so the limit is 134217727, and 134217727 times 32 is 4294967264,
    /// still within 32 bits. 128 nodes reach 4096 bytes and go to AllocateLargeBlock; 127 nodes,
    /// 4064 bytes, use AllocateMemory.
    /// </summary>
    internal unsafe static std.WideStringListNode* AllocateListNodes(std.WideStringListNodeAllocator* allocator, uint _Count) {
        uint @_Max_possible_count = 134217727;
        if ((_Count > @_Max_possible_count)) {
            ThrowLengthError();
        }

        uint @_Bytes = (_Count * 32);
        void* @_Ptr;
        if (@_Bytes >= 4096) {
            @_Ptr = AllocateLargeBlock(@_Bytes);
        } else if (@_Bytes != 0) {
            @_Ptr = AllocateMemory(@_Bytes);
        } else {
            @_Ptr = null;
        }
        return (std.WideStringListNode*)(@_Ptr);
    }

    /// <summary>
    /// Multiplies the 64-bit second count by 1000, so 90 seconds become 90000 milliseconds.
    /// </summary>
    internal unsafe static std.chrono.milliseconds* SecondsToMilliseconds(std.chrono.milliseconds* duration, std.chrono.seconds* @_Dur) {
        (*((long*)(duration))) = (*((long*)(@_Dur)) * 1000L);
        return duration;
    }

    /// <summary>
    /// Builds the sentinel head of an empty tree: one 24-byte node whose three links point to
    /// itself and whose bytes 12 and 13 are both 1. The erase and clear loops stop at a node with
    /// byte 13 set, so they never free the head.
    /// </summary>
    internal unsafe static std.gs* CreateNameTreeHead(std.fo* @_Al) {
        std.gs* @_Hnode = AllocateNameTreeNodes(@_Al, 1u);
        (*((std.gs**)(@_Hnode))) = @_Hnode;
        (*((std.gs**)((((nint)@_Hnode) + 4)))) = @_Hnode;
        (*((std.gs**)((((nint)@_Hnode) + 8)))) = @_Hnode;
        (*((sbyte*)((((nint)@_Hnode) + 12)))) = 1;
        (*((sbyte*)((((nint)@_Hnode) + 13)))) = 1;
        return @_Hnode;
    }

    /// <summary>
    /// Same sentinel setup as the head builder above, for the other node type.
    /// </summary>
    internal unsafe static std.gf* CreateNameTreeHead(std.fr* @_Al) {
        std.gf* @_Hnode = AllocateNameTreeNodes(@_Al, 1u);
        (*((std.gf**)(@_Hnode))) = @_Hnode;
        (*((std.gf**)((((nint)@_Hnode) + 4)))) = @_Hnode;
        (*((std.gf**)((((nint)@_Hnode) + 8)))) = @_Hnode;
        (*((sbyte*)((((nint)@_Hnode) + 12)))) = 1;
        (*((sbyte*)((((nint)@_Hnode) + 13)))) = 1;
        return @_Hnode;
    }

    /// <summary>
    /// Same self-linked sentinel with both flag bytes set to 1, for the item map.
    /// </summary>
    internal unsafe static std.ItemMapNode* CreateItemMapHead(std.ItemMapAllocator* @_Al) {
        std.ItemMapNode* @_Hnode = AllocateItemMapNodes(@_Al, 1u);
        (*((std.ItemMapNode**)(@_Hnode))) = @_Hnode;
        (*((std.ItemMapNode**)((((nint)@_Hnode) + 4)))) = @_Hnode;
        (*((std.ItemMapNode**)((((nint)@_Hnode) + 8)))) = @_Hnode;
        (*((sbyte*)((((nint)@_Hnode) + 12)))) = 1;
        (*((sbyte*)((((nint)@_Hnode) + 13)))) = 1;
        return @_Hnode;
    }

    /// <summary>
    /// Same sentinel setup for the folder tree.
    /// </summary>
    internal unsafe static std.FolderTreeNode* CreateFolderTreeHead(std.FolderTreeAllocator* @_Al) {
        std.FolderTreeNode* @_Hnode = AllocateFolderTreeNodes(@_Al, 1u);
        (*((std.FolderTreeNode**)(@_Hnode))) = @_Hnode;
        (*((std.FolderTreeNode**)((((nint)@_Hnode) + 4)))) = @_Hnode;
        (*((std.FolderTreeNode**)((((nint)@_Hnode) + 8)))) = @_Hnode;
        (*((sbyte*)((((nint)@_Hnode) + 12)))) = 1;
        (*((sbyte*)((((nint)@_Hnode) + 13)))) = 1;
        return @_Hnode;
    }

    /// <summary>
    /// Same sentinel setup for the item tree.
    /// </summary>
    internal unsafe static std.ItemTreeNode* CreateItemTreeHead(std.ItemTreeAllocator* @_Al) {
        std.ItemTreeNode* @_Hnode = AllocateItemTreeNodes(@_Al, 1u);
        (*((std.ItemTreeNode**)(@_Hnode))) = @_Hnode;
        (*((std.ItemTreeNode**)((((nint)@_Hnode) + 4)))) = @_Hnode;
        (*((std.ItemTreeNode**)((((nint)@_Hnode) + 8)))) = @_Hnode;
        (*((sbyte*)((((nint)@_Hnode) + 12)))) = 1;
        (*((sbyte*)((((nint)@_Hnode) + 13)))) = 1;
        return @_Hnode;
    }

    /// <summary>
    /// Erases a subtree by recursing into the link at offset 8, then freeing the node and moving on
    /// along offset 0. Recursion depth therefore follows the offset 8 links, while offset 0 links
    /// are walked in the loop. It stops at a node with byte 13 set.
    /// </summary>
    internal unsafe static void EraseNameTreeSubtree(std.fq* tree, std.fr* @_Al, std.gf* @_Rootnode) {
        while ((*((sbyte*)((((nint)@_Rootnode) + 13))) == 0)) {
            EraseNameTreeSubtree(tree, @_Al, *((std.gf**)((((nint)@_Rootnode) + 8))));
            // The next pointer must be read before FreeNameTreeNode, since the node is not usable
            // once freed.
            std.gf* @_Pnext = *((std.gf**)(@_Rootnode));
            FreeNameTreeNode((std.NameTreeAllocator*)@_Al, (std.NameTreeNode*)@_Rootnode);
            @_Rootnode = @_Pnext;
        }
    }

    /// <summary>
    /// Same recursion on offset 8 and loop on offset 0 as EraseNameTreeSubtree, for item map nodes.
    /// </summary>
    internal unsafe static void EraseItemMapBranch(std.ItemMap* tree, std.ItemMapAllocator* @_Al, std.ItemMapNode* @_Rootnode) {
        while ((*((sbyte*)((((nint)@_Rootnode) + 13))) == 0)) {
            EraseItemMapBranch(tree, @_Al, *((std.ItemMapNode**)((((nint)@_Rootnode) + 8))));
            std.ItemMapNode* @_Pnext = *((std.ItemMapNode**)(@_Rootnode));
            FreeItemMapNode(@_Al, @_Rootnode);
            @_Rootnode = @_Pnext;
        }
    }

    /// <summary>
    /// Empty body. The overloads below forward here, so destroying any of these allocators does
    /// nothing.
    /// </summary>
    internal unsafe static void DestroyAllocator(std.gv* value) {
    }

    /// <summary>
    /// Tells whether one more element would push the load above the maximum by comparing the float
    /// at offset 0 with (size + 1) divided by bucket count, where size is at offset 8 and bucket
    /// count at offset 28. With a maximum of 1.0, 8 elements and 8 buckets, 9 / 8 = 1.125 exceeds
    /// it and the result is true. A bucket count of zero yields infinity, so the result is true for
    /// any finite maximum.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal unsafe static bool NeedsRehash(std.WideStringHash* table) {
        uint @_Oldsize = *((uint*)((((nint)table) + 8)));
        uint @_Newsize = @_Oldsize + 1;
        float @_Max_load_factor = *((float*)(table));
        uint @_Bucket_count = *((uint*)((((nint)table) + 28)));
        return @_Max_load_factor < (double)(float)@_Newsize / (double)(float)@_Bucket_count;
    }

    /// <summary>
    /// Links the new node into the doubly linked list just ahead of _Insert_before, with the next
    /// link at offset 0 and the previous link at offset 4, and adds one to the count at offset 8.
    /// It then adjusts the bucket's low and high node pointers so the bucket still spans its run of
    /// nodes.
    /// </summary>
    internal unsafe static std.WideStringListNode* InsertHashNode(std.WideStringHash* table, uint @_Hashval, std.WideStringListNode* @_Insert_before, std.WideStringListNode* @_Newnode) {
        std.WideStringListNode* @_Insert_after = *((std.WideStringListNode**)((((nint)@_Insert_before) + 4)));
        (*((int*)((((nint)table) + 8)))) = (*((int*)((((nint)table) + 8))) + 1);
        (*((std.WideStringListNode**)(@_Newnode))) = @_Insert_before;
        (*((std.WideStringListNode**)((((nint)@_Newnode) + 4)))) = @_Insert_after;
        (*((std.WideStringListNode**)(@_Insert_after))) = @_Newnode;
        (*((std.WideStringListNode**)((((nint)@_Insert_before) + 4)))) = @_Newnode;
        std.WideStringListNode* @_Head = *((std.WideStringListNode**)((((nint)table) + 4)));
        std.WideStringListIterator* @_Vec = *((std.WideStringListIterator**)((((nint)table) + 12)));
        // The bucket index is the hash masked by the value at offset 24, and each bucket uses two
        // 4-byte pointers, low then high. Hash 0x2B with mask 7 selects bucket 3, whose low
        // pointer lies 24 bytes and high pointer 28 bytes into the array found at offset 12.
        uint @_Bucket = @_Hashval & *((uint*)((((nint)table) + 24)));
        std.WideStringListNode** @_Bucket_lo = (std.WideStringListNode**)((((nint)@_Vec) + (int)((@_Bucket << 1) * 4u)));
        std.WideStringListNode** @_Bucket_hi = (std.WideStringListNode**)((((nint)@_Vec) + (int)(((@_Bucket << 1) + 1u) * 4u)));
        // A low pointer equal to the list head marks an empty bucket, so the new node becomes both
        // ends. A node placed in front of the bucket's first node becomes the new low end, and one
        // placed after its last node becomes the new high end. An insert in the middle leaves both
        // ends unchanged.
        if ((*@_Bucket_lo == @_Head)) {
            (*@_Bucket_lo) = @_Newnode;
            (*@_Bucket_hi) = @_Newnode;
        } else if ((*@_Bucket_lo == @_Insert_before)) {
            (*@_Bucket_lo) = @_Newnode;
        } else if ((*@_Bucket_hi == @_Insert_after)) {
            (*@_Bucket_hi) = @_Newnode;
        }

        return @_Newnode;
    }

    internal unsafe static std.gs* AllocateNameTreeNodes(std.fo* allocator, uint _Count) {
        // A 24-byte node gives a limit of 178956970. At 171 nodes the request reaches 4104 bytes
        // and switches to AllocateLargeBlock.
        uint @_Max_possible_count = 178956970;
        if ((_Count > @_Max_possible_count)) {
            ThrowLengthError();
        }

        uint @_Bytes = (_Count * 24);
        void* @_Ptr;
        if (@_Bytes >= 4096) {
            @_Ptr = AllocateLargeBlock(@_Bytes);
        } else if (@_Bytes != 0) {
            @_Ptr = AllocateMemory(@_Bytes);
        } else {
            @_Ptr = null;
        }
        return (std.gs*)(@_Ptr);
    }

    /// <summary>
    /// Returns the container's address reinterpreted as its allocator.
    /// </summary>
    internal unsafe static std.hn* GetTreeAllocator(std.ei* container) {
        std.hn* @_Pal = (std.hn*)container;
        return @_Pal;
    }

    /// <summary>
    /// Same limits as the overload above: 24-byte nodes, at most 178956970 of them, and large
    /// blocks from 4096 bytes.
    /// </summary>
    internal unsafe static std.gf* AllocateNameTreeNodes(std.fr* allocator, uint _Count) {
        uint @_Max_possible_count = 178956970;
        if ((_Count > @_Max_possible_count)) {
            ThrowLengthError();
        }

        uint @_Bytes = (_Count * 24);
        void* @_Ptr;
        if (@_Bytes >= 4096) {
            @_Ptr = AllocateLargeBlock(@_Bytes);
        } else if (@_Bytes != 0) {
            @_Ptr = AllocateMemory(@_Bytes);
        } else {
            @_Ptr = null;
        }
        return (std.gf*)(@_Ptr);
    }

    /// <summary>
    /// Same 24-byte node sizing and 4096-byte split as AllocateNameTreeNodes.
    /// </summary>
    internal unsafe static std.ItemMapNode* AllocateItemMapNodes(std.ItemMapAllocator* allocator, uint _Count) {
        uint @_Max_possible_count = 178956970;
        if ((_Count > @_Max_possible_count)) {
            ThrowLengthError();
        }

        uint @_Bytes = (_Count * 24);
        void* @_Ptr;
        if (@_Bytes >= 4096) {
            @_Ptr = AllocateLargeBlock(@_Bytes);
        } else if (@_Bytes != 0) {
            @_Ptr = AllocateMemory(@_Bytes);
        } else {
            @_Ptr = null;
        }
        return (std.ItemMapNode*)(@_Ptr);
    }

    /// <summary>
    /// Same 24-byte node sizing, limit and block split, for folder nodes.
    /// </summary>
    internal unsafe static std.FolderTreeNode* AllocateFolderTreeNodes(std.FolderTreeAllocator* allocator, uint _Count) {
        uint @_Max_possible_count = 178956970;
        if ((_Count > @_Max_possible_count)) {
            ThrowLengthError();
        }

        uint @_Bytes = (_Count * 24);
        void* @_Ptr;
        if (@_Bytes >= 4096) {
            @_Ptr = AllocateLargeBlock(@_Bytes);
        } else if (@_Bytes != 0) {
            @_Ptr = AllocateMemory(@_Bytes);
        } else {
            @_Ptr = null;
        }
        return (std.FolderTreeNode*)(@_Ptr);
    }

    /// <summary>
    /// Same 24-byte node sizing, limit and block split, for item tree nodes.
    /// </summary>
    internal unsafe static std.ItemTreeNode* AllocateItemTreeNodes(std.ItemTreeAllocator* allocator, uint _Count) {
        uint @_Max_possible_count = 178956970;
        if ((_Count > @_Max_possible_count)) {
            ThrowLengthError();
        }

        uint @_Bytes = (_Count * 24);
        void* @_Ptr;
        if (@_Bytes >= 4096) {
            @_Ptr = AllocateLargeBlock(@_Bytes);
        } else if (@_Bytes != 0) {
            @_Ptr = AllocateMemory(@_Bytes);
        } else {
            @_Ptr = null;
        }
        return (std.ItemTreeNode*)(@_Ptr);
    }

    /// <summary>
    /// Strings take 4 bytes each, so the limit and split match AllocateBucketArray: 1024 strings
    /// take 4096 bytes and go to AllocateLargeBlock.
    /// </summary>
    internal unsafe static ATL.CStringW* AllocateStrings(std.allocator_CStringW* allocator, uint _Count) {
        uint @_Max_possible_count = 1073741823;
        if ((_Count > @_Max_possible_count)) {
            ThrowLengthError();
        }

        uint @_Bytes = (_Count * 4);
        void* @_Ptr;
        if (@_Bytes >= 4096) {
            @_Ptr = AllocateLargeBlock(@_Bytes);
        } else if (@_Bytes != 0) {
            @_Ptr = AllocateMemory(@_Bytes);
        } else {
            @_Ptr = null;
        }
        return (ATL.CStringW*)(@_Ptr);
    }

    /// <summary>
    /// Forwards to the empty overload, so nothing is destroyed; the overloads that follow do the
    /// same.
    /// </summary>
    internal unsafe static void DestroyAllocator(std.hp* p) {
        DestroyAllocator((std.gv*)p);
    }

    internal unsafe static void DestroyAllocator(std.hq* p) {
        DestroyAllocator((std.gv*)p);
    }

    internal unsafe static void DestroyAllocator(std.hs* p) {
        DestroyAllocator((std.gv*)p);
    }

    internal unsafe static void DestroyAllocator(std.ht* p) {
        DestroyAllocator((std.gv*)p);
    }

    internal unsafe static void DestroyAllocator(std.hu* p) {
        DestroyAllocator((std.gv*)p);
    }

    internal unsafe static void DestroyAllocator(std.hv* p) {
        DestroyAllocator((std.gv*)p);
    }

    /// <summary>
    /// Same steps as EmplaceEntry: build in place when last differs from end, otherwise reallocate
    /// at the current last.
    /// </summary>
    internal unsafe static std.SubtitleEntry* PushBackEntry(std.SubtitleEntryVector* vector, std.SubtitleEntry* value) {
        std.SubtitleEntryVector* @_Myt = vector;
        std.SubtitleEntry** @_Myptr = (std.SubtitleEntry**)((((nint)@_Myt) + 4));
        if ((*(int*)@_Myptr != *(int*)((((nint)@_Myt) + 8)))) {
            return EmplaceEntryInPlace(vector, value);
        } else {
            std.SubtitleEntry* @_Right = value;
            return EmplaceEntryReallocate(vector, *(int*)@_Myptr, @_Right);
        }
    }

    /// <summary>
    /// Clears the hash table the guard points to when that pointer is non-null; a guard set to null
    /// does nothing.
    /// </summary>
    internal unsafe static void RunHashClearGuard(std.WideStringHash._Clear_guard* guard) {
        if ((*((int*)(guard)) != 0)) {
            ClearWideStringHash(*((std.WideStringHash**)(guard)));
        }
    }

    /// <summary>
    /// Reads the minute count as a 32-bit int and multiplies it by 60000L, so the product is
    /// computed in 64 bits. For example, 40000 minutes give 2400000000 milliseconds, which would
    /// not fit in an int.
    /// </summary>
    internal unsafe static std.chrono.milliseconds* MinutesToMilliseconds(std.chrono.milliseconds* duration, std.chrono.minutes* @_Dur) {
        (*((long*)(duration))) = (*((int*)(@_Dur)) * 60000L);
        return duration;
    }

    /// <summary>
    /// Same walk as the other EraseNameTreeSubtree overload, for the other node type.
    /// </summary>
    internal unsafe static void EraseNameTreeSubtree(std.fn* tree, std.fo* @_Al, std.gs* @_Rootnode) {
        while ((*((sbyte*)((((nint)@_Rootnode) + 13))) == 0)) {
            EraseNameTreeSubtree(tree, @_Al, *((std.gs**)((((nint)@_Rootnode) + 8))));
            std.gs* @_Pnext = *((std.gs**)(@_Rootnode));
            FreeNameTreeNode((std.NameTreeAllocator*)@_Al, (std.NameTreeNode*)@_Rootnode);
            @_Rootnode = @_Pnext;
        }
    }

    /// <summary>
    /// Recurses into offset 8, frees each node and follows offset 0, stopping at a node with byte
    /// 13 set. The next pointer is taken before FreeFolderNode runs.
    /// </summary>
    internal unsafe static void EraseFolderTreeSubtree(std.FolderTreeValue* tree, std.FolderTreeAllocator* @_Al, std.FolderTreeNode* @_Rootnode) {
        while ((*((sbyte*)((((nint)@_Rootnode) + 13))) == 0)) {
            EraseFolderTreeSubtree(tree, @_Al, *((std.FolderTreeNode**)((((nint)@_Rootnode) + 8))));
            std.FolderTreeNode* @_Pnext = *((std.FolderTreeNode**)(@_Rootnode));
            FreeFolderNode(@_Al, @_Rootnode);
            @_Rootnode = @_Pnext;
        }
    }

    /// <summary>
    /// Same walk for item tree nodes, reading the next pointer before FreeItemNode.
    /// </summary>
    internal unsafe static void EraseItemTreeSubtree(std.ItemTreeValue* tree, std.ItemTreeAllocator* @_Al, std.ItemTreeNode* @_Rootnode) {
        while ((*((sbyte*)((((nint)@_Rootnode) + 13))) == 0)) {
            EraseItemTreeSubtree(tree, @_Al, *((std.ItemTreeNode**)((((nint)@_Rootnode) + 8))));
            std.ItemTreeNode* @_Pnext = *((std.ItemTreeNode**)(@_Rootnode));
            FreeItemNode(@_Al, @_Rootnode);
            @_Rootnode = @_Pnext;
        }
    }

    /// <summary>
    /// Destroys one entry by erasing the name tree at its start; the entry's own memory is not
    /// released here.
    /// </summary>
    internal unsafe static void DestroyEntry(std.SubtitleEntry* element) {
        std.SubtitleEntryAllocator* @_Destroyer = (std.SubtitleEntryAllocator*)element;
        EraseNameTreeHead((std.NameTree*)element, (std.NameTreeAllocator*)element);
    }

    /// <summary>
    /// The range holds first at offset 0 and last at offset 4. The buffer of each 4-byte string
    /// between them is freed, and an empty range, where first equals last, does nothing.
    /// </summary>
    internal unsafe static void DestroyStringRange(std.StringRange* range) {
        ATL.CStringW* @_First = *((ATL.CStringW**)(range));
        ATL.CStringW* @_Last = *((ATL.CStringW**)((((nint)range) + 4)));
        ATL.CStringW* @_Ptr = @_First;
        while ((@_Ptr != @_Last)) {
            FreeStringBuffer((ATL.WideStringBuffer*)@_Ptr);
            @_Ptr = (ATL.CStringW*)((((nint)@_Ptr) + 4));
        }
    }

    /// <summary>
    /// The entry is erased only when the value at offset 4 is nonzero. The pointer at offset 0
    /// serves as both the tree and the allocator.
    /// </summary>
    internal unsafe static void DestroyHeldEntry(std.SubtitleEntryHolder* holder) {
        if ((*((int*)((((nint)holder) + 4))) != 0)) {
            EraseNameTreeHead(*((std.NameTree**)(holder)), *((std.NameTreeAllocator**)(holder)));
        }
    }

    /// <summary>
    /// Erases the name tree of each 8-byte entry between first at offset 0 and last at offset 4.
    /// </summary>
    internal unsafe static void DestroyEntryRange(std.SubtitleEntryRange* range) {
        std.SubtitleEntry* @_First = *((std.SubtitleEntry**)(range));
        std.SubtitleEntry* @_Last = *((std.SubtitleEntry**)((((nint)range) + 4)));
        std.SubtitleEntry* @_Ptr = @_First;
        while ((@_Ptr != @_Last)) {
            std.SubtitleEntryAllocator* @_Destroyer = (std.SubtitleEntryAllocator*)@_Ptr;
            EraseNameTreeHead((std.NameTree*)@_Ptr, (std.NameTreeAllocator*)@_Ptr);
            @_Ptr = (std.SubtitleEntry*)((((nint)@_Ptr) + 8));
        }
    }

    /// <summary>
    /// Frees the block at offset 0 with a size of 16 bytes when that pointer is non-null; a null
    /// pointer skips the call.
    /// </summary>
    internal unsafe static void DeleteHeldBlock(std.iv* holder) {
        if ((*((int*)(holder)) != 0)) {
            delete(*((void**)(holder)), 16u);
        }
    }

    /// <summary>
    /// Hashes a number of characters equal to the length at offset 16. When the value at offset 20
    /// is 8 or more, the characters are read through the pointer at offset 0. Below 8, they lie
    /// inside the object from its first byte, so a value of 7 hashes the inline characters.
    /// </summary>
    internal unsafe static uint HashWideString(std.WideStringHasher* hasher, std.WideString* @_Keyval) {
        uint @_Size = *((uint*)((((nint)@_Keyval) + 16)));
        char* @_Keyptr = (char*)@_Keyval;
        if ((8u <= *((uint*)((((nint)@_Keyval) + 20))))) {
            @_Keyptr = *((char**)(@_Keyval));
        }

        return HashWideChars(@_Keyptr, @_Size);
    }

    /// <summary>
    /// Same 24-byte node limit and size split as the other node allocators.
    /// </summary>
    internal unsafe static std.gl* AllocateTreeNodes(std.hn* allocator, uint _Count) {
        uint @_Max_possible_count = 178956970;
        if ((_Count > @_Max_possible_count)) {
            ThrowLengthError();
        }

        uint @_Bytes = (_Count * 24);
        void* @_Ptr;
        if (@_Bytes >= 4096) {
            @_Ptr = AllocateLargeBlock(@_Bytes);
        } else if (@_Bytes != 0) {
            @_Ptr = AllocateMemory(@_Bytes);
        } else {
            @_Ptr = null;
        }
        return (std.gl*)(@_Ptr);
    }

    /// <summary>
    /// Frees the subtree rooted at _Rootnode with the same recursion on offset 8 and loop on offset
    /// 0 as EraseNameTreeSubtree. The head sentinel, recognized by byte 13, is left in place.
    /// </summary>
    internal unsafe static void EraseNameTreeBranch(std.fq* tree, std.fr* @_Al, std.gf* @_Rootnode) {
        std.gf* @_Todo = @_Rootnode;
        while ((*((sbyte*)((((nint)@_Todo) + 13))) == 0)) {
            EraseNameTreeBranch(tree, @_Al, *((std.gf**)((((nint)@_Todo) + 8))));
            std.gf* @_Pnext = *((std.gf**)(@_Todo));
            FreeNameTreeNode((std.NameTreeAllocator*)@_Al, (std.NameTreeNode*)@_Todo);
            @_Todo = @_Pnext;
        }
    }
}
