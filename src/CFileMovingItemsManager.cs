/*
 * Queue manager for FilesMoving jobs that holds a files manager and a disk-operations handler. On
 * each pass it grants one free slot for each item in its list.
 */
using System.Runtime.CompilerServices;
using TormeraItems;

internal partial class CFileMovingItemsManager : CProcessingItemsManager
{
    private IFilesManager m_FilesManager;

    private IDiskOperationsHandler m_DiskOpsHandler;

    public CFileMovingItemsManager(CProcessingItemsManager pNext, IFilesManager filesManager, IDiskOperationsHandler diskOpsHandler)
        : base(PpqJobType.FilesMoving, pNext)
    {
        m_FilesManager = filesManager;
        m_DiskOpsHandler = diskOpsHandler;
    }

    public override unsafe void ProcessItems(IReportCollector* reportCollector)
    {
        // The count is converted without overflow checking; a list of 5 items gives 5 slots, so
        // every listed item may start in the same pass.
        m_uiFreeSlots = unchecked((uint)GetAllItemsCount());
        base.ProcessItems(reportCollector);
    }
}
