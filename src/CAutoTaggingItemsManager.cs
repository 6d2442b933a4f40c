/*
 * Queue manager for Tag_Lyrics jobs. It stops on a weak stop-all and allows one free slot on each
 * pass.
 */
using System.Runtime.CompilerServices;
using TormeraComponents;
using TormeraItems;

internal partial class CAutoTaggingItemsManager : CProcessingItemsManager
{
    private ILyricsAutotagger lyricsAutotagger;

    public CAutoTaggingItemsManager(CProcessingItemsManager pNext)
        : base(PpqJobType.Tag_Lyrics, pNext)
    {
        m_bStopOnWeakStopAll = true;
        // The lyrics autotagger is created once, from the kernel feature set, when the manager is
        // constructed.
        lyricsAutotagger = TormeraKernelBase.Features.createLyricsAutotagger();
    }

    public override unsafe void ProcessItems(IReportCollector* reportCollector)
    {
        m_uiFreeSlots = 1;
        base.ProcessItems(reportCollector);
    }
}
