/*
 * Final-stage manager that grants a slot to every listed item on each pass. A running item flagged
 * for deletion is removed. Otherwise its state is refreshed, and once it has finished, any
 * duplicate files listed in its data are deleted through the PPQ interface. The item is then
 * finished and OnItemFinished is raised.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using TormeraItems;

internal partial class CProcessedItemsManager : CProcessingItemsManager
{
    private ManagedInterfaces.IMoInterfaceForPPQ moInterfaceForPPQ;

    private unsafe IJobSectionManager* m_pJobSectionManager;

    private bool m_bDeleteAutoItemsInCurrentIteration;

    private Dictionary<string, int> mapWishlistUIDToSessionId;

    public override unsafe void ProcessItems(IReportCollector* reportCollector)
    {
        // The flag is reset before the base pass runs, so it lasts at most one pass.
        m_bDeleteAutoItemsInCurrentIteration = false;
        m_uiFreeSlots = unchecked((uint)GetAllItemsCount());
        base.ProcessItems(reportCollector);
    }

    protected override unsafe void ProcessRunningItem(CPostProcessingItem* item)
    {
        List<int> list = null;
        // An item flagged for deletion is removed without a state refresh and without any finish
        // handling.
        if (CheckIfRunningItemMustBeDeleted(item))
        {
            Module1.RemoveItem(item);
            GC.KeepAlive(this);
        }
        else
        {
            Module1.UpdateItemState(item);
            IPostProcessingQueue.CJob.eStates eStates = (IPostProcessingQueue.CJob.eStates)(*(int*)((nint)item + 104));
            if (IPostProcessingQueue.CJob.eStates.Finished == eStates)
            {
                list = Module1.GetItemData((ItemDataHandle*)((nint)item + 8)).duplicateFilesToBeDeleted;
                // The delete call is skipped when the list is null or empty.
                if (null != list && list.Count > 0)
                {
                    moInterfaceForPPQ.deleteTormeraFiles(list);
                }
                // Duplicate deletion happens before FinishItem, and OnItemFinished is called last.
                Module1.FinishItem(item);
                OnItemFinished(item);
            }
            GC.KeepAlive(this);
        }
    }
}
