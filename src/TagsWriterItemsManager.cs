/*
 * Queue manager for Operation_WriteTagsGenerateDuration jobs that holds a disk-operations handler.
 * On each pass it grants one free slot for each listed item.
 */
using System.Runtime.CompilerServices;
using TormeraItems;

internal partial class TagsWriterItemsManager : CProcessingItemsManager
{
    private IDiskOperationsHandler m_DiskOpsHandler;

    public TagsWriterItemsManager(CProcessingItemsManager pNext, IDiskOperationsHandler diskOpsHandler)
        : base(PpqJobType.Operation_WriteTagsGenerateDuration, pNext)
    {
        m_DiskOpsHandler = diskOpsHandler;
    }

    public override unsafe void ProcessItems(IReportCollector* reportCollector)
    {
        // The count is converted without overflow checking, so 5 listed items give 5 slots.
        m_uiFreeSlots = unchecked((uint)GetAllItemsCount());
        base.ProcessItems(reportCollector);
    }
}
