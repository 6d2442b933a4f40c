/*
 * Describes one subtitle: its kind, name, file path, language and text. XmlSerializer writes the
 * kind, name, path and language as XML attributes and the text as a child element. The properties
 * only store and return their backing fields, with no checks.
 */
using System.Xml.Serialization;

namespace PPQSubtitleJob
{
    public class SubtitleFile
    {
        public enum SubtitleTypes
        {
            Unknown,
            LocalFile,
            EmbeddedNotDecoded,
            EmbeddedDecoded,
            Downloaded
        }
        private string name;

        private string filePath;
        private string language;
        /// <summary>
        /// A new instance starts as Unknown, the zero value of the enum.
        /// </summary>
        [XmlAttribute("SubtitleType")]
        public SubtitleTypes SubtitleType;
        [XmlAttribute("Name")]
        public string Name
        {
            get
            {
                string theValue = name;
                return theValue;
            }
            set
            {
                name = value;
            }
        }

        [XmlAttribute("FilePath")]
        public string FilePath
        {
            get
            {
                string theValue = filePath;
                return theValue;
            }
            set
            {
                filePath = value;
            }
        }

        [XmlAttribute("Language")]
        public string Language
        {
            get
            {
                string theValue = language;
                return theValue;
            }
            set
            {
                language = value;
            }
        }
        /// <summary>
        /// Without an attribute marker, XmlSerializer writes Text as a child element rather than as
        /// an attribute.
        /// </summary>
        public string Text;
    }
}
