/*
 * Queue manager for Adjust_ReplaygainOperation jobs. Its free slots come from the value
 * GetPostProcessingFlags returns for a fresh post-processing config.
 */
using System;
using System.Runtime.CompilerServices;
using TormeraItems;

internal partial class CNormalizingItemsManager : CProcessingItemsManager
{
    public CNormalizingItemsManager(CProcessingItemsManager pNext)
        : base(PpqJobType.Adjust_ReplaygainOperation, pNext)
    {
    }

    public override unsafe void ProcessItems(IReportCollector* reportCollector)
    {
        uint num = Module1.GetPostProcessingFlags(Module1.CreatePostProcessingConfig());
        // Free slots are floored at zero: a value of 2 with 3 running gives 0, and 4 with 1
        // running gives 3.
        if (num < m_uiCurrentProcessingItems)
        {
            m_uiFreeSlots = 0;
        }
        else
        {
            m_uiFreeSlots = num - m_uiCurrentProcessingItems;
        }
        base.ProcessItems(reportCollector);
        GC.KeepAlive(this);
    }
}
