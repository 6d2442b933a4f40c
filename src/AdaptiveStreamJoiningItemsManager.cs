/*
 * A queue manager for Join_AdaptiveStreams jobs that runs at most one item at a time. It selects
 * items whose managed state is a CaptureCoreTormeraItemBase flagged as needing an adaptive-stream
 * join. ProcessItems sets the free-slot count and then calls the base ProcessItems.
 * ShouldProcessThisItem gives each selected item an AdaptiveStreamJoining_PPQJob, built from the
 * joiner passed to the constructor, and queues it.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using TormeraComponents;
using TormeraItems;
using CaptureCore;
using ManagedInterfaces;

internal partial class AdaptiveStreamJoiningItemsManager : CProcessingItemsManager
{
    private IAdaptiveStreamingJoiner adaptiveStreamingJoiner;

    public AdaptiveStreamJoiningItemsManager(CProcessingItemsManager pNext, IAdaptiveStreamingJoiner joiner) : base(PpqJobType.Join_AdaptiveStreams, pNext)
    {
        adaptiveStreamingJoiner = joiner;
    }

    public override unsafe void ProcessItems(IReportCollector* reportCollector)
    {
        int num;
        // A slot is free only while nothing is processing: 0 running items gives 1 free slot, and
        // 1 or more gives 0.
        if (m_uiCurrentProcessingItems > 0)
        {
            num = 0;
        }
        else
        {
            num = 1;
        }
        m_uiFreeSlots = (uint)num;
        base.ProcessItems(reportCollector);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    protected override unsafe bool ShouldProcessThisItem(CPostProcessingItem* item)
    {
        CaptureCoreTormeraItemBase capturedItem = null;
        bool flag = false;
        // The managed state is read from the item slot at byte offset 12 of the native item.
        ManagedTormeraItemState itemState = Module1.GetManagedItemState((ItemSlot*)((nint)item + 12));
        capturedItem = itemState as CaptureCoreTormeraItemBase;
        // If the state has another type, or needs no join, the method returns false and the item
        // gets no job.
        if (null != capturedItem && capturedItem.NeedsAdaptiveStreamingJoin)
        {
            Module1.SetItemJob(item, new AdaptiveStreamJoining_PPQJob(adaptiveStreamingJoiner, capturedItem));
            Module1.QueueItem(item);
            // Keeps this manager reachable until the native calls above have returned.
            GC.KeepAlive(this);
            flag = true;
        }
        else
        {
            GC.KeepAlive(this);
            flag = false;
        }
        return flag;
    }
}
