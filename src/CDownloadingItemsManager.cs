/*
 * Queue manager for DownloadOperation jobs that caps concurrent downloads at the configured
 * MaxDownloadLimit. When a running item has finished, it records the extension of the output file
 * as the item's original file format and passes wishlist items to HandleWishlistItem.
 */
using System;
using System.Runtime.CompilerServices;
using TormeraItems;
using ManagedConfig;
using BelsaTra.Utils;

internal partial class CDownloadingItemsManager : CProcessingItemsManager
{
    public CDownloadingItemsManager(CProcessingItemsManager pNext)
        : base(PpqJobType.DownloadOperation, pNext)
    {
        m_bStopOnWeakStopAll = true;
    }

    public override unsafe void ProcessItems(IReportCollector* reportCollector)
    {
        m_uiFreeSlots = 0;
        uint num = (uint)PostProcessingConfig.Instance.MaxDownloadLimit;
        // Free slots are the limit minus the running count, floored at zero: a limit of 3 with 1
        // running gives 2, and with 4 running gives 0.
        if (num > m_uiCurrentProcessingItems)
        {
            m_uiFreeSlots = num - m_uiCurrentProcessingItems;
        }
        base.ProcessItems(reportCollector);
    }

    protected override unsafe void ProcessRunningItem(CPostProcessingItem* item)
    {
        Module1.UpdateItemState(item);
        // The job state is read as an int at byte offset 104 of the native item, after
        // UpdateItemState has refreshed it.
        IPostProcessingQueue.CJob.eStates eStates = (IPostProcessingQueue.CJob.eStates)(*(int*)((nint)item + 104));
        if (IPostProcessingQueue.CJob.eStates.Finished == eStates)
        {
            // The output path is converted to a managed string and reduced to its extension by
            // FileExtensionWithoutDot.
            string originalFileFormat = GenUtils.FileExtensionWithoutDot(new string(Module1.GetStringBuffer((ATL.NameBuffer*)Module1.getOutputFilePath(item))));
            Module1.GetItemData((ItemDataHandle*)((nint)item + 8)).originalFileData.originalFileFormat = originalFileFormat;
            // Only items whose source is Wishlist get the extra wishlist handling.
            if (IPostProcessingQueue.eItemSource.Wishlist == Module1.GetItemSource(item))
            {
                Module1.HandleWishlistItem(item);
            }
        }
        GC.KeepAlive(this);
    }
}
