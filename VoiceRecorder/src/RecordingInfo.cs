/*
 * Holds the stored metadata of one recording inside the profile's list. Its ID is matched against
 * the current sound and also names a companion .raw file. Location is the path of the audio file
 * in isolated storage.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Xml.Serialization;

namespace VoiceRecorder
{
    public class RecordingInfo
    {
        public Guid ID { get; set; }
        public string Alias { get; set; }
        public string Description { get; set; }
        public string Location { get; set; }
        public int FileLength { get; set; }
        public TimeSpan Duration { get; set; }
        public DateTime CreateDate { get; set; }


        /// <summary>
        /// Example: a recording whose alias is Memo gives "Memo | recorded " followed by
        /// CreateDate.
        /// </summary>
        public override string ToString()
        {
            return String.Format("{0} | recorded {1}", Alias, CreateDate);
        }
    }
}
