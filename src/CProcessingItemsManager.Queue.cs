using System;
using System.Runtime.InteropServices;

internal abstract partial class CProcessingItemsManager
{
    protected unsafe CProcessingItemsManager(TormeraItems.PpqJobType actionType, CProcessingItemsManager pNext)
    {
        m_ActionType = actionType;
        m_pNextManager = pNext;
        m_pListItems = Module1.CreateItemCollection();
    }

    /// <summary>
    /// Counts are rebuilt by ProcessItem for every item; a finished item is handed on, waiting, to
    /// the next stage with its tags, and a removed one is destroyed. Then the next stage takes its
    /// pass.
    /// </summary>
    public virtual unsafe void ProcessItems(IReportCollector* reportCollector)
    {
        m_bProcessItemsInProgress = true;
        m_uiCurrentProcessingItems = 0;
        m_uiCurrentQueuedItems = 0;
        std.ItemListNode* head = *(std.ItemListNode**)m_pListItems;
        std.ItemListNode* node = *(std.ItemListNode**)head;
        while (node != head)
        {
            std.ItemListNode* next = *(std.ItemListNode**)node;
            CPostProcessingItem* item = *(CPostProcessingItem**)((byte*)node + 8);
            ProcessItem(item, reportCollector);
            if (Module1.IsItemRemoved(item))
            {
                Module1.UnlinkItemNode(m_pListItems, node);
                Module1.DestroyPostProcessingItem(item);
            }
            else if (IPostProcessingQueue.CJob.eStates.Finished == (IPostProcessingQueue.CJob.eStates)(*(int*)((byte*)item + 104)) && null != m_pNextManager)
            {
                Module1.UnlinkItemNode(m_pListItems, node);
                Module1.FinishItem(item);
                Module1.ResetProcessingData(item);
                Module1.SetState(item, IPostProcessingQueue.CJob.eStates.Waiting, CPostProcessingItem.EStateChangeCause.None);
                m_pNextManager.AddPPItem(item);
            }
            node = next;
        }
        m_bProcessItemsInProgress = false;
        if (null != m_pNextManager)
        {
            m_pNextManager.ProcessItems(reportCollector);
        }
        GC.KeepAlive(this);
    }

    /// <summary>
    /// The stage takes the item when it claims it, when the item's job belongs to its action type,
    /// or when it is the last stage; otherwise the item goes on to the next stage.
    /// </summary>
    public unsafe void AddPPItem(CPostProcessingItem* item)
    {
        PostProcessing.PPQJob job = Module1.GetJob((gcroot_Job*)((byte*)item + 20));
        if (null == m_pNextManager || ShouldProcessThisItem(item) || (null != job && job.getActionType() == m_ActionType))
        {
            Module1.SetJobType((CTormeraItemState*)((byte*)item + 36), m_ActionType);
            Module1.AppendItemNode(m_pListItems, item);
        }
        else
        {
            m_pNextManager.AddPPItem(item);
        }
        GC.KeepAlive(this);
    }

    /// <summary>
    /// Destroys this stage's items and list, then the later stages'.
    /// </summary>
    public unsafe void DestroyProcessingItemsManager()
    {
        if (null != m_pListItems)
        {
            std.ItemListNode* head = *(std.ItemListNode**)m_pListItems;
            while (*(std.ItemListNode**)head != head)
            {
                std.ItemListNode* node = *(std.ItemListNode**)head;
                CPostProcessingItem* item = *(CPostProcessingItem**)((byte*)node + 8);
                Module1.UnlinkItemNode(m_pListItems, node);
                Module1.DestroyPostProcessingItem(item);
            }
            Module1.delete(head, 12u);
            Module1.delete(m_pListItems, 8u);
            m_pListItems = null;
        }
        if (null != m_pNextManager)
        {
            m_pNextManager.DestroyProcessingItemsManager();
        }
        GC.KeepAlive(this);
    }
}
