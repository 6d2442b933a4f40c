// Stand-in for the host application's ManagedInterfaces assembly: the interfaces the host
// and the post-processing component hand each other.
using System;
using System.Collections.Generic;
using System.IO;

namespace ManagedInterfaces
{
    /// <summary>
    /// The media organizer's side of the queue.
    /// </summary>
    public interface IMoInterfaceForPPQ
    {
        void deleteTormeraFiles(List<int> dbIds);
    }

    public interface ITormeraInterfaces
    {
    }

    public interface IMedialoadItem
    {
        MediaManager.Tagging.TagsCollection getMedialoadItemTags();
    }

    /// <summary>
    /// What the host calls on a post-processing component it has loaded.
    /// </summary>
    public abstract class IPostProcessing
    {
        public abstract void setAudioCore(IntPtr audioCore);

        public abstract void getInterfaces(Utils.InterfacesCollector collector);
    }
}

namespace Utils
{
    /// <summary>
    /// Collects the interfaces the loaded components register with the host.
    /// </summary>
    public class InterfacesCollector
    {
        public ManagedInterfaces.IPostProcessing PostProcessing { get; private set; }

        public void setPostProcessing(ManagedInterfaces.IPostProcessing postProcessing)
        {
            PostProcessing = postProcessing;
        }
    }
}

namespace CaptureCore
{
    /// <summary>
    /// The state of an item that the host's capture core recorded.
    /// </summary>
    public class CaptureCoreTormeraItemBase : TormeraItems.ManagedTormeraItemState
    {
        public bool NeedsAdaptiveStreamingJoin;
        public List<string> StreamParts = new List<string>();

        /// <summary>
        /// The file the stream parts are joined into.
        /// </summary>
        public string TargetFilePath;
    }
}

namespace BelsaTra.Utils
{
    public static class GenUtils
    {
        public static string FileExtensionWithoutDot(string filePath)
        {
            string extension = System.IO.Path.GetExtension(filePath ?? "");
            return extension.StartsWith(".") ? extension.Substring(1) : extension;
        }
    }
}

namespace ManagedConfig
{
    /// <summary>
    /// The host's post-processing settings.
    /// </summary>
    public class PostProcessingConfig
    {
        public static PostProcessingConfig Instance { get; } = new PostProcessingConfig();

        public int MaxDownloadLimit = 2;
        public int MaxParallelEncodings = 1;
        public int MinSongLength = 30;
        public bool FilterTheNewCopiesOfReviewed;
        public bool KeepOneBestVersion;
    }
}

namespace CaptureCore
{
    /// <summary>
    /// The host's muxer that joins the parts of an adaptive stream into one file.
    /// </summary>
    public interface IAdaptiveStreamingJoiner
    {
        bool JoinParts(CaptureCoreTormeraItemBase item);
    }
}

namespace CaptureCore
{
    /// <summary>
    /// Stand-in for the host's muxer in its plainest form: it joins the item's part files, in
    /// order and byte for byte, into the item's target file. Without a part, or with a part
    /// missing, it joins nothing and answers false.
    /// </summary>
    public class AdaptiveStreamingJoiner : IAdaptiveStreamingJoiner
    {
        public bool JoinParts(CaptureCoreTormeraItemBase item)
        {
            if (0 == item.StreamParts.Count || !item.StreamParts.TrueForAll(File.Exists))
            {
                return false;
            }
            using (FileStream joined = File.Create(item.TargetFilePath))
            {
                foreach (string part in item.StreamParts)
                {
                    using (FileStream stream = File.OpenRead(part))
                    {
                        stream.CopyTo(joined);
                    }
                }
            }
            return true;
        }
    }
}

namespace ManagedInterfaces
{
    /// <summary>
    /// Plain stand-in for the host's native audio core: a block that only counts its references.
    /// </summary>
    public static class AudioCore
    {
        public static IntPtr Create()
        {
            IntPtr core = System.Runtime.InteropServices.Marshal.AllocHGlobal(4);
            System.Runtime.InteropServices.Marshal.WriteInt32(core, 1);
            return core;
        }

        public static int RefCount(IntPtr core)
        {
            return System.Runtime.InteropServices.Marshal.ReadInt32(core);
        }

        public static void AddRef(IntPtr core)
        {
            System.Runtime.InteropServices.Marshal.WriteInt32(core, RefCount(core) + 1);
        }

        public static void Release(IntPtr core)
        {
            System.Runtime.InteropServices.Marshal.WriteInt32(core, RefCount(core) - 1);
        }
    }
}
