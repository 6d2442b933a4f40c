/*
 * Tests the post-processing queue by feeding PostProcessingComponent items with TestJob instances
 * whose state the test sets by hand. Each test runs one scheduling pass at a time and reads the
 * rows the component reports for its GUI. TestJob logs its start, stop, result and release calls
 * into a list that can be shared with RecordingMoInterface, so job calls and duplicate deletion
 * land in one ordered log. Limits come from the shared PostProcessingConfig.Instance, which these
 * tests set and do not reset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ManagedConfig;
using ManagedInterfaces;
using PostProcessing;
using TormeraComponents;
using TormeraItems;
using Xunit;

/// <summary>
/// A job the tests steer: it starts at once and finishes when told; each call is logged.
/// </summary>
public class TestJob : PPQJob
{
    /// <summary>
    /// Starts as Inactive; startJob moves it to StartPerformed and stopJob back to Inactive, and
    /// tests set Finished directly to let the queue move on.
    /// </summary>
    public JobStateType State = JobStateType.Inactive;
    public PpqJobType ActionType;
    public List<string> Log;
    public string ResultPath;

    public TestJob(PpqJobType actionType, List<string> log = null)
    {
        ActionType = actionType;
        Log = log ?? new List<string>();
    }

    public override bool startJob() { Log.Add("start"); State = JobStateType.StartPerformed; return true; }
    public override bool stopJob() { Log.Add("stop"); State = JobStateType.Inactive; return true; }
    public override void releaseJob() { Log.Add("release"); }
    /// <summary>
    /// Only a non-null ResultPath replaces the item's current path; otherwise the path is kept.
    /// </summary>
    public override void writeJobResultTo(TormeraItemData itemData) { Log.Add("result"); itemData.currentFilePath = ResultPath ?? itemData.currentFilePath; }
    public override JobStateType getJobState() { return State; }
    public override PpqJobType getActionType() { return ActionType; }
}

public class RecordingMoInterface : IMoInterfaceForPPQ
{
    public List<string> Log = new List<string>();
    public List<int> Deleted = new List<int>();

    public void deleteTormeraFiles(List<int> dbIds) { Log.Add("delete"); Deleted.AddRange(dbIds); }
}

[Collection("Queue")]
public class QueueTests
{
    /// <summary>
    /// Passed as AddItem's third argument for every job-driven item here, while the fake autorip
    /// item uses 512.
    /// </summary>
    private const int Download = 4;

    /// <summary>
    /// One call is one RunPass, and the rows returned show each item's stage and state after that
    /// pass.
    /// </summary>
    private static List<PPQGuiItem> Pass(PostProcessingComponent component)
    {
        component.RunPass();
        return component.GetGuiItems();
    }

    [Fact]
    public void DownloadLimitStartsTwoOfThreeAndRecordsTheFormat()
    {
        PostProcessingConfig.Instance.MaxDownloadLimit = 2;
        var component = new PostProcessingComponent(new RecordingMoInterface());
        var jobs = new List<TestJob>();
        var data = new List<TormeraItemData>();
        for (int i = 0; i < 3; i++)
        {
            jobs.Add(new TestJob(PpqJobType.DownloadOperation));
            data.Add(new TormeraItemData { currentFilePath = "/tmp/song" + i + ".ogg" });
            data[i].fileTagsData.tvNetworkName = "NBC";
            data[i].fileTagsData.duration = 1000;
            component.AddItem(data[i], new ManagedTormeraItemState(), Download, jobs[i]);
        }
        // The first pass only admits the items (state 1). The second starts two of the three under
        // the limit of 2, giving 4, 4, 1.
        Assert.All(Pass(component), row => Assert.Equal(1, row.State));
        List<PPQGuiItem> second = Pass(component);
        Assert.Equal(new[] { 4, 4, 1 }, second.Select(row => row.State).ToArray());
        Assert.Equal("DownloadOperation", second[0].Stage);

        // The finished job's new path and the host's own tags reach the next stage's item; each
        // item is listed once a pass.
        jobs[0].ResultPath = "/tmp/song0.m4a";
        jobs[0].State = JobStateType.Finished;
        // On the pass after jobs[0] finishes, its result is written and it is released, and "ogg"
        // is recorded as the original format of that item only.
        Assert.Equal(3, Pass(component).Count);
        Assert.Equal("ogg", data[0].originalFileData.originalFileFormat);
        Assert.Null(data[1].originalFileData.originalFileFormat);
        Assert.Equal(new[] { "start", "result", "release" }, jobs[0].Log);
        Pass(component);
        Pass(component);
        // By the third pass after that, only two rows are left, and item 0 carries the job's new
        // path with its tags unchanged.
        Assert.Equal(2, Pass(component).Count);
        Assert.Equal("/tmp/song0.m4a", data[0].currentFilePath);
        Assert.Equal("NBC", data[0].fileTagsData.tvNetworkName);
        Assert.Equal(1000, data[0].fileTagsData.duration);
        component.ShutDown();
    }

    [Fact]
    public void FakeAutoripItemStartsAtOnceAndIsRemovedWhenFinished()
    {
        var component = new PostProcessingComponent(new RecordingMoInterface());
        // A fake autorip item needs no job: its first row already shows state 5 in
        // RealTimeRecording, and it is gone on the next pass.
        component.AddItem(new TormeraItemData { isFakeAutoripItem = true }, new ManagedTormeraItemState(), 512);
        PPQGuiItem first = Assert.Single(Pass(component));
        Assert.Equal(5, first.State);
        Assert.Equal("RealTimeRecording", first.Stage);
        Assert.Empty(Pass(component));
        component.ShutDown();
    }

    [Fact]
    public void RunningRecordingIsFollowedAndRemovedWhenItFinishes()
    {
        var component = new PostProcessingComponent(new RecordingMoInterface());
        // A recording whose job already reports StartPerformed is followed at state 4 without
        // startJob being called. When the job finishes, the item shows state 5 for one pass and is
        // released, with nothing but release in the log.
        var job = new TestJob(PpqJobType.RealTimeRecording) { State = JobStateType.StartPerformed };
        component.AddItem(new TormeraItemData(), new ManagedTormeraItemState(), Download, job);
        PPQGuiItem row = Assert.Single(Pass(component));
        Assert.Equal("RealTimeRecording", row.Stage);
        Assert.Equal(4, row.State);
        job.State = JobStateType.Finished;
        Assert.Equal(5, Assert.Single(Pass(component)).State);
        Assert.Empty(Pass(component));
        Assert.Equal(new[] { "release" }, job.Log);
        component.ShutDown();
    }

    [Fact]
    public void EachStageTakesTheJobsOfItsOwnType()
    {
        var component = new PostProcessingComponent(new RecordingMoInterface());
        foreach (PpqJobType type in new[] { PpqJobType.Filter_Wished, PpqJobType.Filter_Wished, PpqJobType.Tag_AutoSubtitles, PpqJobType.Tag_Lyrics })
        {
            component.AddItem(new TormeraItemData(), new ManagedTormeraItemState(), Download, new TestJob(type));
        }
        // The wished-items filter starts one item a pass.
        Pass(component);
        // Each row's stage is the name of its job's type.
        Assert.Equal(new[] { "Filter_Wished:4", "Filter_Wished:1", "Tag_AutoSubtitles:4", "Tag_Lyrics:4" }, Pass(component).Select(row => row.Stage + ":" + row.State).ToArray());
        component.ShutDown();
    }

    [Fact]
    public void EncodingLimitBelowTheRunningCountGivesNoSlot()
    {
        // With three encodings allowed, three of four start. Lowering the limit to 1 stops nothing
        // already running and starts nothing new.
        PostProcessingConfig.Instance.MaxParallelEncodings = 3;
        var component = new PostProcessingComponent(new RecordingMoInterface());
        for (int i = 0; i < 4; i++)
        {
            component.AddItem(new TormeraItemData(), new ManagedTormeraItemState(), Download, new TestJob(PpqJobType.Encode_OperationEncode));
        }
        Pass(component);
        Assert.Equal(new[] { 4, 4, 4, 1 }, Pass(component).Select(row => row.State).ToArray());
        PostProcessingConfig.Instance.MaxParallelEncodings = 1;
        Assert.Equal(new[] { 4, 4, 4, 1 }, Pass(component).Select(row => row.State).ToArray());
        component.ShutDown();
    }

    [Fact]
    public void ProcessedStageDeletesDuplicatesBeforeItFinishesTheItem()
    {
        var mo = new RecordingMoInterface();
        var component = new PostProcessingComponent(mo);
        var data = new TormeraItemData { duplicateFilesToBeDeleted = new List<int> { 7, 9 } };
        // Sharing the interface's log puts the deletion of 7 and 9 between the job's start and the
        // writing of its result.
        var job = new TestJob(PpqJobType.None, mo.Log);
        component.AddItem(data, new ManagedTormeraItemState(), Download, job);
        Pass(component);
        Assert.Equal("None", Assert.Single(Pass(component)).Stage);
        job.State = JobStateType.Finished;
        Assert.Equal(5, Assert.Single(Pass(component)).State);
        Assert.Equal(new[] { 7, 9 }, mo.Deleted);
        Assert.Equal(new[] { "start", "delete", "result", "release" }, mo.Log);
        Assert.Empty(Pass(component));
        component.ShutDown();
    }

    [Fact]
    public unsafe void ShutDownDestroysTheStagesAndEmptiesBothSlots()
    {
        var component = new PostProcessingComponent(new RecordingMoInterface());
        var job = new TestJob(PpqJobType.DownloadOperation);
        component.AddItem(new TormeraItemData(), new ManagedTormeraItemState(), Download, job);
        Pass(component);
        Assert.True(component.ShutDown());
        // After ShutDown both item-manager slots of the native queue, at bytes 28 and 32, are
        // empty and the job has only been released; a second ShutDown returns false.
        Assert.Null(Module1.GetItemsManager((gcroot_ItemsManager*)((byte*)component.m_pQueue + 28)));
        Assert.Null(Module1.GetItemsManager((gcroot_ItemsManager*)((byte*)component.m_pQueue + 32)));
        Assert.Equal(new[] { "release" }, job.Log);
        Assert.False(component.ShutDown());
    }

    [Fact]
    public void SetAudioCoreGivesTheReferenceBack()
    {
        // The core gets one extra reference before it is handed over, and after setAudioCore its
        // count is expected to be 1.
        IntPtr core = AudioCore.Create();
        AudioCore.AddRef(core);
        var collector = new Utils.InterfacesCollector();
        var component = new PostProcessingComponent(new RecordingMoInterface());
        component.getInterfaces(collector);
        collector.PostProcessing.setAudioCore(core);
        Assert.Equal(1, AudioCore.RefCount(core));
    }
}
