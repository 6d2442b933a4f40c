// The stage names, kept as native wide strings for as long as the process runs.

internal partial class CDownloadingItemsManager
{
    /// <summary>
    /// Each GetName override in this file hands a fixed literal to Module1.GetNativeName and
    /// returns that native wide-character pointer, so the text is all that tells the stages apart.
    /// </summary>
    protected override unsafe char* GetName()
    {
        return Module1.GetNativeName("Downloading");
    }
}

internal partial class CRTRecordingItemsManager
{
    protected override unsafe char* GetName()
    {
        return Module1.GetNativeName("RT recording");
    }
}

internal partial class ReviewedDuplicatesFilterManager
{
    /// <summary>
    /// The three duplicates filter stages differ only in this text, which names the kind of item
    /// each one filters: reviewed, autoripped or wished.
    /// </summary>
    protected override unsafe char* GetName()
    {
        return Module1.GetNativeName("Reviewed duplicates");
    }
}

internal partial class AutoripDuplicatesFilterManager
{
    protected override unsafe char* GetName()
    {
        return Module1.GetNativeName("Autoripped duplicates");
    }
}

internal partial class WishedItemsDuplicatesFilterManager
{
    protected override unsafe char* GetName()
    {
        return Module1.GetNativeName("Wished items duplicates");
    }
}

internal partial class AdaptiveStreamJoiningItemsManager
{
    protected override unsafe char* GetName()
    {
        return Module1.GetNativeName("Adaptive stream joining");
    }
}

internal partial class CEncodingItemsManager
{
    protected override unsafe char* GetName()
    {
        return Module1.GetNativeName("Encoding");
    }
}

internal partial class CNormalizingItemsManager
{
    protected override unsafe char* GetName()
    {
        return Module1.GetNativeName("Normalizing");
    }
}

internal partial class CAutoMovieTaggingItemsManager
{
    protected override unsafe char* GetName()
    {
        return Module1.GetNativeName("Auto movie tagging");
    }
}

internal partial class CAutoSubtitlesItemsManager
{
    protected override unsafe char* GetName()
    {
        return Module1.GetNativeName("Auto subtitles");
    }
}

internal partial class CAutoTaggingItemsManager
{
    protected override unsafe char* GetName()
    {
        // The displayed name is "Lyrics tagging", so a change to what users see for this stage is
        // made in this literal, not in the class name.
        return Module1.GetNativeName("Lyrics tagging");
    }
}

internal partial class CFPUploadManager
{
    protected override unsafe char* GetName()
    {
        return Module1.GetNativeName("Fingerprint upload");
    }
}

internal partial class TagsWriterItemsManager
{
    protected override unsafe char* GetName()
    {
        return Module1.GetNativeName("Tags writer");
    }
}

internal partial class CFileMovingItemsManager
{
    protected override unsafe char* GetName()
    {
        return Module1.GetNativeName("File moving");
    }
}

internal partial class CProcessedItemsManager
{
    protected override unsafe char* GetName()
    {
        // CProcessedItemsManager is built with PpqJobType.None and no next manager, so as the last
        // stage it accepts every item AddPPItem passes down; this is the name of that final stage.
        return Module1.GetNativeName("Processed");
    }
}
