using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security;
using MediaManager.Model;

/// <summary>
/// The item's own data functions behind the filter stages and UpdateItemData: the gcroot getters
/// at +316 (string) and +320 (tags, the "meta file"), the artist CStringW at +136, the filter
/// decisions and the song-length lookup.
/// </summary>
internal partial class Module1
{
    /// <summary>
    /// The meta file root at +320 is the item's TagsHandle.
    /// </summary>
    internal static unsafe MediaManager.Tagging.TagsCollection GetMetaFile(gcroot_MetaFile* a)
    {
        return GetTags((TagsHandle*)a);
    }

    [SecuritySafeCritical]
    internal static unsafe string GetManagedString(gcroot_String* a)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(int*)a);
        return (string)handle.Target;
    }

    /// <summary>
    /// The quality's name, kept as a native string for the item's whole life like a literal.
    /// </summary>
    internal static unsafe char* CMovieNameQuality_ToString(CMovieNameQuality.EType type)
    {
        return GetNativeName(type.ToString());
    }

    internal static unsafe ATL.CStringW* GetItemArtist(CPostProcessingItem* item)
    {
        return (ATL.CStringW*)((byte*)item + 136);
    }

    /// <summary>
    /// Duplicate filters apply to items that should be checked for duplicates and that no filter
    /// took out yet.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsFilterApplicable(CPostProcessingItem* item)
    {
        return ShouldCheckDuplicates(item) && !isFilteredOut(item);
    }

    /// <summary>
    /// The tags become the item's meta file; their artist and title, where set, the item's own.
    /// </summary>
    internal static unsafe void SetItemTags(CPostProcessingItem* item, MediaManager.Tagging.TagsCollection tags)
    {
        SetTags((TagsHandle*)((byte*)item + 320), tags);
        if (null != tags && !string.IsNullOrEmpty(tags.Artist))
        {
            AssignManagedString((ATL.FixedSizeHandle*)GetItemArtist(item), tags.Artist);
        }
        if (null != tags && !string.IsNullOrEmpty(tags.Title))
        {
            AssignManagedString((ATL.FixedSizeHandle*)getPureTitle(item), tags.Title);
        }
    }

    /// <summary>
    /// The reason is shown by the item's managed state; the item is done in the stage that
    /// filtered it, so it goes on to the processed stage, which removes it.
    /// </summary>
    internal static unsafe void MarkItemFiltered(CPostProcessingItem* item, string reason)
    {
        GetManagedItemState((ItemSlot*)((byte*)item + 12)).FilterReason = reason;
        SetState(item, IPostProcessingQueue.CJob.eStates.Finished, CPostProcessingItem.EStateChangeCause.None);
    }

    /// <summary>
    /// Keeps one best version among the item and the library's copies of the same artist and
    /// title: the item's own library file (the one at its path) gives its quality. A better copy
    /// filters the item; otherwise the copies the item beats are listed for deletion. Equal copies
    /// stay. Returns true when the item was filtered.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool FilterAutorippedDuplicate(CPostProcessingItem* item)
    {
        string title = new string(GetStringBuffer((ATL.NameBuffer*)getPureTitle(item)));
        string artist = new string(GetStringBuffer((ATL.NameBuffer*)GetItemArtist(item)));
        string filePath = new string(GetStringBuffer((ATL.NameBuffer*)getOutputFilePath(item)));
        List<MediaFile> copies = new List<MediaFile>(TormeraComponents.MM.MMHolder.DataProvider.GetFiles(artist, title));
        MediaFile own = copies.Find(file => string.Equals(file.FilePath, filePath, StringComparison.OrdinalIgnoreCase));
        if (null == own)
        {
            return false;
        }
        MediaOrganizer.MoAutomaticFileQualityInfo* itemQuality = stackalloc MediaOrganizer.MoAutomaticFileQualityInfo[1];
        MediaOrganizer.MoAutomaticFileQualityInfo* copyQuality = stackalloc MediaOrganizer.MoAutomaticFileQualityInfo[1];
        MoAutomaticFileQualityInfo_Construct(itemQuality, own);
        List<int> worse = new List<int>();
        foreach (MediaFile copy in copies)
        {
            if (copy == own)
            {
                continue;
            }
            MoAutomaticFileQualityInfo_Construct(copyQuality, copy);
            if (IsBetterQuality(copyQuality, itemQuality))
            {
                MarkItemFiltered(item, "found better duplicate");
                return true;
            }
            if (IsBetterQuality(itemQuality, copyQuality))
            {
                worse.Add(copy.DbId);
            }
        }
        foreach (int dbId in worse)
        {
            AddDuplicateFileToDelete(item, dbId);
        }
        return false;
    }

    /// <summary>
    /// A finished wishlist download is a wished song: its data asks for tagging, so the
    /// tags-writer stage writes the item's tags into the file.
    /// </summary>
    internal static unsafe void HandleWishlistItem(CPostProcessingItem* item)
    {
        *((byte*)item + 305) = 1;
    }

    /// <summary>
    /// The file's playing time in whole seconds, read through the host's tags analyzer.
    /// </summary>
    internal static unsafe int GetFileLengthInSeconds(ATL.CStringW* filePath)
    {
        MediaManager.Tagging.TagsCollection tags = new MediaManager.Tagging.TagsCollection();
        ReadTags(new string(GetStringBuffer((ATL.NameBuffer*)filePath)), tags);
        return (int)tags.Duration.TotalSeconds;
    }
}
