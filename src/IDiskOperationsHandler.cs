using MediaManager.Tagging;

/// <summary>
/// Runs disk operations on the handler thread, one after another in the order they were added.
/// </summary>
internal interface IDiskOperationsHandler
{
    uint AddWriteTagsOperation(string filePath, string tormeraId, TagsCollection tags);

    void SuspendOperation(uint opId);

    void ResumeOperation(uint opId);

    void DeleteOperation(uint opId);

    PostProcessing.JobStateType GetOperationState(uint opId);
}

internal interface IFilesManager
{
}
