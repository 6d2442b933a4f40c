using TormeraItems;

namespace PostProcessing
{
    public enum JobStateType
    {
        Inactive,
        StartPerformed,
        CouldNotBeStarted,
        Finished,
        Failed
    }

    public class PPQJobProgressInfo
    {
    }

    /// <summary>
    /// A job that a stage runs for an item: started, stopped and released by the queue, which
    /// follows its state and, once it finished, has it write its result to the item data.
    /// </summary>
    public abstract class PPQJob
    {
        public abstract bool startJob();

        public abstract bool stopJob();

        public abstract void releaseJob();

        public abstract void writeJobResultTo(TormeraItemData itemData);

        public abstract JobStateType getJobState();

        public abstract PpqJobType getActionType();
    }
}
