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

    public override PpqJobType getActionType()
    {
        return PpqJobType.Operation_WriteTagsGenerateDuration;
    }

    /// <summary>
    /// Queues the write-tags operation for the item's file and tags.
    /// </summary>
    protected override uint addDiskOperation()
    {
        uint result = diskOpsHandler.AddWriteTagsOperation(filePath, tormeraId, m_Tags);
        GC.KeepAlive(this);
        return result;
    }
}
