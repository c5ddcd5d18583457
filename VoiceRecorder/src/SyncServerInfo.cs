/*
 * Describes one saved sync server in the profile's Servers list: its address, a default flag and
 * its creation time.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace VoiceRecorder
{
    public class SyncServerInfo
    {
        public Guid ID { get; set; }
        public string ServerAddress { get; set; }
        public bool IsDefault { get; set; }
        public DateTime CreateDate { get; set; }
    }
}
