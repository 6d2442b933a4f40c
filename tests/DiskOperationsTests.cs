/*
 * Tests the tag-writing stage of post-processing and the disk operations handler behind it, both
 * end to end and one piece at a time. The full test runs a PostProcessingComponent over a
 * generated MP3 until its queue is empty, then reads the tags back from the file. The narrower
 * tests put a TagsWriterItemsManager in front of a SinkItemsManager, or drive a WriteTagsJob
 * directly, while LoggingDiskOperationsHandler records each handler call. The handler tests use a
 * real CDiskOperationsHandlerImpl and hold its background thread back by taking its lock through
 * HandlerLock. Each test instance works in its own temporary folder, created in the constructor
 * and deleted with its contents in Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.InteropServices;
using System.Threading;
using MediaManager.Tagging;
using PostProcessing;
using TormeraComponents;
using TormeraItems;
using Xunit;

/// <summary>
/// The last stage after the tags writer: it takes every item.
/// </summary>
internal class SinkItemsManager : CProcessingItemsManager
{
    /// <summary>
    /// Built with PpqJobType.FilesMoving and null; the tests use it only to count the items that
    /// the tags writer hands on.
    /// </summary>
    public SinkItemsManager() : base(PpqJobType.FilesMoving, null) { }

    protected override unsafe char* GetName() { return Module1.GetNativeName("Sink"); }
}

/// <summary>
/// A handler that gives out the ids it is told to and logs each call.
/// </summary>
internal class LoggingDiskOperationsHandler : IDiskOperationsHandler
{
    /// <summary>
    /// Each call appends one entry, such as "suspend 7", so a test can assert the exact order of
    /// calls.
    /// </summary>
    public List<string> Log = new List<string>();
    /// <summary>
    /// AddWriteTagsOperation returns this value and then increments it, so the first add gives 7
    /// and the next gives 8. Setting it to 0 makes the first add return id 0.
    /// </summary>
    public uint NextId = 7;

    public uint AddWriteTagsOperation(string filePath, string tormeraId, TagsCollection tags) { Log.Add("add"); return NextId++; }
    public void SuspendOperation(uint opId) { Log.Add("suspend " + opId); }
    public void ResumeOperation(uint opId) { Log.Add("resume " + opId); }
    public void DeleteOperation(uint opId) { Log.Add("delete " + opId); }
    /// <summary>
    /// Always reports StartPerformed, so a job using this handler never sees its operation finish.
    /// </summary>
    public JobStateType GetOperationState(uint opId) { return JobStateType.StartPerformed; }
}

public unsafe class DiskOperationsTests : IDisposable
{
    /// <summary>
    /// A fresh GUID for each test instance keeps runs from sharing files.
    /// </summary>
    private readonly string folder = Path.Combine(Path.GetTempPath(), "diskops-" + Guid.NewGuid().ToString("N"));

    public DiskOperationsTests()
    {
        Directory.CreateDirectory(folder);
    }

    public void Dispose()
    {
        // The recursive delete also removes the work and buffers subfolders used by the handler
        // tests.
        Directory.Delete(folder, true);
    }

    /// <summary>
    /// A small MP3 of about one second: 39 silent MPEG-1 layer III frames, 128 kbit/s at 44.1 kHz
    /// (417 bytes each).
    /// </summary>
    private string MakeMp3(string name)
    {
        // 39 × 417 = 16263 bytes. At 1152 samples per layer III frame, 39 frames last about 39 ×
        // 1152 / 44100 ≈ 1.02 s, which fits the 950 to 1100 ms duration check.
        byte[] bytes = new byte[39 * 417];
        for (int i = 0; i < 39; i++)
        {
            // Only the first three bytes of each frame are set, as its header; the rest of every
            // frame stays zero.
            bytes[i * 417] = 0xFF;
            bytes[i * 417 + 1] = 0xFB;
            bytes[i * 417 + 2] = 0x90;
        }
        string path = Path.Combine(folder, name);
        File.WriteAllBytes(path, bytes);
        return path;
    }

    private static TagsCollection ReadTags(string path)
    {
        TagsCollection tags = new TagsCollection();
        // Reads into a fresh collection, so a tag the file lacks keeps the collection's default;
        // the suspend test expects that default to be null for Artist.
        MediaManager.MoManager.Instance.TagsAnalyzer.SafeReadTags(path, tags, false);
        return tags;
    }

    /// <summary>
    /// Callers that keep the returned item free it with Module1.DestroyPostProcessingItem. Only the
    /// path and the tagging flag go into the item data; the tags are stored on the native item
    /// separately.
    /// </summary>
    private static CPostProcessingItem* MakeItem(string path, bool taggingRequired, TagsCollection tags)
    {
        TormeraItemData data = new TormeraItemData { currentFilePath = path, TaggingRequired = taggingRequired };
        CPostProcessingItem* item = Module1.CreatePostProcessingItem(data, new ManagedTormeraItemState(), IPostProcessingQueue.eItemSource.Download, null);
        Module1.SetTags((TagsHandle*)((byte*)item + 320), tags);
        return item;
    }

    private static JobStateType WaitWhileStarted(Func<JobStateType> state)
    {
        // Polls at most 500 times, 10 ms apart (about 5 s), and stops as soon as the state leaves
        // StartPerformed.
        for (int i = 0; i < 500 && JobStateType.StartPerformed == state(); i++)
        {
            Thread.Sleep(10);
        }
        // Reads the state once more. If the wait ran out, this returns StartPerformed and the
        // caller's assertion fails.
        return state();
    }

    [Fact]
    public void TagsWriterStageWritesTheItemTagsWithTheArtistAsAlbumArtistAndTheDuration()
    {
        string path = MakeMp3("song.mp3");
        TormeraItemData data = new TormeraItemData { currentFilePath = path, TaggingRequired = true };
        // Only artist and title are given. The assertions below expect the artist to be copied to
        // AlbumArtist and the duration to be measured from the file.
        data.fileTagsData.artist = "New Artist";
        data.fileTagsData.FILETAGSDATA_pureTitle = "New Title";
        PostProcessingComponent component = new PostProcessingComponent(new RecordingMoInterface());
        component.AddItem(data, new ManagedTormeraItemState(), 4);
        component.RunPass();
        // After one pass the single item already sits in the write-tags stage.
        PPQGuiItem row = Assert.Single(component.GetGuiItems());
        Assert.Equal("Operation_WriteTagsGenerateDuration", row.Stage);
        // Keeps running passes until the item leaves the queue, giving up after 500 passes of at
        // least 10 ms each.
        for (int i = 0; i < 500 && component.GetGuiItems().Count > 0; i++)
        {
            component.RunPass();
            Thread.Sleep(10);
        }

        Assert.Empty(component.GetGuiItems());
        TagsCollection written = ReadTags(path);
        Assert.Equal("New Artist", written.Artist);
        Assert.Equal("New Title", written.Title);
        Assert.Equal("New Artist", written.AlbumArtist);
        // The measured duration lands in the item data in milliseconds, about 1019 for the
        // generated file.
        Assert.InRange(data.fileTagsData.duration, 950, 1100);
        // Once the job is done, no file named after the row's unique id may remain in the
        // PostProcessing temporary folder.
        Assert.False(File.Exists(Path.Combine(Path.GetTempPath(), "PostProcessing", row.UniqueId + ".mp3")));
        component.ShutDown();
    }

    [Fact]
    public void StageLeavesItemsWithoutTaggingRequiredToTheNextStage()
    {
        LoggingDiskOperationsHandler handler = new LoggingDiskOperationsHandler();
        SinkItemsManager sink = new SinkItemsManager();
        TagsWriterItemsManager stage = new TagsWriterItemsManager(sink, handler);
        // With TaggingRequired false the item passes straight through: the stage keeps nothing,
        // the sink holds the item and the handler is never called. The path need not exist, since
        // no file is touched.
        stage.AddPPItem(MakeItem("/nowhere.mp3", false, new TagsCollection { Artist = "A" }));
        Assert.Equal(0, stage.GetAllItemsCount());
        Assert.Equal(1, sink.GetAllItemsCount());
        Assert.Empty(handler.Log);
        stage.DestroyProcessingItemsManager();
    }

    [Fact]
    public void JobWhoseHandlerGivesIdZeroCouldNotBeStarted()
    {
        // Id 0 counts as a failed add, so startJob returns false and the job becomes
        // CouldNotBeStarted.
        LoggingDiskOperationsHandler handler = new LoggingDiskOperationsHandler { NextId = 0 };
        CPostProcessingItem* item = MakeItem("/nowhere.mp3", true, new TagsCollection());
        WriteTagsJob job = new WriteTagsJob(handler, item);
        Assert.False(job.startJob());
        Assert.Equal(JobStateType.CouldNotBeStarted, job.getJobState());
        // Releasing a job whose operation never got an id makes no further handler call, so the
        // log holds only the add.
        job.releaseJob();
        Assert.Equal(new[] { "add" }, handler.Log);
        Module1.DestroyPostProcessingItem(item);
    }

    [Fact]
    public void StopKeepsTheOperationAndReleaseDeletesIt()
    {
        LoggingDiskOperationsHandler handler = new LoggingDiskOperationsHandler();
        CPostProcessingItem* item = MakeItem("/nowhere.mp3", true, new TagsCollection());
        WriteTagsJob job = new WriteTagsJob(handler, item);
        // Trace of the log: the first start adds and gets id 7; stop suspends 7 and leaves the job
        // Inactive; the second start resumes 7 instead of adding; the first release deletes 7 and
        // the second adds nothing; a start after release adds a new operation, which gets id 8.
        Assert.True(job.startJob());
        Assert.True(job.stopJob());
        Assert.Equal(JobStateType.Inactive, job.getJobState());
        Assert.True(job.startJob());
        Assert.Equal(JobStateType.StartPerformed, job.getJobState());
        job.releaseJob();
        job.releaseJob();
        Assert.True(job.startJob());
        Assert.Equal(new[] { "add", "suspend 7", "resume 7", "delete 7", "add" }, handler.Log);
        Module1.DestroyPostProcessingItem(item);
    }

    /// <summary>
    /// The lock of the handler's thread block (+4), found through the shared block. Mono's
    /// reflection cannot read a pointer field, so a small IL reader does.
    /// </summary>
    private static object HandlerLock(CDiskOperationsHandlerImpl handler)
    {
        // The dynamic method belongs to the handler type and skips visibility checks, so its ldfld
        // can read the private field and return it as an IntPtr.
        FieldInfo field = typeof(CDiskOperationsHandlerImpl).GetField("pHandlerThreadDataPtr", BindingFlags.NonPublic | BindingFlags.Instance);
        DynamicMethod read = new DynamicMethod("read", typeof(IntPtr), new[] { typeof(CDiskOperationsHandlerImpl) }, typeof(CDiskOperationsHandlerImpl), true);
        ILGenerator il = read.GetILGenerator();
        il.Emit(OpCodes.Ldarg_0);
        il.Emit(OpCodes.Ldfld, field);
        il.Emit(OpCodes.Ret);
        byte* block = (byte*)((Func<CDiskOperationsHandlerImpl, IntPtr>)read.CreateDelegate(typeof(Func<CDiskOperationsHandlerImpl, IntPtr>)))(handler);
        // The field points to a shared block whose first word points to the thread data.
        byte* threadData = *(byte**)block;
        // The 32-bit word at +4 is turned back into a GCHandle, whose Target is the object the
        // handler thread locks on; this assumes 32-bit pointers.
        return ((GCHandle)new IntPtr(*(int*)(threadData + 4))).Target;
    }

    [Fact]
    public void SuspendedOperationWaitsResumedOneRunsDeletedOneIsGone()
    {
        string first = MakeMp3("first.mp3");
        string second = MakeMp3("second.mp3");
        CDiskOperationsHandlerImpl handler = new CDiskOperationsHandlerImpl(Path.Combine(folder, "work"), Path.Combine(folder, "buffers"));
        uint firstId, secondId;
        // Holding the handler's lock keeps its thread from taking the first operation before the
        // suspend.
        lock (HandlerLock(handler))
        {
            firstId = handler.AddWriteTagsOperation(first, "first", new TagsCollection { Artist = "One" });
            // The suspend happens while the lock is still held, so the thread cannot have started
            // the first operation yet.
            handler.SuspendOperation(firstId);
            // The AlbumArtist given here must be written as is, not replaced by the artist.
            secondId = handler.AddWriteTagsOperation(second, "second", new TagsCollection { Artist = "Two", AlbumArtist = "Band" });
        }
        // Once the lock is released, the thread runs the second operation and skips the suspended
        // first one, which stays Inactive with its file untouched.
        Assert.Equal(JobStateType.Finished, WaitWhileStarted(() => handler.GetOperationState(secondId)));
        Assert.Equal(JobStateType.Inactive, handler.GetOperationState(firstId));
        Assert.Null(ReadTags(first).Artist);
        Assert.Equal("Band", ReadTags(second).AlbumArtist);

        // Resuming lets the thread pick up the first operation and write its artist.
        handler.ResumeOperation(firstId);
        Assert.Equal(JobStateType.Finished, WaitWhileStarted(() => handler.GetOperationState(firstId)));
        Assert.Equal("One", ReadTags(first).Artist);

        handler.DeleteOperation(firstId);
        // A deleted id reports Failed, while the other operation keeps its Finished state.
        Assert.Equal(JobStateType.Failed, handler.GetOperationState(firstId));
        Assert.Equal(JobStateType.Finished, handler.GetOperationState(secondId));
        handler.Dispose();
    }

    [Fact]
    public void WriteToAFileThatIsNoMediaFileFailsAndLeavesIt()
    {
        string path = Path.Combine(folder, "notes.mp3");
        // The name keeps the .mp3 extension, so only the content makes this no media file.
        File.WriteAllText(path, "not audio");
        CDiskOperationsHandlerImpl handler = new CDiskOperationsHandlerImpl(Path.Combine(folder, "work"), Path.Combine(folder, "buffers"));
        uint opId = handler.AddWriteTagsOperation(path, "notes", new TagsCollection { Artist = "A" });
        // The write fails instead of finishing, the original text is left unchanged and no file
        // stays behind in the work folder.
        Assert.Equal(JobStateType.Failed, WaitWhileStarted(() => handler.GetOperationState(opId)));
        Assert.Equal("not audio", File.ReadAllText(path));
        Assert.Empty(Directory.GetFiles(Path.Combine(folder, "work")));
        handler.Dispose();
    }
}
