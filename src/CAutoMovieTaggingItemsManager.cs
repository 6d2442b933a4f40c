/*
 * Queue manager for Tag_AutoMovieTagging jobs. It holds a native auto-tag worker pointer, stops on
 * a weak stop-all, and allows one free slot per pass.
 */
using System.Runtime.CompilerServices;
using TormeraItems;

internal partial class CAutoMovieTaggingItemsManager: CProcessingItemsManager
{
    private unsafe CPPAutoMovieTagWorker* m_AutoTaggerWorker;

    public unsafe CAutoMovieTaggingItemsManager(CProcessingItemsManager pNext, CPPAutoMovieTagWorker* autoTaggerWorker)
        : base(PpqJobType.Tag_AutoMovieTagging, pNext)
    {
        m_AutoTaggerWorker = autoTaggerWorker;
        // Marks this manager as one that stops when a weak stop-all is issued.
        m_bStopOnWeakStopAll = true;
    }

    public override unsafe void ProcessItems(IReportCollector* reportCollector)
    {
        // Set to 1 on every pass, however many items are already running.
        m_uiFreeSlots = 1;
        base.ProcessItems(reportCollector);
    }
}
