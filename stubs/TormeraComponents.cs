// Stand-in for the host application's TormeraComponents and Fingerprint assemblies: the GUI
// row of a queued item, the fingerprint uploader and the autotaggers the stages hold.
using System;
using System.Collections.Generic;

namespace Fingerprint
{
    public interface IFingerprintUploader
    {
        bool? IsUploadNeeded { get; }

        void askIfUploadIsNeeded(string codecName);

        public enum FpResponse
        {
            Unknown,
            Yes,
            No
        }
    }
}

namespace TormeraComponents
{
    /// <summary>
    /// One row of the queue's GUI: what a pass left of an item.
    /// </summary>
    public class PPQGuiItem
    {
        public string UniqueId;
        public string Title;
        public string Stage;
        public int State;
        public string Status;
    }

    /// <summary>
    /// Asks whether a fingerprint of a file with a given codec should be uploaded. Codecs the
    /// host knows are answered; any other question stays unanswered.
    /// </summary>
    public class FingerprintUploader : Fingerprint.IFingerprintUploader
    {
        public HashSet<string> CodecsToUpload = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        public HashSet<string> CodecsToSkip = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public bool? IsUploadNeeded { get; private set; }

        public void askIfUploadIsNeeded(string codecName)
        {
            IsUploadNeeded = CodecsToUpload.Contains(codecName) ? true : CodecsToSkip.Contains(codecName) ? (bool?)false : null;
        }
    }

    public interface ILyricsAutotagger
    {
    }

    /// <summary>
    /// Plain stand-in for the host's lyrics tagger: the lyrics stage only holds it.
    /// </summary>
    public class LyricsAutotagger : ILyricsAutotagger
    {
    }

    public class PPQAutotagger
    {
    }

    public class TormeraKernelBase
    {
        public static TormeraKernelBase Features { get; } = new TormeraKernelBase();

        public ILyricsAutotagger createLyricsAutotagger()
        {
            return new LyricsAutotagger();
        }
    }
}
