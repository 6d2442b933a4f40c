using System;
using MediaManager.Tagging;

internal partial class CDiskOperationsHandlerImpl
{
    public uint AddWriteTagsOperation(string filePath, string tormeraId, TagsCollection tags)
    {
        throw new NotImplementedException();
    }

    public void SuspendOperation(uint opId)
    {
        throw new NotImplementedException();
    }

    public void ResumeOperation(uint opId)
    {
        throw new NotImplementedException();
    }

    public void DeleteOperation(uint opId)
    {
        throw new NotImplementedException();
    }

    public PostProcessing.JobStateType GetOperationState(uint opId)
    {
        throw new NotImplementedException();
    }
}
