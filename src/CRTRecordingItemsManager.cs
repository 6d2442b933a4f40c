/*
 * Queue manager for RealTimeRecording jobs. It starts fake autorip items as soon as they are
 * selected and removes running items once their refreshed state is Finished.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using TormeraItems;

internal partial class CRTRecordingItemsManager : CProcessingItemsManager
{
    public CRTRecordingItemsManager(CProcessingItemsManager pNext)
        : base(PpqJobType.RealTimeRecording, pNext)
    {
    }

    [return: MarshalAs(UnmanagedType.U1)]
    protected override unsafe bool ShouldProcessThisItem(CPostProcessingItem* item)
    {
        bool result;
        // Only items whose data marks them as fake autorip items are selected, and they are
        // started at once through StartItemImmediately.
        if (Module1.GetItemData((ItemDataHandle*)((nint)item + 8)).isFakeAutoripItem)
        {
            Module1.StartItemImmediately(item);
            GC.KeepAlive(this);
            result = true;
        }
        else
        {
            GC.KeepAlive(this);
            result = false;
        }
        return result;
    }

    protected override unsafe void ProcessRunningItem(CPostProcessingItem* item)
    {
        // The base call refreshes the state first, so the Finished check below sees the updated
        // value at offset 104.
        base.ProcessRunningItem(item);
        IPostProcessingQueue.CJob.eStates eStates = (IPostProcessingQueue.CJob.eStates)(*(int*)((nint)item + 104));
        if (IPostProcessingQueue.CJob.eStates.Finished == eStates)
        {
            Module1.RemoveItem(item);
        }
        GC.KeepAlive(this);
    }
}
