using System;
using TormeraItems;
using CaptureCore;

/// <summary>
/// Disk job that writes tags. captureCoreItem is null when the item state is not a
/// CaptureCoreTormeraItemBase.
/// </summary>
internal class WriteTagsJob : DiskOperationJob
{
    public CaptureCoreTormeraItemBase captureCoreItem;

    public unsafe WriteTagsJob(IDiskOperationsHandler handler, CPostProcessingItem* item) : base(handler, item)
    {
        ManagedTormeraItemState itemState = null;
        itemState = Module1.GetManagedItemState((ItemSlot*)((nint)item + 12));
        captureCoreItem = itemState as CaptureCoreTormeraItemBase;
        GC.KeepAlive(this);
    }
}
