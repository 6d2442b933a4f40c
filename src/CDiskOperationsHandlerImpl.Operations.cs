using System;
using System.IO;
using MediaManager.Tagging;

internal partial class CDiskOperationsHandlerImpl
{
    /// <summary>
    /// Works in the temporary folder's PostProcessing folder.
    /// </summary>
    public CDiskOperationsHandlerImpl()
        : this(Path.Combine(Path.GetTempPath(), "PostProcessing"), Path.Combine(Path.GetTempPath(), "PostProcessing", "PrePostBuffers"))
    {
    }

    /// <summary>
    /// Starts the handler thread, held through the shared block: the thread data at +0 and its
    /// shared count at +4.
    /// </summary>
    public unsafe CDiskOperationsHandlerImpl(string workingFolder, string prePostBuffersFolder)
    {
        m_strWorkingFolder = workingFolder;
        m_strPrePostBuffersFolder = prePostBuffersFolder;
        DiskOperationHandlerThread* threadData = Module1.CreateHandlerThread(workingFolder);
        boost.SharedThreadDataBlock* block = (boost.SharedThreadDataBlock*)Module1.AllocateMemory(8u);
        *(int*)block = (int)threadData;
        *(int*)((nint)block + 4) = (int)Module1.CreateHandlerThreadCount(threadData);
        pHandlerThreadDataPtr = block;
    }

    /// <summary>
    /// Queues an operation that saves the tags to the file; the tags are read back afterwards,
    /// which fills in the duration.
    /// </summary>
    public unsafe uint AddWriteTagsOperation(string filePath, string tormeraId, TagsCollection tags)
    {
        byte* data = stackalloc byte[20];
        *(int*)data = Module1.WriteTagsOperation;
        *(int*)(data + 4) = 0;
        *(int*)(data + 8) = 0;
        Module1.AssignManagedString((ATL.FixedSizeHandle*)(data + 4), filePath);
        Module1.AssignManagedString((ATL.FixedSizeHandle*)(data + 8), tormeraId);
        Module1.SetTags(Module1.AllocTagsHandle((TagsHandle*)(data + 12)), tags);
        data[16] = 1;
        uint opId = Module1.AddDiskOperation(handlerThreadData(), (DiskOperationData*)data);
        Module1.DestroyDiskOperationData((DiskOperationData*)data);
        return opId;
    }

    public unsafe void SuspendOperation(uint opId)
    {
        Module1.ChangeDiskOperationState(handlerThreadData(), opId, DiskOperationState.Queued, DiskOperationState.Suspended);
    }

    public unsafe void ResumeOperation(uint opId)
    {
        Module1.ChangeDiskOperationState(handlerThreadData(), opId, DiskOperationState.Suspended, DiskOperationState.Queued);
    }

    public unsafe void DeleteOperation(uint opId)
    {
        Module1.DeleteDiskOperation(handlerThreadData(), opId);
    }

    public unsafe PostProcessing.JobStateType GetOperationState(uint opId)
    {
        return Module1.GetDiskOperationState(handlerThreadData(), opId);
    }
}
