/*
 * Queue manager for Encode_OperationEncode jobs that holds a native encoder factory. Its free
 * slots come from the value that GetPostProcessingFlags returns for a fresh post-processing
 * config.
 */
using System;
using System.Runtime.CompilerServices;
using TormeraItems;
using ManagedConfig;

internal partial class CEncodingItemsManager : CProcessingItemsManager
{
    private unsafe IEncoderFactory* m_pEncoderFactory;

    public unsafe CEncodingItemsManager(CProcessingItemsManager pNext, IEncoderFactory* pEncoderFactory)
        : base(PpqJobType.Encode_OperationEncode, pNext)
    {
        m_pEncoderFactory = pEncoderFactory;
    }

    public override unsafe void ProcessItems(IReportCollector* reportCollector)
    {
        uint num = Module1.GetPostProcessingFlags(Module1.CreatePostProcessingConfig());
        // The limit is raised to the running count when it is lower, so the subtraction cannot
        // wrap: a limit of 2 with 3 running gives 0, and 4 with 1 running gives 3.
        if (num < m_uiCurrentProcessingItems)
        {
            num = m_uiCurrentProcessingItems;
        }
        m_uiFreeSlots = num - m_uiCurrentProcessingItems;
        base.ProcessItems(reportCollector);
        GC.KeepAlive(this);
    }
}
