/*
 * Tests how PostProcessingComponent filters, tags and joins items as passes run. Each test sets
 * PostProcessingConfig options and, where needed, an in-memory library that the duplicate checks
 * search. Items go in through AddItem with a source flag, RunPass moves them through the stages,
 * and GetGuiItems returns each remaining row with its stage, title and numeric state. The Queue
 * collection keeps these tests from running in parallel with others in that collection, since they
 * share the static config and MMHolder.DataProvider.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CaptureCore;
using ManagedConfig;
using ManagedInterfaces;
using MediaManager.Model;
using MediaManager.Tagging;
using PostProcessing;
using TormeraComponents;
using TormeraComponents.MM;
using TormeraItems;
using Xunit;

public class TestMedialoadItem : IMedialoadItem
{
    /// <summary>
    /// Public so a test can set the tags that getMedialoadItemTags hands to the component.
    /// </summary>
    public TagsCollection Tags = new TagsCollection();

    public TagsCollection getMedialoadItemTags() { return Tags; }
}

[Collection("Queue")]
public class FilterTests
{
    /// <summary>
    /// Single-bit source flags passed as AddItem's third argument.
    /// </summary>
    private const int Rip = 8, Wishlist = 256, Autoripper = 512, Capture = 1024;

    private static InMemoryDataProvider Library(params MediaFile[] files)
    {
        var library = new InMemoryDataProvider();
        library.Files.AddRange(files);
        // Installs the library globally; it stays in place until the next test replaces it.
        MMHolder.DataProvider = library;
        return library;
    }

    private static TormeraItemData Song(string artist, string title, string path = null)
    {
        // Every Song has checkDuplicates set, so it takes part in the duplicate filters below.
        var data = new TormeraItemData { checkDuplicates = true, currentFilePath = path };
        data.fileTagsData.artist = artist;
        data.fileTagsData.FILETAGSDATA_pureTitle = title;
        return data;
    }

    /// <summary>
    /// Runs count passes, then returns the rows still queued.
    /// </summary>
    private static List<PPQGuiItem> Passes(PostProcessingComponent component, int count)
    {
        for (int i = 0; i < count; i++)
        {
            component.RunPass();
        }
        return component.GetGuiItems();
    }

    [Fact]
    public void ReviewedDuplicateIsFilteredAndRemovedWhileUnreviewedOrOtherMediaTypePasses()
    {
        // Set back to false at the end, because the config instance is shared between tests.
        PostProcessingConfig.Instance.FilterTheNewCopiesOfReviewed = true;
        // A/T1 is a reviewed audio copy, B/T2 is not reviewed, and C/T3 is reviewed but video, so
        // only the first item should match.
        Library(new MediaFile { Artist = "A", Title = "T1", IsReviewed = true, MediaType = MediaTypes.AUDIO },
            new MediaFile { Artist = "B", Title = "T2", IsReviewed = false, MediaType = MediaTypes.AUDIO },
            new MediaFile { Artist = "C", Title = "T3", IsReviewed = true, MediaType = MediaTypes.VIDEO });
        var component = new PostProcessingComponent(new RecordingMoInterface());
        // The first item's artist and title come from its media-load item's tags.
        var mediaload = new TestMedialoadItem();
        mediaload.Tags.Artist = "A";
        mediaload.Tags.Title = "T1";
        var states = new[] { new ManagedTormeraItemState { MedialoadItem = mediaload }, new ManagedTormeraItemState(), new ManagedTormeraItemState() };
        component.AddItem(Song(null, null), states[0], Rip);
        component.AddItem(Song("B", "T2"), states[1], Rip);
        component.AddItem(Song("C", "T3"), states[2], Rip);

        // One pass is enough to set the filter reason, and only on the first item.
        component.RunPass();
        Assert.Equal("found reviewed duplicate", states[0].FilterReason);
        Assert.Null(states[1].FilterReason);
        Assert.Null(states[2].FilterReason);
        // The processed stage removes the filtered item while it runs instead of finishing it.
        Assert.Equal(new[] { "T2:5", "T3:5", "T1:4" }, Passes(component, 2).Select(row => row.Title + ":" + row.State).ToArray());
        // One more pass empties the queue, so the two items that passed the filter also finish.
        Assert.Empty(Passes(component, 1));
        component.ShutDown();
        PostProcessingConfig.Instance.FilterTheNewCopiesOfReviewed = false;
    }

    [Fact]
    public void KeepOneBestVersionFiltersTheWorseCopyAndDeletesIt()
    {
        PostProcessingConfig.Instance.KeepOneBestVersion = true;
        // The A/T pair differs in kind: x.mp3 is an autoload rated 0.5 and y.mp3 a recording with
        // quality 900. The B/U pair holds two autoloads with the same 0.7 rating.
        Library(new MediaFile { DbId = 1, Artist = "A", Title = "T", FilePath = "/r/x.mp3", SourceType = SourceType.Autoload, AutoloadResultRating = 0.5 },
            new MediaFile { DbId = 2, Artist = "A", Title = "T", FilePath = "/r/y.mp3", SourceType = SourceType.Recording, QualityScore = 900 },
            new MediaFile { DbId = 3, Artist = "B", Title = "U", FilePath = "/r/z1.mp3", SourceType = SourceType.Autoload, AutoloadResultRating = 0.7 },
            new MediaFile { DbId = 4, Artist = "B", Title = "U", FilePath = "/r/z2.mp3", SourceType = SourceType.Autoload, AutoloadResultRating = 0.7 });
        var mo = new RecordingMoInterface();
        var component = new PostProcessingComponent(mo);
        var worse = new ManagedTormeraItemState();
        var better = Song("A", "T", "/r/x.mp3");
        var equal = Song("B", "U", "/r/z1.mp3");
        var equalState = new ManagedTormeraItemState();
        // The item at y.mp3 is expected to lose to the item at x.mp3.
        component.AddItem(Song("A", "T", "/r/y.mp3"), worse, Autoripper);
        component.AddItem(better, new ManagedTormeraItemState(), Autoripper);
        component.AddItem(equal, equalState, Autoripper);

        component.RunPass();
        Assert.Equal("found better duplicate", worse.FilterReason);
        // The winner carries the loser's DbId, 2, for deletion. The tied pair gives neither item a
        // filter reason nor a deletion list.
        Assert.Equal(new[] { 2 }, better.duplicateFilesToBeDeleted);
        Assert.Null(equalState.FilterReason);
        Assert.Null(equal.duplicateFilesToBeDeleted);
        Assert.Empty(Passes(component, 3));
        // After the queue drains, the Mo interface has recorded a delete of exactly that DbId.
        Assert.Equal(new[] { 2 }, mo.Deleted);
        component.ShutDown();
        PostProcessingConfig.Instance.KeepOneBestVersion = false;
    }

    [Fact]
    public void FinishedWishlistDownloadAsksForTagging()
    {
        // A limit of 2 lets both download jobs run at the same time.
        PostProcessingConfig.Instance.MaxDownloadLimit = 2;
        var component = new PostProcessingComponent(new RecordingMoInterface());
        var wished = new TormeraItemData { currentFilePath = "/d/wished.mp3" };
        var plain = new TormeraItemData { currentFilePath = "/d/plain.mp3" };
        // The test sets the TestJob states itself, so it decides when both downloads finish.
        var jobs = new[] { new TestJob(PpqJobType.DownloadOperation), new TestJob(PpqJobType.DownloadOperation) };
        component.AddItem(wished, new ManagedTormeraItemState(), Wishlist, jobs[0]);
        component.AddItem(plain, new ManagedTormeraItemState(), 4, jobs[1]);
        // Two passes run before the jobs are marked finished; the pass after that sees them
        // finished.
        Passes(component, 2);
        jobs[0].State = jobs[1].State = JobStateType.Finished;
        component.RunPass();
        // Only the item from the Wishlist source is marked for tagging.
        Assert.True(wished.TaggingRequired);
        Assert.False(plain.TaggingRequired);
        component.ShutDown();
    }

    [Fact]
    public void CaptureItemsAreJoinedOneAtATime()
    {
        // A random subfolder of the temp path holds the parts and targets, and is deleted at the
        // end.
        string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        var component = new PostProcessingComponent(new RecordingMoInterface());
        var data = new Dictionary<string, TormeraItemData>();
        // Each part file holds its own name, so a joined target reads as the part names joined
        // together, such as a1a2.
        CaptureCoreTormeraItemBase Add(string name, params string[] parts)
        {
            var state = new CaptureCoreTormeraItemBase { NeedsAdaptiveStreamingJoin = true, TargetFilePath = Path.Combine(dir, name) };
            foreach (string part in parts)
            {
                state.StreamParts.Add(Path.Combine(dir, part));
                File.WriteAllText(Path.Combine(dir, part), part);
            }
            // Each item is kept under its name, so the test can later check its currentFilePath.
            component.AddItem(data[name] = Song(null, name), state, Capture);
            return state;
        }
        // Runs one pass and lists Title:State for the rows at the Join_AdaptiveStreams stage, in
        // queue order.
        string JoinRows() => string.Join(" ", Passes(component, 1).Where(row => row.Stage == "Join_AdaptiveStreams").Select(row => row.Title + ":" + row.State));
        CaptureCoreTormeraItemBase first = Add("first", "a1", "a2"), second = Add("second", "b1", "b2"), broken = Add("broken", "c1");
        // broken gets a second part whose file is never written.
        broken.StreamParts.Add(Path.Combine(dir, "missing"));

        // Only one join runs at a time: first is at state 4 while the others wait at 1, and its
        // target already holds a1a2.
        Assert.Equal("first:4 second:1 broken:1", JoinRows());
        Assert.Equal("a1a2", File.ReadAllText(first.TargetFilePath));
        Assert.False(File.Exists(second.TargetFilePath));
        Assert.Equal("second:1 broken:1", JoinRows());
        // Once first has left the join stage, its currentFilePath points to the joined target.
        Assert.Equal(first.TargetFilePath, data["first"].currentFilePath);
        Assert.Equal("second:4 broken:1", JoinRows());
        Assert.Equal("broken:1", JoinRows());
        Assert.Equal("b1b2", File.ReadAllText(second.TargetFilePath));
        // With a part missing, broken ends at state 6 and no target file is made.
        Assert.Equal("broken:6", JoinRows());
        Assert.False(File.Exists(broken.TargetFilePath));
        component.ShutDown();
        Directory.Delete(dir, true);
    }

    [Fact]
    public void UpdateItemDataKeepsEarlierTagsWhereTheMetadataIsEmpty()
    {
        // Set explicitly, so a value left by another test cannot filter this item.
        PostProcessingConfig.Instance.FilterTheNewCopiesOfReviewed = false;
        var component = new PostProcessingComponent(new RecordingMoInterface());
        var mediaload = new TestMedialoadItem();
        mediaload.Tags.Album = "New album";
        TormeraItemData data = Song("Old artist", "T");
        data.fileTagsData.genre = "Old genre";
        data.fileTagsData.duration = 5000;
        component.AddItem(data, new ManagedTormeraItemState { MedialoadItem = mediaload }, Rip);
        // Four passes finish the item. Artist and genre are empty in the media-load tags and keep
        // their earlier values, the album takes the new value, and the duration ends at -1.
        Assert.Empty(Passes(component, 4));
        Assert.Equal("Old artist", data.fileTagsData.artist);
        Assert.Equal("Old genre", data.fileTagsData.genre);
        Assert.Equal("New album", data.fileTagsData.album);
        Assert.Equal(-1, data.fileTagsData.duration);
        component.ShutDown();
    }

    [Fact]
    public unsafe void JingleIsShorterThanMinSongLengthInWholeSeconds()
    {
        PostProcessingConfig.Instance.MinSongLength = 30;
        // 29999 ms is just under 30 s: the test expects that length to count as a jingle, and
        // exactly 30000 ms not to.
        var data = new TormeraItemData { songLengthInMilliseconds = 29999 };
        CPostProcessingItem* item = Module1.CreatePostProcessingItem(data, new ManagedTormeraItemState(), IPostProcessingQueue.eItemSource.StreamRecording, null);
        Module1.UpdateJingleFlag(item);
        Assert.True(data.isJingle);
        data.songLengthInMilliseconds = 30000;
        Module1.UpdateJingleFlag(item);
        Assert.False(data.isJingle);
        Module1.DestroyPostProcessingItem(item);
    }
}
