/*
 * Wraps a Windows Phone HTTP notification channel identified by name. Start finds the existing
 * channel or creates and opens a new one, attaches the four channel handlers, and binds the
 * channel to toast and tile once its URI is known. Channel events are forwarded as simpler events:
 * the channel URI with an is_update flag, error messages, toast key/value collections and raw
 * notification bytes. Subscribe before calling Start, since Start can raise ChannelURLAcquired,
 * ChannelNotSet or ChannelError before it returns.
 */
using System;
using System.Collections.Generic;
using Microsoft.Phone.Notification;

namespace Quadezo.WindowsPhone.Framework
{
    public class PushManager
    {
        // channel url acquired -url - is_update
        public event Action<Uri, bool> ChannelURLAcquired;

        // error
        public event Action<string> ChannelError;

        public event Action ChannelNotSet;

        // toast notifications
        public event Action<IDictionary<string, string>> ToastNotificationRecieved;

        // http notifications
        public event Action<byte[]> HttpNotificationReceied;

        private HttpNotificationChannel Channel { get; set; }

        // Channel name
        public string ChannelName { get; private set; }

        public PushManager(string channel_name)
        {
            ChannelName = channel_name;
        }

        // Find or open the Channel
        public void Start()
        {
            // Find returns a channel that already exists under this name, or null when there is
            // none.
            Channel = HttpNotificationChannel.Find(ChannelName);

            if (Channel == null)
            {
                Channel = new HttpNotificationChannel(ChannelName);

                Channel.ChannelUriUpdated += Channel_ChannelUriUpdated;
                Channel.ErrorOccurred += Channel_ErrorOccurred;
                Channel.HttpNotificationReceived += Channel_HttpNotificationReceived;
                Channel.ShellToastNotificationReceived += Channel_ShellToastNotificationReceived;

                // Open the Channel
                try
                {
                    Channel.Open();
                }
                catch (Exception e)
                {
                    // An Open failure is reported only as its message, and Start then goes on to
                    // the URI check below.
                    if (ChannelError != null)
                        ChannelError(e.Message);
                }
            }
            else
            {
                // A found channel is not opened again; only the handlers are attached.
                Channel.ChannelUriUpdated += Channel_ChannelUriUpdated;
                Channel.ErrorOccurred += Channel_ErrorOccurred;
                Channel.HttpNotificationReceived += Channel_HttpNotificationReceived;
                Channel.ShellToastNotificationReceived += Channel_ShellToastNotificationReceived;
            }

            // Bind once the Channel Uri (URL) is known
            if (Channel.ChannelUri != null)
                BindChannel(true);
            else
            {
                // ChannelNotSet signals that no URI is known yet; when the channel later reports
                // one, ChannelUriUpdated binds it and raises ChannelURLAcquired with is_update
                // false.
                if (ChannelNotSet != null)
                    ChannelNotSet();
            }
        }

        /// <summary>
        /// is_update is true only on the path from Start where the URI was already present; the
        /// ChannelUriUpdated path passes the default false.
        /// </summary>
        private void BindChannel(bool is_update = false)
        {
            // Bind to ShellToast, unless already bound
            if (!Channel.IsShellToastBound) Channel.BindToShellToast();

            // Bind to ShellTile, as with the toast
            if (!Channel.IsShellTileBound) Channel.BindToShellTile();

            // Hand the URL to subscribers
            if (ChannelURLAcquired != null)
                ChannelURLAcquired(Channel.ChannelUri, is_update);
        }

        // Toast
        void Channel_ShellToastNotificationReceived(object sender, NotificationEventArgs e)
        {
            if (ToastNotificationRecieved != null)
                ToastNotificationRecieved(e.Collection);
        }

        // HttpNotification
        void Channel_HttpNotificationReceived(object sender, HttpNotificationEventArgs e)
        {
            // The body is read with a single Read call into an array sized from the stream's
            // Length.
            byte[] notification = new byte[e.Notification.Body.Length];
            e.Notification.Body.Read(notification, 0, notification.Length);

            if (HttpNotificationReceied != null)
                HttpNotificationReceied(notification);
        }

        void Channel_ErrorOccurred(object sender, NotificationChannelErrorEventArgs e)
        {
            if (ChannelError != null)
                ChannelError(e.Message);
        }

        // A new URL
        void Channel_ChannelUriUpdated(object sender, NotificationChannelUriEventArgs e)
        {
            // Bind the channel and raise ChannelURLAcquired
            BindChannel();
        }
    }
}
