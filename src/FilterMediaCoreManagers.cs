/*
 * Three queue managers for filtering steps. ReviewedDuplicatesFilterManager copies media-load tags
 * onto an applicable item. When configured, it also marks the item filtered if the media library
 * holds a reviewed file with the same artist and title and a matching media type.
 * AutoripDuplicatesFilterManager passes autoripper items to FilterAutorippedDuplicate when
 * KeepOneBestVersion is on. WishedItemsDuplicatesFilterManager only sets one free slot per pass.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using TormeraComponents;
using TormeraItems;
using ManagedConfig;
using ManagedInterfaces;
using MediaManager.Model;

internal partial class ReviewedDuplicatesFilterManager: CProcessingItemsManager
{
    public ReviewedDuplicatesFilterManager(CProcessingItemsManager pNext)
        : base(PpqJobType.Filter_Reviewed, pNext)
    {
    }

    [return: MarshalAs(UnmanagedType.U1)]
    protected override unsafe bool ShouldProcessThisItem(CPostProcessingItem* item)
    {
        if (Module1.IsFilterApplicable(item))
        {
            // Tags from the media-load item are applied whenever one exists, even if the duplicate
            // check below is switched off.
            IMedialoadItem medialoadItem = Module1.GetManagedItemState((ItemSlot*)((nint)item + 12)).getMedialoadItem();
            if (null != medialoadItem)
            {
                Module1.SetItemTags(item, medialoadItem.getMedialoadItemTags());
            }
            if (PostProcessingConfig.Instance.FilterTheNewCopiesOfReviewed)
            {
                TormeraComponents.MM.IDataProvider dataProvider = TormeraComponents.MM.MMHolder.DataProvider;
                string title = new string(Module1.GetStringBuffer((ATL.NameBuffer*)Module1.getPureTitle(item)));
                string artist = new string(Module1.GetStringBuffer((ATL.NameBuffer*)Module1.GetItemArtist(item)));
                // Files are looked up by artist and title through the shared data provider, and
                // unreviewed files are skipped.
                List<MediaFile> list = new List<MediaFile>(dataProvider.GetFiles(artist, title));
                foreach (MediaFile current in list)
                {
                    if (!current.IsReviewed)
                    {
                        continue;
                    }
                    // A match needs the same kind of media: an item with video matches only a
                    // reviewed VIDEO file, and one without video only a reviewed AUDIO file.
                    if ((Module1.hasVideo(item) && MediaTypes.VIDEO == current.MediaType)
                        || ((!Module1.hasVideo(item) && MediaTypes.AUDIO == current.MediaType))
                        )
                    {
                        Module1.MarkItemFiltered(item, "found reviewed duplicate");
                        GC.KeepAlive(this);
                        // The first match marks the item and returns true, so the remaining files
                        // are not checked.
                        return true;
                    }
                }
            }
        }
        GC.KeepAlive(this);
        // An item that is not applicable, a check that is switched off, or a search with no match
        // all return false.
        return false;
    }
}

internal partial class AutoripDuplicatesFilterManager : CProcessingItemsManager
{
    public AutoripDuplicatesFilterManager(CProcessingItemsManager pNext)
        : base(PpqJobType.Select_FilterAutoripped, pNext)
    {
    }

    [return: MarshalAs(UnmanagedType.U1)]
    protected override unsafe bool ShouldProcessThisItem(CPostProcessingItem* item)
    {
        bool result;
        // All three conditions must hold (autoripper source, filter applicable, KeepOneBestVersion
        // on); otherwise false is returned without calling the filter.
        if (IPostProcessingQueue.eItemSource.Autoripper == Module1.GetItemSource(item) &&
            Module1.IsFilterApplicable(item) && PostProcessingConfig.Instance.KeepOneBestVersion)
        {
            // The result of FilterAutorippedDuplicate becomes the selection result.
            bool flag = Module1.FilterAutorippedDuplicate(item);
            GC.KeepAlive(this);
            result = flag;
        }
        else
        {
            GC.KeepAlive(this);
            result = false;
        }
        return result;
    }
}

internal partial class WishedItemsDuplicatesFilterManager : CProcessingItemsManager
{
    public WishedItemsDuplicatesFilterManager(CProcessingItemsManager pNext)
        : base(PpqJobType.Filter_Wished, pNext)
    {
    }

    public override unsafe void ProcessItems(IReportCollector* reportCollector)
    {
        // One free slot on every pass.
        m_uiFreeSlots = 1;
        base.ProcessItems(reportCollector);
    }
}
