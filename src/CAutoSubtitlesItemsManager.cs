/*
 * Queue manager for Tag_AutoSubtitles jobs. It holds a native autotagger pointer, stops on a weak
 * stop-all, and allows one free slot per pass.
 */
using System.Runtime.CompilerServices;

internal partial class CAutoSubtitlesItemsManager : CProcessingItemsManager
{
    private unsafe ITormeraAutotagger* m_pAutotagger;

    public unsafe CAutoSubtitlesItemsManager(CProcessingItemsManager pNext, ITormeraAutotagger* pAutotagger)
        : base(TormeraItems.PpqJobType.Tag_AutoSubtitles, pNext)
    {
        m_pAutotagger = pAutotagger;
        m_bStopOnWeakStopAll = true;
    }

    public override unsafe void ProcessItems(IReportCollector* reportCollector)
    {
        // Set to 1 on every pass, whatever the current running count.
        m_uiFreeSlots = 1;
        base.ProcessItems(reportCollector);
    }
}
