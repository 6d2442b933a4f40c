// Stand-in for the host application's TormeraItems assembly: the item data and item state
// classes the post-processing component reads and writes, with only the members it uses.
using System.Collections.Generic;

namespace TormeraItems
{
    public enum PpqJobType
    {
        None = 0,
        DownloadOperation,
        RealTimeRecording,
        Filter_Reviewed,
        Select_FilterAutoripped,
        Filter_Wished,
        Join_AdaptiveStreams,
        Encode_OperationEncode,
        Adjust_ReplaygainOperation,
        Tag_AutoMovieTagging,
        Tag_AutoSubtitles,
        Tag_Lyrics,
        Identify_Fingerprinting,
        Operation_WriteTagsGenerateDuration,
        FilesMoving
    }

    public enum SourceType
    {
        Unknown = 0,
        Recording,
        Download,
        Autoload,
        Movie
    }

    public class ConverterData
    {
        public string profileName;
        public bool automaticQuality;
        public bool halveSizeUsed;
        public int droppedFrames;
        public int correctedFrames;
        public int deliveredFrames;
        public int recordingMethod;
        public double conversionQualityPercent;
        public int conversionResult;
        public int[] captureErrors = new int[4];
        public int playerType;
        public bool useCustomOutputFolder;
        public string customOutputFolderPath;
        public bool isAudioBook;
    }

    public class OriginalFileData
    {
        public string originalFileFormat;
        public string filePath;
        public bool isProtected;
        public bool hasVideo;
        public string desiredFilename;
    }

    public class RippedFileData
    {
        public bool isContinuousRip;
    }

    public class CaptureData
    {
        public bool isStreamRecordingContinuous;
    }

    public class SearchData
    {
        public bool isSubjectToCopyrigth;
        public bool isCriticalCopyright;
        public string clipUID;
        public string resultXML;
    }

    public class FileTagsData
    {
        public string artist;
        public string albumArtist;
        public string genre;
        public string FILETAGSDATA_pureTitle;
        public string FILETAGSDATA_titleSuffix;
        public string album;
        public int trackNumber;
        public int year;
        public string lyrics;
        public int duration;
        public string pictureFilePath;
        public int movieType;
        public string serie;
        public string episode;
        public int episodeNr;
        public int seasonNr;
        public string tvNetworkName;
        public string directors;
        public string producers;
        public string actors;
        public string writers;
        public string productionCompany;
        public string movieDescription;
        public string sourceUrl;
        public string subtitles;
    }

    public class TormeraItemData
    {
        public SourceType sourceType;
        public string currentFilePath;
        public string sourceName;
        public string sourceUrl;
        public string browserTitle;
        public string movieNameQuality;
        public bool hasVideo;
        public bool isMusic;
        public bool isReviewed;
        public bool isJingle;
        public bool isFakeAutoripItem;
        public bool isRippedFileFromHistory;
        public bool TaggingRequired;
        public bool checkDuplicates;
        public int songLengthInMilliseconds;
        public List<int> duplicateFilesToBeDeleted;
        public ConverterData converterData = new ConverterData();
        public OriginalFileData originalFileData = new OriginalFileData();
        public RippedFileData rippedFileData = new RippedFileData();
        public CaptureData captureData = new CaptureData();
        public SearchData searchData = new SearchData();
        public FileTagsData fileTagsData = new FileTagsData();
    }

    /// <summary>
    /// The host's managed state of an item in the queue: what the GUI shows of it.
    /// </summary>
    public class ManagedTormeraItemState
    {
        public int currentJobFlags;
        public string ProcessingStatus;
        public string StatusTooltip;
        public string FilterReason;
        public ManagedInterfaces.IMedialoadItem MedialoadItem;

        public ManagedInterfaces.IMedialoadItem getMedialoadItem()
        {
            return MedialoadItem;
        }

        public bool isFilteredOut()
        {
            return FilterReason != null;
        }
    }
}
