// Stand-in for the host application's media library (MediaManager, TormeraComponents.MM):
// an in-memory store that the host fills, and the tags analyzer that reads and writes real
// tags by handing on to TagLibSharp.
using System;
using System.Collections.Generic;
using System.Linq;

namespace MediaManager.Model
{
    public enum MediaTypes
    {
        AUDIO,
        VIDEO,
        OTHER
    }

    public class MediaFile
    {
        public int DbId;
        public string Artist;
        public string Title;
        public string FilePath;
        public bool IsReviewed;
        public MediaTypes MediaType;
        public double AutoloadResultRating;
        public long QualityScore;
        public TormeraItems.SourceType SourceType;
    }
}

namespace MediaManager.Tagging
{
    public class TagsCollection
    {
        public string Title;
        public string Artist;
        public string AlbumArtist;
        public string Album;
        public string Genre;
        public int TrackNumber;
        public int Year;
        public string Lyrics;
        public TimeSpan Duration;
        public string MovieDirectors;
        public string MovieProducers;
        public string MovieActors;
        public string MovieWriters;
        public string MovieStudio;
        public string TvNetworkName;
        public string MovieDescription;
        public string PrimaryPicturePath;

        public string getMovieTagDescription()
        {
            return MovieDescription;
        }

        public string getPrimaryPicturePath()
        {
            return PrimaryPicturePath;
        }
    }

    public class TagsAnalyzer
    {
        /// <summary>
        /// Reads the file's tags into the collection; the duration only with readProperties, which
        /// makes TagLib read the audio properties too.
        /// </summary>
        public void SafeReadTags(string filePath, TagsCollection tags, bool readProperties)
        {
            using (TagLib.File file = TagLib.File.Create(filePath, readProperties ? TagLib.ReadStyle.Average : TagLib.ReadStyle.None))
            {
                tags.Title = file.Tag.Title;
                tags.Artist = file.Tag.FirstPerformer;
                tags.AlbumArtist = file.Tag.FirstAlbumArtist;
                tags.Album = file.Tag.Album;
                tags.Genre = file.Tag.FirstGenre;
                tags.TrackNumber = (int)file.Tag.Track;
                tags.Year = (int)file.Tag.Year;
                tags.Lyrics = file.Tag.Lyrics;
                if (readProperties)
                {
                    tags.Duration = file.Properties.Duration;
                }
            }
        }

        public void SafeSaveTags(string filePath, TagsCollection tags)
        {
            using (TagLib.File file = TagLib.File.Create(filePath))
            {
                file.Tag.Title = tags.Title;
                file.Tag.Performers = tags.Artist == null ? new string[0] : new[] { tags.Artist };
                file.Tag.AlbumArtists = tags.AlbumArtist == null ? new string[0] : new[] { tags.AlbumArtist };
                file.Tag.Album = tags.Album;
                file.Tag.Genres = tags.Genre == null ? new string[0] : new[] { tags.Genre };
                file.Tag.Track = (uint)Math.Max(0, tags.TrackNumber);
                file.Tag.Year = (uint)Math.Max(0, tags.Year);
                file.Tag.Lyrics = tags.Lyrics;
                file.Save();
            }
        }
    }
}

namespace MediaManager
{
    public class MoManager
    {
        public static MoManager Instance { get; } = new MoManager();

        public Tagging.TagsAnalyzer TagsAnalyzer { get; } = new Tagging.TagsAnalyzer();
    }
}

namespace TormeraComponents.MM
{
    public interface IDataProvider
    {
        IEnumerable<MediaManager.Model.MediaFile> GetFiles(string artist, string title);
    }

    /// <summary>
    /// The library's files, held in memory; the host (or a test) adds them.
    /// </summary>
    public class InMemoryDataProvider : IDataProvider
    {
        public List<MediaManager.Model.MediaFile> Files = new List<MediaManager.Model.MediaFile>();

        public IEnumerable<MediaManager.Model.MediaFile> GetFiles(string artist, string title)
        {
            return Files.Where(f => string.Equals(f.Artist, artist, StringComparison.OrdinalIgnoreCase)
                && string.Equals(f.Title, title, StringComparison.OrdinalIgnoreCase)).ToList();
        }
    }

    public static class MMHolder
    {
        public static IDataProvider DataProvider = new InMemoryDataProvider();
    }
}
