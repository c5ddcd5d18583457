/*
 * Holds the account details kept in the profile. Its Email is passed to every email upload service
 * call.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace VoiceRecorder
{
    public class UserInfo
    {
        public String Email { get; set; }
        public String Password { get; set; }
    }
}
