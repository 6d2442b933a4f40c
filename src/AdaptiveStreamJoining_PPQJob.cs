using CaptureCore;
using PostProcessing;
using TormeraItems;

/// <summary>
/// Joins a capture item's stream parts through the host's joiner. The join runs to its end
/// within startJob, so the job is finished (or could not be started) once it was started.
/// </summary>
internal class AdaptiveStreamJoining_PPQJob : PPQJob
{
    private IAdaptiveStreamingJoiner joiner;

    private CaptureCoreTormeraItemBase capturedItem;

    private JobStateType jobState;

    public AdaptiveStreamJoining_PPQJob(IAdaptiveStreamingJoiner joiner, CaptureCoreTormeraItemBase capturedItem)
    {
        this.joiner = joiner;
        this.capturedItem = capturedItem;
        jobState = JobStateType.Inactive;
    }

    public override bool startJob()
    {
        jobState = joiner.JoinParts(capturedItem) ? JobStateType.Finished : JobStateType.CouldNotBeStarted;
        return JobStateType.Finished == jobState;
    }

    /// <summary>
    /// A join is never left half done, so there is nothing to stop.
    /// </summary>
    public override bool stopJob()
    {
        return true;
    }

    public override void releaseJob()
    {
        joiner = null;
        capturedItem = null;
    }

    /// <summary>
    /// The item is left at the joined file: its path becomes the item data's file path.
    /// </summary>
    public override void writeJobResultTo(TormeraItemData itemData)
    {
        itemData.currentFilePath = capturedItem.TargetFilePath;
    }

    public override JobStateType getJobState()
    {
        return jobState;
    }

    public override PpqJobType getActionType()
    {
        return PpqJobType.Join_AdaptiveStreams;
    }
}
