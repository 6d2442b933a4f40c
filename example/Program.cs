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
        private int polls;
        private bool started;

        public override bool startJob() { started = true; return true; }
        public override bool stopJob() { started = false; return true; }
        public override void releaseJob() { }
        public override void writeJobResultTo(TormeraItemData itemData) { }
        public override PpqJobType getActionType() { return PpqJobType.DownloadOperation; }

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
        PostProcessingConfig.Instance.MaxDownloadLimit = 2;
        var component = new PostProcessingComponent(new MoInterface());
        var collector = new Utils.InterfacesCollector();
        component.getInterfaces(collector);
        IntPtr audioCore = AudioCore.Create();
        AudioCore.AddRef(audioCore);
        collector.PostProcessing.setAudioCore(audioCore);
        Console.WriteLine("audio core references after setAudioCore: " + AudioCore.RefCount(audioCore));

        for (int i = 1; i <= 3; i++)
        {
            AddItem(component, "download " + i, "/music/download" + i + ".mp3", 4, new DownloadJob());
        }
        AddItem(component, "wishlist song", "/music/wish.m4a", 256, new DownloadJob());
        var autorip = new TormeraItemData { isFakeAutoripItem = true };
        autorip.fileTagsData.FILETAGSDATA_pureTitle = "fake autorip";
        component.AddItem(autorip, new ManagedTormeraItemState(), 512);

        for (int pass = 1; pass <= 20; pass++)
        {
            component.RunPass();
            List<PPQGuiItem> rows = component.GetGuiItems();
            Console.WriteLine("pass " + pass + ":");
            foreach (PPQGuiItem row in rows)
            {
                Console.WriteLine("  " + row.Title.PadRight(16) + row.Stage.PadRight(22) + (ItemState)row.State);
            }
            if (rows.Count == 0) break;
        }
        Console.WriteLine("shut down: " + component.ShutDown());
    }

    private static void AddItem(PostProcessingComponent component, string title, string path, int source, PPQJob job)
    {
        var data = new TormeraItemData { currentFilePath = path };
        data.fileTagsData.FILETAGSDATA_pureTitle = title;
        component.AddItem(data, new ManagedTormeraItemState(), source, job);
    }

    private enum ItemState
    {
        Waiting, Queued, Paused, Stopped, Running, Finished, Failed
    }
}
