/*
 * Keeps the settings, the recordings list, the saved servers and the custom labels in one object,
 * stored as text under one fixed file name in the app's file store. Load returns the stored
 * profile. When that file is missing or unreadable, Load falls back to a default profile and
 * writes it back at once. ClearProfile deletes the file and writes the same defaults. Save
 * serializes the whole object and overwrites the file, so callers change properties on the shared
 * instance and then call Save, as the recording deletion code does.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Xml.Serialization;
using System.IO.IsolatedStorage;
using Quadezo.WindowsPhone.Framework;

namespace VoiceRecorder
{
    public class Preferences
    {
        /// <summary>
        /// The stored file is removed first. The defaults that follow turn every prompt on, turn
        /// the listed automatic switches off, and leave an empty address and empty lists. Saving at
        /// the end makes the file exist again.
        /// </summary>
        public static Preferences ClearProfile()
        {
            App.FileSystem.DeleteFile("profile.xml");

            Preferences pref = new Preferences();
            pref.KeepRunning = false;
            pref.PromptDelete = true;
            pref.PromptAppend = true;
            pref.PromptPrepend = true;
            pref.PromptTrim = true;
            pref.PromptNonErrors = true;
            pref.AutoFailoverToMediaPlayer = false;
            pref.CreatePartialRecordings = false;
            pref.DeleteOnSync = false;
            pref.StopBackgroundMusic = false;
            pref.SyncServerAddress = "";

            pref.Recordings = new List<RecordingInfo>();
            pref.Servers = new List<SyncServerInfo>();
            pref.CustomLabels = new List<string>();

            pref.Save();
            return pref;
        }
        public static Preferences Load()
        {
            // Only this branch reads from disk. A profile made by the other branch is returned
            // freshly written.
            if (App.FileSystem.FileExists("profile.xml"))
            {
                try
                {
                    var xml = App.FileSystem.ReadAllText("profile.xml");
                    return xml.Deserialize<Preferences>();
                }
                catch (Exception)
                {
                    // A file that fails to read or parse is deleted before Load calls itself. The
                    // second call then finds no file and takes the default branch, so the
                    // recursion goes one level once the delete succeeds.
                    App.FileSystem.DeleteFile("profile.xml");
                    return Load();
                }
            }
            else
            {
                Preferences pref = new Preferences();

                pref.FlipUI = false;
                pref.KeepRunning = false;
                pref.PromptDelete = true;
                pref.PromptAppend = true;
                pref.PromptPrepend = true;
                pref.PromptTrim = true;
                pref.PromptNonErrors = true;
                pref.AutoFailoverToMediaPlayer = false;
                pref.CreatePartialRecordings = false;
                pref.DeleteOnSync = false;
                pref.StopBackgroundMusic = false;
                pref.SyncServerAddress = "";

                pref.Recordings = new List<RecordingInfo>();
                pref.Servers = new List<SyncServerInfo>();
                pref.CustomLabels = new List<string>();

                // Writing the defaults at once means the next Load finds a file instead of
                // rebuilding the defaults.
                pref.Save();
                return pref;
            }
        }
        /// <summary>
        /// Overwrites the whole file, so every field, including the full recordings list, is
        /// rewritten on each call.
        /// </summary>
        public void Save()
        {
            String pref_xml = this.SerializeToString();
            App.FileSystem.WriteAllText("profile.xml", pref_xml);
        }

        /// <summary>
        /// Leaves every list null. Load and ClearProfile fill the lists before the object is handed
        /// out.
        /// </summary>
        public Preferences()
        {

        }

        /// <summary>
        /// Matched against RecordingInfo.ID to find the recording that a single-item share acts on.
        /// </summary>
        public Guid CurrentSoundID { get; set; }
        public bool IsDormant { get; set; }
        public bool DimLightsWhileRecording { get; set; }
        public bool FlipUI { get; set; }
        public bool KeepRunning { get; set; }
        public bool PromptDelete { get; set; }
        public bool PromptAppend { get; set; }
        public bool PromptPrepend { get; set; }
        public bool PromptTrim { get; set; }
        public bool StopBackgroundMusic { get; set; }
        public bool PromptNonErrors { get; set; }
        public bool CreatePartialRecordings { get; set; }
        public bool DeleteOnSync { get; set; }
        public string SyncServerAddress { get; set; }
        public bool AutoFailoverToMediaPlayer { get; set; }

        public UserInfo User { get; set; }
        public List<SyncServerInfo> Servers { get; set; }
        public List<RecordingInfo> Recordings { get; set; }
        public List<String> CustomLabels { get; set; }

    }
}
