using System;

internal partial class DiskOperationJob
{
    public override PostProcessing.JobStateType getJobState()
    {
        throw new NotImplementedException();
    }

    public override TormeraItems.PpqJobType getActionType()
    {
        throw new NotImplementedException();
    }
}
