/*
 * Owns a native shared thread-data block and frees it on disposal. The block's first word points
 * to a DiskOperationHandlerThread, and its second word is a reference count. handlerThreadData
 * reads the thread pointer. Dispose() runs Dispose(true) and suppresses finalization. Both
 * branches of Dispose(bool) end in ReleaseThreadData, which releases the count if it is set and
 * deletes the 8-byte block.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using TormeraItems;
using ManagedConfig;

internal partial class CDiskOperationsHandlerImpl : IDiskOperationsHandler, IDisposable
{
    protected string m_strWorkingFolder;

    protected string m_strPrePostBuffersFolder;

    private unsafe boost.SharedThreadDataBlock* pHandlerThreadDataPtr;

    private void DisposeResources()
    {
        ReleaseThreadData();
    }

    private unsafe void ReleaseThreadData()
    {
        boost.SharedThreadDataBlock* ptr = pHandlerThreadDataPtr;
        if (null != ptr)
        {
            // The count sits 4 bytes into the block, after the thread pointer; a zero word means
            // there is no count to release.
            boost.detail.shared_count* value = (boost.detail.shared_count*)((nint)ptr + 4);
            if (0 != *(int*)value)
            {
                Module1.ReleaseCountedBase(*(int*)value);
            }
            // The block itself is deleted whether or not a count was present.
            Module1.delete(ptr, 8u);
        }
        GC.KeepAlive(this);
    }

    private unsafe DiskOperationHandlerThread* handlerThreadData()
    {
        DiskOperationHandlerThread* result;
        boost.SharedThreadDataBlock* ptr = pHandlerThreadDataPtr;
        // The first word of the block is the thread pointer, so the block pointer must be non-null
        // before this call.
        DiskOperationHandlerThread* threadData = *(DiskOperationHandlerThread**)ptr;
        GC.KeepAlive(this);
        result = threadData;
        return result;
    }

    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            DisposeResources();
            return;
        }
        ReleaseThreadData();
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}
