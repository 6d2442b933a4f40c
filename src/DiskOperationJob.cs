/*
 * Base for jobs that run as a single operation in a disk-operations handler, tracked by an id
 * where 0 means no operation exists. startJob adds the operation on the first start and resumes it
 * afterwards. stopJob suspends it, and releaseJob deletes it and clears the id. Subclasses provide
 * the operation through addDiskOperation.
 */
using ManagedInterfaces;
using System.Runtime.InteropServices;
using TormeraItems;
using MediaManager.Tagging;

internal partial class DiskOperationJob : PostProcessing.PPQJob
{
    protected IDiskOperationsHandler diskOpsHandler;

    protected string filePath;

    protected string tormeraId;

    protected TagsCollection m_Tags;

    private PostProcessing.JobStateType jobState;

    private uint opId;

    [return: MarshalAs(UnmanagedType.U1)]
    public override bool startJob()
    {
        // A zero id means no operation exists yet, so one is added; otherwise the existing
        // operation is resumed.
        if (0u == opId)
        {
            opId = addDiskOperation();
        }
        else
        {
            diskOpsHandler.ResumeOperation(opId);
        }
        // Success depends only on the id, so if addDiskOperation returns 0 the job is marked
        // CouldNotBeStarted and false is returned.
        if (0u != opId)
        {
            jobState = PostProcessing.JobStateType.StartPerformed;
            return true;
        }
        jobState = PostProcessing.JobStateType.CouldNotBeStarted;
        return false;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public override bool stopJob()
    {
        if (0u != opId)
        {
            diskOpsHandler.SuspendOperation(opId);
        }
        // stopJob always reports success and sets the state to Inactive, even when no operation
        // exists.
        jobState = PostProcessing.JobStateType.Inactive;
        return true;
    }

    public override void releaseJob()
    {
        if (0u != opId)
        {
            diskOpsHandler.DeleteOperation(opId);
            // Clearing the id makes a later startJob add a new operation instead of resuming the
            // deleted one.
            opId = 0u;
        }
    }

    public override void writeJobResultTo(TormeraItemData itemData)
    {
    }

    protected virtual uint addDiskOperation()
    {
        // The base returns 0, so a subclass that does not override this never starts.
        uint result = default;
        return result;
    }
}
