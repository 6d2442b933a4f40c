using System;

/// <summary>
/// Abstract: each kind of disk job names its own action type.
/// </summary>
internal abstract partial class DiskOperationJob
{
    /// <summary>
    /// Takes the item's file path (+112), unique id (+28) and tags (+320).
    /// </summary>
    protected unsafe DiskOperationJob(IDiskOperationsHandler handler, CPostProcessingItem* item)
    {
        diskOpsHandler = handler;
        filePath = new string(Module1.GetStringBuffer((ATL.NameBuffer*)((nint)item + 112)));
        tormeraId = new string(Module1.GetStringBuffer((ATL.NameBuffer*)Module1.GetUniqueId(item)));
        m_Tags = Module1.GetTags((TagsHandle*)((nint)item + 320));
        jobState = PostProcessing.JobStateType.Inactive;
        opId = 0u;
    }

    /// <summary>
    /// Once started, the job is in the state of its operation.
    /// </summary>
    public override PostProcessing.JobStateType getJobState()
    {
        PostProcessing.JobStateType result = jobState;
        if (PostProcessing.JobStateType.StartPerformed == jobState && 0u != opId)
        {
            result = diskOpsHandler.GetOperationState(opId);
        }
        GC.KeepAlive(this);
        return result;
    }
}
