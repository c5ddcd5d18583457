/*
 * Supplies fixed display strings for the app: its title, a version number and name, and an edition
 * label picked by the trial flag.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace VoiceRecorder
{
    public class AppInfo
    {
        /// <summary>
        /// App.IsTrial is read on every get, so the label follows the current trial state.
        /// </summary>
        public String Edition { get { return App.IsTrial ? "Pro Trial Edition" : "Professional Edition"; } }
        public string ApplicationVersionNumber
        {
            get
            {
                return "3.0";
            }
        }

        public string ApplicationVersionName
        {
            get
            {
                return "free";
            }
        }

        public String AppTitle { get { return "Pocket Recorder™"; } }
    }
}
