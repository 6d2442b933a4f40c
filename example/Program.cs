/*
 * Drives the post-processing component as a host would. It sets the download limit, builds the
 * component with a media organizer stub, collects its interfaces and hands the post-processing
 * interface an audio core. It then adds three download items, a wished item backed by a real
 * temporary file with an artist, and a fake autorip item with no job. Up to 20 passes run, each
 * printing the GUI rows, until a pass shows none. The component is shut down and the wished file's
 * tags are read back.
 */
using System;
using System.Collections.Generic;
using ManagedConfig;
using ManagedInterfaces;
using PostProcessing;
using TormeraComponents;
using TormeraItems;

/// <summary>
/// The host's part: it sets the settings, loads the component, hands it an audio core and
/// items, and runs passes until the queue is empty.
/// </summary>
internal static class Program
{
    /// <summary>
    /// A download that is done after it has been asked for its state a few times.
    /// </summary>
    private class DownloadJob : PPQJob
    {
        /// <summary>
        /// Counts state queries after the start; stopJob leaves it unchanged.
        /// </summary>
        private int polls;
        private bool started;

        public override bool startJob() { started = true; return true; }
        public override bool stopJob() { started = false; return true; }
        public override void releaseJob() { }
        public override void writeJobResultTo(TormeraItemData itemData) { }
        public override PpqJobType getActionType() { return PpqJobType.DownloadOperation; }

        /// <summary>
        /// Inactive until startJob runs; after that, the first query returns StartPerformed (polls
        /// 1) and the second returns Finished (polls 2), as does every later one.
        /// </summary>
        public override JobStateType getJobState()
        {
            if (!started) return JobStateType.Inactive;
            return ++polls >= 2 ? JobStateType.Finished : JobStateType.StartPerformed;
        }
    }

    private class MoInterface : IMoInterfaceForPPQ
    {
        public void deleteTormeraFiles(List<int> dbIds)
        {
            Console.WriteLine("  media organizer deletes files " + string.Join(", ", dbIds));
        }
    }

    private static void Main()
    {
        // The limit is set before the component is constructed, and three download items are added
        // below, one more than the limit.
        PostProcessingConfig.Instance.MaxDownloadLimit = 2;
        var component = new PostProcessingComponent(new MoInterface());
        var collector = new Utils.InterfacesCollector();
        component.getInterfaces(collector);
        IntPtr audioCore = AudioCore.Create();
        // The example takes its own reference before handing the core over, so the printed count
        // shows how many references setAudioCore adds on top.
        AudioCore.AddRef(audioCore);
        collector.PostProcessing.setAudioCore(audioCore);
        Console.WriteLine("audio core references after setAudioCore: " + AudioCore.RefCount(audioCore));

        for (int i = 1; i <= 3; i++)
        {
            AddItem(component, "download " + i, "/music/download" + i + ".mp3", 4, new DownloadJob());
        }
        string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "ppq-example");
        System.IO.Directory.CreateDirectory(folder);
        string wished = System.IO.Path.Combine(folder, "wished.mp3");
        System.IO.File.WriteAllBytes(wished, SilentMp3());
        // The file has to exist with valid frames so that tags can be written to it and read back
        // at the end; source 256 differs from the downloads' 4.
        AddItem(component, "Wished Song", wished, 256, new DownloadJob(), "Example Artist");
        var autorip = new TormeraItemData { isFakeAutoripItem = true };
        autorip.fileTagsData.FILETAGSDATA_pureTitle = "fake autorip";
        // This overload passes no job, so the item enters the queue without one.
        component.AddItem(autorip, new ManagedTormeraItemState(), 512);

        for (int pass = 1; pass <= 20; pass++)
        {
            component.RunPass();
            List<PPQGuiItem> rows = component.GetGuiItems();
            Console.WriteLine("pass " + pass + ":");
            foreach (PPQGuiItem row in rows)
            {
                // The raw state is printed through the local ItemState enum by position, 0 Waiting
                // through 6 Failed.
                Console.WriteLine("  " + row.Title.PadRight(16) + row.Stage.PadRight(38) + (ItemState)row.State);
            }
            // The check comes after printing, so the last pass shown is the empty one.
            if (rows.Count == 0) break;
            System.Threading.Thread.Sleep(50);
        }
        Console.WriteLine("shut down: " + component.ShutDown());
        var written = new MediaManager.Tagging.TagsCollection();
        // Runs after ShutDown, so it shows what ended up in the file.
        MediaManager.MoManager.Instance.TagsAnalyzer.SafeReadTags(wished, written, false);
        Console.WriteLine("tags in " + wished + ": " + written.Artist + " - " + written.Title + " (album artist " + written.AlbumArtist + ")");
    }

    /// <summary>
    /// 20 silent MPEG-1 layer III frames (128 kbit/s, 44.1 kHz), enough for a file to carry tags.
    /// </summary>
    private static byte[] SilentMp3()
    {
        byte[] bytes = new byte[20 * 417];
        for (int i = 0; i < 20; i++)
        {
            bytes[i * 417] = 0xFF;
            bytes[i * 417 + 1] = 0xFB;
            bytes[i * 417 + 2] = 0x90;
        }
        return bytes;
    }

    /// <summary>
    /// With no artist given, the tag field is set to null.
    /// </summary>
    private static void AddItem(PostProcessingComponent component, string title, string path, int source, PPQJob job, string artist = null)
    {
        var data = new TormeraItemData { currentFilePath = path };
        data.fileTagsData.FILETAGSDATA_pureTitle = title;
        data.fileTagsData.artist = artist;
        component.AddItem(data, new ManagedTormeraItemState(), source, job);
    }

    private enum ItemState
    {
        Waiting, Queued, Paused, Stopped, Running, Finished, Failed
    }
}
