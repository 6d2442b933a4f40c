using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using MediaManager.Tagging;

/// <summary>
/// The states of a DiskOperation (+4). Deleted marks one that was deleted while it ran: the
/// handler thread frees it when it is done.
/// </summary>
internal enum DiskOperationState
{
    Queued,
    Running,
    Suspended,
    Finished,
    Failed,
    Deleted
}

/// <summary>
/// The disk-operations handler thread. DiskOperationHandlerThread (108 bytes): +0 gcroot of the
/// managed thread, +4 gcroot of the lock object, +8 the queue (std.HandlerQueue: +0 array of
/// DiskOperation*, +4 count, +8 capacity) in the order the operations were added, +20 the last id
/// given out, +24 the stop flag, +28 the working folder (CStringW). DiskOperation (28 bytes): +0 id,
/// +4 state, +8 DiskOperationData (+0 type, +4 file path, +8 unique id of the item, +12 tags,
/// +16 read the tags back after saving, which fills in the duration).
/// </summary>
internal partial class Module1
{
    internal const int WriteTagsOperation = 1;

    [System.Security.SecuritySafeCritical]
    internal static unsafe TagsCollection GetTags(TagsHandle* a)
    {
        nint b = new IntPtr(*(int*)a);
        GCHandle c = (GCHandle)b;
        return (TagsCollection)c.Target;
    }

    private static unsafe void** handlerThreadCountVtable;

    /// <summary>
    /// The shared count of the thread block (boost's sp_counted_impl_p): +0 vtable, +4 use count,
    /// +8 weak count, +12 the block. The vtable has boost's order: deleting destructor, dispose,
    /// destroy and the three deleter lookups.
    /// </summary>
    internal static unsafe boost.detail.HandlerThreadCountedImpl* CreateHandlerThreadCount(DiskOperationHandlerThread* px)
    {
        if (handlerThreadCountVtable == null)
        {
            void** vtable = (void**)AllocateMemory(24u);
            vtable[0] = (delegate*<boost.detail.HandlerThreadCountedImpl*, uint, void*>)&DeleteHandlerThreadCount;
            vtable[1] = (delegate*<boost.detail.HandlerThreadCountedImpl*, void>)&DisposeHandlerThread;
            vtable[2] = (delegate*<boost.detail.HandlerThreadCountedImpl*, void>)&DestroyHandlerThreadCount;
            vtable[3] = (delegate*<boost.detail.HandlerThreadCountedImpl*, type_info*, void*>)&GetHandlerThreadDeleter;
            vtable[4] = (delegate*<boost.detail.HandlerThreadCountedImpl*, type_info*, void*>)&GetHandlerThreadLocalDeleter;
            vtable[5] = (delegate*<boost.detail.HandlerThreadCountedImpl*, void*>)&GetHandlerThreadUntypedDeleter;
            handlerThreadCountVtable = vtable;
        }
        int* a = (int*)AllocateMemory(16u);
        a[0] = (int)handlerThreadCountVtable;
        a[1] = 1;
        a[2] = 1;
        a[3] = (int)px;
        return (boost.detail.HandlerThreadCountedImpl*)a;
    }

    internal static unsafe void* DeleteHandlerThreadCount(boost.detail.HandlerThreadCountedImpl* a, uint flags)
    {
        if ((flags & 1) != 0)
        {
            @delete(a, 16u);
        }
        return a;
    }

    internal static unsafe void DestroyHandlerThreadCount(boost.detail.HandlerThreadCountedImpl* a)
    {
        @delete(a, 16u);
    }

    [System.Security.SecuritySafeCritical]
    private static unsafe object GetHandlerThreadObject(DiskOperationHandlerThread* a, int offset)
    {
        nint b = new IntPtr(*(int*)((byte*)a + offset));
        GCHandle c = (GCHandle)b;
        return c.Target;
    }

    /// <summary>
    /// Builds the thread block and starts its thread; it copies the working folder.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe DiskOperationHandlerThread* CreateHandlerThread(string workingFolder)
    {
        byte* a = (byte*)AllocateMemory(108u);
        for (int i = 0; i < 108; i++)
        {
            a[i] = 0;
        }
        Thread thread = new Thread(RunHandlerThread);
        thread.IsBackground = true;
        *(int*)a = ((IntPtr)GCHandle.Alloc(thread)).ToInt32();
        *(int*)(a + 4) = ((IntPtr)GCHandle.Alloc(new object())).ToInt32();
        AssignManagedString((ATL.FixedSizeHandle*)(a + 28), workingFolder);
        thread.Start((IntPtr)a);
        return (DiskOperationHandlerThread*)a;
    }

    /// <summary>
    /// Stops the thread once the operation it runs is done, then frees what the block holds.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe void DestroyHandlerThread(DiskOperationHandlerThread* a)
    {
        object sync = GetHandlerThreadObject(a, 4);
        lock (sync)
        {
            *((byte*)a + 24) = 1;
            Monitor.PulseAll(sync);
        }
        ((Thread)GetHandlerThreadObject(a, 0)).Join();
        DestroyHandlerQueue((std.HandlerQueue*)((byte*)a + 8));
        FreeStringBuffer((ATL.WideStringBuffer*)((byte*)a + 28));
        ((GCHandle)new IntPtr(*(int*)a)).Free();
        ((GCHandle)new IntPtr(*(int*)((byte*)a + 4))).Free();
    }

    /// <summary>
    /// Destroys the operations still in the queue and frees its array.
    /// </summary>
    internal static unsafe void DestroyHandlerQueueBase(std.HandlerQueueBase* a)
    {
        DiskOperation** items = *(DiskOperation***)a;
        int count = *(int*)((byte*)a + 4);
        for (int i = 0; i < count; i++)
        {
            DestroyDiskOperation(items[i]);
        }
        if (items != null)
        {
            @delete(items, (uint)(*(int*)((byte*)a + 8) * 4));
        }
        *(int*)a = 0;
        *(int*)((byte*)a + 4) = 0;
        *(int*)((byte*)a + 8) = 0;
    }

    private static unsafe void PushDiskOperation(std.HandlerQueue* a, DiskOperation* op)
    {
        int count = *(int*)((byte*)a + 4);
        int capacity = *(int*)((byte*)a + 8);
        DiskOperation** items = *(DiskOperation***)a;
        if (count == capacity)
        {
            int grown = capacity == 0 ? 8 : capacity * 2;
            DiskOperation** bigger = (DiskOperation**)AllocateMemory((uint)(grown * 4));
            for (int i = 0; i < count; i++)
            {
                bigger[i] = items[i];
            }
            if (items != null)
            {
                @delete(items, (uint)(capacity * 4));
            }
            items = bigger;
            *(DiskOperation***)a = bigger;
            *(int*)((byte*)a + 8) = grown;
        }
        items[count] = op;
        *(int*)((byte*)a + 4) = count + 1;
    }

    /// <summary>
    /// The queue index of the operation with this id, or -1.
    /// </summary>
    private static unsafe int FindDiskOperation(std.HandlerQueue* a, uint opId)
    {
        DiskOperation** items = *(DiskOperation***)a;
        int count = *(int*)((byte*)a + 4);
        for (int i = 0; i < count; i++)
        {
            if (*(uint*)items[i] == opId)
            {
                return i;
            }
        }
        return -1;
    }

    private static unsafe DiskOperation* RemoveDiskOperationAt(std.HandlerQueue* a, int index)
    {
        DiskOperation** items = *(DiskOperation***)a;
        int count = *(int*)((byte*)a + 4) - 1;
        DiskOperation* op = items[index];
        for (int i = index; i < count; i++)
        {
            items[i] = items[i + 1];
        }
        *(int*)((byte*)a + 4) = count;
        return op;
    }

    /// <summary>
    /// Queues a copy of data under the next id and wakes the thread.
    /// </summary>
    internal static unsafe uint AddDiskOperation(DiskOperationHandlerThread* a, DiskOperationData* data)
    {
        object sync = GetHandlerThreadObject(a, 4);
        lock (sync)
        {
            uint opId = *(uint*)((byte*)a + 20) + 1;
            *(uint*)((byte*)a + 20) = opId;
            PushDiskOperation((std.HandlerQueue*)((byte*)a + 8), CreateDiskOperation(opId, data));
            Monitor.PulseAll(sync);
            return opId;
        }
    }

    /// <summary>
    /// Moves the operation from one state to another (suspend: Queued to Suspended, resume: back);
    /// in any other state it is left alone.
    /// </summary>
    internal static unsafe void ChangeDiskOperationState(DiskOperationHandlerThread* a, uint opId, DiskOperationState from, DiskOperationState to)
    {
        object sync = GetHandlerThreadObject(a, 4);
        lock (sync)
        {
            std.HandlerQueue* queue = (std.HandlerQueue*)((byte*)a + 8);
            int index = FindDiskOperation(queue, opId);
            if (index >= 0 && *(int*)((byte*)(*(DiskOperation***)queue)[index] + 4) == (int)from)
            {
                *(int*)((byte*)(*(DiskOperation***)queue)[index] + 4) = (int)to;
                Monitor.PulseAll(sync);
            }
        }
    }

    /// <summary>
    /// Takes the operation out of the queue; a running one is freed by the thread when it is done.
    /// </summary>
    internal static unsafe void DeleteDiskOperation(DiskOperationHandlerThread* a, uint opId)
    {
        lock (GetHandlerThreadObject(a, 4))
        {
            std.HandlerQueue* queue = (std.HandlerQueue*)((byte*)a + 8);
            int index = FindDiskOperation(queue, opId);
            if (index >= 0)
            {
                DiskOperation* op = RemoveDiskOperationAt(queue, index);
                if (*(int*)((byte*)op + 4) == (int)DiskOperationState.Running)
                {
                    *(int*)((byte*)op + 4) = (int)DiskOperationState.Deleted;
                }
                else
                {
                    DestroyDiskOperation(op);
                }
            }
        }
    }

    /// <summary>
    /// The job state of the operation: queued or running is StartPerformed, suspended Inactive; an
    /// id that is not in the queue is Failed.
    /// </summary>
    internal static unsafe PostProcessing.JobStateType GetDiskOperationState(DiskOperationHandlerThread* a, uint opId)
    {
        lock (GetHandlerThreadObject(a, 4))
        {
            std.HandlerQueue* queue = (std.HandlerQueue*)((byte*)a + 8);
            int index = FindDiskOperation(queue, opId);
            if (index < 0)
            {
                return PostProcessing.JobStateType.Failed;
            }
            switch ((DiskOperationState)(*(int*)((byte*)(*(DiskOperation***)queue)[index] + 4)))
            {
                case DiskOperationState.Suspended:
                    return PostProcessing.JobStateType.Inactive;
                case DiskOperationState.Finished:
                    return PostProcessing.JobStateType.Finished;
                case DiskOperationState.Failed:
                    return PostProcessing.JobStateType.Failed;
                default:
                    return PostProcessing.JobStateType.StartPerformed;
            }
        }
    }

    /// <summary>
    /// A new queued operation holding a copy of data; the tags object is shared, not copied.
    /// </summary>
    internal static unsafe DiskOperation* CreateDiskOperation(uint opId, DiskOperationData* data)
    {
        byte* op = (byte*)AllocateMemory(28u);
        *(uint*)op = opId;
        *(int*)(op + 4) = (int)DiskOperationState.Queued;
        *(int*)(op + 12) = 0;
        *(int*)(op + 16) = 0;
        AllocTagsHandle((TagsHandle*)(op + 20));
        CopyDiskOperationData((DiskOperationData*)(op + 8), data);
        return (DiskOperation*)op;
    }

    internal static unsafe void DestroyDiskOperationData(DiskOperationData* a)
    {
        FreeStringBuffer((ATL.WideStringBuffer*)((byte*)a + 4));
        FreeStringBuffer((ATL.WideStringBuffer*)((byte*)a + 8));
        FreeTagsHandle((TagsHandle*)((byte*)a + 12));
    }

    internal static unsafe void DestroyDiskOperation(DiskOperation* a)
    {
        DestroyDiskOperationData((DiskOperationData*)((byte*)a + 8));
        @delete(a, 28u);
    }

    /// <summary>
    /// The handler thread: it runs the first queued operation of the queue, one at a time, and
    /// waits while none is queued, until the stop flag is set.
    /// </summary>
    private static unsafe void RunHandlerThread(object threadData)
    {
        DiskOperationHandlerThread* a = (DiskOperationHandlerThread*)((IntPtr)threadData).ToPointer();
        std.HandlerQueue* queue = (std.HandlerQueue*)((byte*)a + 8);
        object sync = GetHandlerThreadObject(a, 4);
        while (true)
        {
            DiskOperation* op = null;
            lock (sync)
            {
                while (*((byte*)a + 24) == 0 && op == null)
                {
                    DiskOperation** items = *(DiskOperation***)queue;
                    int count = *(int*)((byte*)queue + 4);
                    for (int i = 0; i < count && op == null; i++)
                    {
                        if (*(int*)((byte*)items[i] + 4) == (int)DiskOperationState.Queued)
                        {
                            op = items[i];
                        }
                    }
                    if (op == null)
                    {
                        Monitor.Wait(sync);
                    }
                }
                if (op == null)
                {
                    return;
                }
                *(int*)((byte*)op + 4) = (int)DiskOperationState.Running;
            }
            DiskOperationState result = RunDiskOperation(a, (DiskOperationData*)((byte*)op + 8)) ? DiskOperationState.Finished : DiskOperationState.Failed;
            lock (sync)
            {
                if (*(int*)((byte*)op + 4) == (int)DiskOperationState.Deleted)
                {
                    DestroyDiskOperation(op);
                }
                else
                {
                    *(int*)((byte*)op + 4) = (int)result;
                }
            }
        }
    }

    /// <summary>
    /// Writes the tags on a copy in the working folder, named by the item's unique id, and puts
    /// the copy in place of the file, so a failed save leaves the file as it was.
    /// </summary>
    private static unsafe bool RunDiskOperation(DiskOperationHandlerThread* a, DiskOperationData* data)
    {
        if (*(int*)data != WriteTagsOperation)
        {
            return false;
        }
        string filePath = new string(GetStringBuffer((ATL.NameBuffer*)((byte*)data + 4)));
        string workingFolder = new string(GetStringBuffer((ATL.NameBuffer*)((byte*)a + 28)));
        string copyPath = Path.Combine(workingFolder, new string(GetStringBuffer((ATL.NameBuffer*)((byte*)data + 8))) + Path.GetExtension(filePath));
        TagsCollection tags = GetTags((TagsHandle*)((byte*)data + 12));
        try
        {
            Directory.CreateDirectory(workingFolder);
            File.Copy(filePath, copyPath, true);
            SaveTags(copyPath, tags);
            if (*((byte*)data + 16) != 0)
            {
                ReadTags(copyPath, tags);
            }
            File.Copy(copyPath, filePath, true);
            File.Delete(copyPath);
            return true;
        }
        catch (Exception)
        {
            if (File.Exists(copyPath))
            {
                File.Delete(copyPath);
            }
            return false;
        }
    }
}
