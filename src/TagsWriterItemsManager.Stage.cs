using System;
using System.Runtime.InteropServices;
using TormeraItems;

internal partial class TagsWriterItemsManager
{
    [return: MarshalAs(UnmanagedType.U1)]
    protected override unsafe bool ShouldProcessThisItem(CPostProcessingItem* item)
    {
        bool flag;
        // Items whose data asks for tagging are claimed, each with its own write-tags job set
        // before the item is queued.
        if (Module1.GetItemData((ItemDataHandle*)((nint)item + 8)).TaggingRequired)
        {
            Module1.SetItemJob(item, new WriteTagsJob(m_DiskOpsHandler, item));
            Module1.QueueItem(item);
            flag = true;
        }
        else
        {
            flag = false;
        }
        GC.KeepAlive(this);
        return flag;
    }
}
