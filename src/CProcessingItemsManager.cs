/*
 * Abstract base for a chain of queue managers, each tied to one job type and linked to the next
 * manager. It tracks counts of free slots, running items and queued items. ProcessItem moves one
 * item through its state: it spends a free slot when an item starts, counts the item as running or
 * queued afterwards, and collects its report. Subclasses set m_uiFreeSlots before calling the base
 * ProcessItems and can override ShouldProcessThisItem and ProcessRunningItem.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal abstract partial class CProcessingItemsManager
{
    /// <summary>
    /// Slots left in this pass; each item that ProcessItem moves into Running takes one.
    /// </summary>
    protected uint m_uiFreeSlots;

    /// <summary>
    /// ProcessItem increments this for each item that is Running after it has been handled.
    /// </summary>
    protected uint m_uiCurrentProcessingItems;

    /// <summary>
    /// ProcessItem increments this for each item left Queued after it has been handled.
    /// </summary>
    protected uint m_uiCurrentQueuedItems;

    private TormeraItems.PpqJobType m_ActionType;

    /// <summary>
    /// Next manager in the chain; null marks the end.
    /// </summary>
    private CProcessingItemsManager m_pNextManager;

    protected bool m_bStopOnWeakStopAll;

    protected bool m_bProcessItemsInProgress;

    private unsafe std.ItemCollection* m_pListItems;

    protected unsafe abstract char* GetName();

    public unsafe int GetAllItemsCount()
    {
        int result;
        std.ItemCollection* listItems = m_pListItems;
        // The item count is read as an int at byte offset 4 of the native list.
        int num = *(int*)((nint)listItems + 4);
        GC.KeepAlive(this);
        result = num;
        return result;
    }

    public int GetFreeSlots()
    {
        int result = (int)m_uiFreeSlots;
        return result;
    }

    /// <summary>
    /// Adds this manager's running and queued counts to those of every later manager, recursing
    /// until the next link is null: 2 running and 1 queued here, plus 3 further down, gives 6.
    /// </summary>
    public int GetAllActiveItemsCountRec()
    {
        int count = (int)(m_uiCurrentProcessingItems + m_uiCurrentQueuedItems);
        int result;
        if (null != m_pNextManager)
        {
            count = count + m_pNextManager.GetAllActiveItemsCountRec();
        }
        result = count;
        return result;
    }

    protected unsafe void ProcessItem(CPostProcessingItem* item, IReportCollector* reportCollector)
    {
        Module1.BeginItemProcessing(item);
        int num;
        IPostProcessingQueue.CJob.eStates eStates;
        // The state is read as an int at byte offset 104 of the native item.
        num = *(int*)((nint)item + 104);
        switch ((IPostProcessingQueue.CJob.eStates)num)
        {
            // Waiting, paused and stopped items are only refreshed; if the refresh leaves one
            // running, a free slot is consumed, never going below zero.
            case IPostProcessingQueue.CJob.eStates.Waiting:
            case IPostProcessingQueue.CJob.eStates.Paused:
            case IPostProcessingQueue.CJob.eStates.Stopped:
                Module1.UpdateItemState(item);
                eStates = (IPostProcessingQueue.CJob.eStates)(*(int*)((nint)item + 104));
                if (IPostProcessingQueue.CJob.eStates.Running == eStates && m_uiFreeSlots > 0)
                {
                    m_uiFreeSlots = m_uiFreeSlots - 1;
                }
                break;
            case IPostProcessingQueue.CJob.eStates.Queued:
                // A queued item is started only if a slot remains, and the slot is spent only when
                // TryStartItem succeeds.
                if (m_uiFreeSlots > 0 && Module1.TryStartItem(item))
                {
                    m_uiFreeSlots = m_uiFreeSlots - 1;
                }
                break;
            case IPostProcessingQueue.CJob.eStates.Running:
                ProcessRunningItem(item);
                break;
        }
        // The state is read again after the switch, so an item started above counts as running and
        // one still waiting for a slot counts as queued.
        IPostProcessingQueue.CJob.eStates eStates2 = (IPostProcessingQueue.CJob.eStates)(*(int*)((nint)item + 104));
        if (IPostProcessingQueue.CJob.eStates.Running == eStates2)
        {
            m_uiCurrentProcessingItems = m_uiCurrentProcessingItems + 1;
        }
        else
        {
            IPostProcessingQueue.CJob.eStates eStates3 = (IPostProcessingQueue.CJob.eStates)(*(int*)((nint)item + 104));
            if (IPostProcessingQueue.CJob.eStates.Queued == eStates3)
            {
                m_uiCurrentQueuedItems = m_uiCurrentQueuedItems + 1;
            }
        }
        // The report is collected for every item, whatever its state.
        Module1.CollectItemReport(item, reportCollector);
        GC.KeepAlive(this);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    protected virtual unsafe bool ShouldProcessThisItem(CPostProcessingItem* item)
    {
        // By default no item is selected; subclasses override this to choose items and act on
        // them.
        bool result = false;
        return result;
    }

    protected virtual unsafe void ProcessRunningItem(CPostProcessingItem* item)
    {
        // The default handling for a running item only refreshes its state, so overrides can call
        // it first and then check for Finished.
        Module1.UpdateItemState(item);
        GC.KeepAlive(this);
    }
}
