/*
 * Uploads recordings from isolated storage to two remote services: a sync server reached by
 * address, and a mail service that takes a file in chunks and then converts it. Each upload or
 * test method first checks network availability and reports false through its completion delegate
 * when none is found. Work is chained through asynchronous proxy callbacks and, for email, a
 * one-second DispatcherTimer. Progress and results come back only through the caller's delegates.
 * IsBusy, ShouldSync and Cancelled are shared state: the share page clears ShouldSync to stop a
 * server sync, and CancelEmailSync sets Cancelled to stop the email loop.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.IO.IsolatedStorage;
using System.IO;
using System.Windows.Threading;
using System.Collections;
using VoiceRecorder.SyncServer;
using System.ServiceModel;
using VoiceRecorder.Norlalio;
using Quadezo.WindowsPhone.Framework;
using Microsoft.Phone.Info;
using System.Net.NetworkInformation;

namespace VoiceRecorder
{
    public class ShareManager
    {
        public ShareManager()
        {

        }

        /// <summary>
        /// Closes the current upload stream and stops the timer. Setting Cancelled makes any tick
        /// or chunk callback that still arrives do nothing, and CompletedHandler is not called.
        /// </summary>
        public void CancelEmailSync()
        {
            IsBusy = false;
            if (file != null) file.Close();
            if (email_timer != null) email_timer.Stop();
            Cancelled = true;
        }
        public void SyncWithEmail(RecordingInfo current_row, Action<long, int> ChunkCompleted, Action<bool> CompletedHandler)
        {
            // A Cancelled flag left over from an earlier run must be cleared here, or every timer
            // tick would skip sending.
            this.Cancelled = false;
            this.IsBusy = true;
            this.ShouldSync = true;

            bool is_network_available = System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable();
            if (!is_network_available)
            {
                CompletedHandler(false);
                return;
            }

            // These device identifier bytes go with the begin call and with every chunk upload.
            var device_id = (byte[])DeviceExtendedProperties.GetValue("DeviceUniqueId");

            var emailclient = new VRServiceSoapClient();

            // Chunked upload starts only after the begin call returns without error. On error no
            // file is opened and the handler gets false.
            emailclient.BeginSendCompleted +=
            (s1, e1) =>
            {
                if (e1.Error == null)
                {
                    EmailRecording.Singleton.control_waitcursor.Label = "uploading...";

                    var storage = IsolatedStorageFile.GetUserStoreForApplication();
                    file = storage.OpenFile(current_row.Location, FileMode.Open);
                    long current_file_length = file.Length;
                    // The timer ticks below pull chunks one at a time from this enumerator, with 1
                    // MB requested per chunk.
                    var chunks = file.ChunkFile(1024 * 1024);


                    // sending keeps uploads from overlapping: a tick sends only after the previous
                    // chunk was acknowledged, so at most one chunk is in flight. completed sums
                    // the acknowledged chunk lengths, for example 1048576 after one chunk of that
                    // size.
                    bool sending = false;
                    int completed = 0;

                    var dt = email_timer = new DispatcherTimer();
                    dt.Interval = TimeSpan.FromSeconds(1);
                    dt.Tick += delegate(object a1, EventArgs b1)
                    {
                        if (!sending && !Cancelled)
                        {
                            sending = true;
                            // Once the enumerator is exhausted, the timer stops and the service is
                            // asked to convert the uploaded data. The final result comes from that
                            // conversion call, not from the uploads.
                            if (chunks.MoveNext())
                            {
                                var chunk = chunks.Current;
                                var sync_service = new VRServiceSoapClient();
                                sync_service.UploadEmailDataCompleted +=
                                (s2, e2) =>
                                {
                                    if (!Cancelled)
                                    {
                                        if (e2.Error == null)
                                        {
                                            // Reports the total file length and the bytes
                                            // acknowledged so far. Clearing sending lets the next
                                            // tick send.
                                            completed += chunk.Length;

                                            ChunkCompleted(current_file_length, completed);
                                            sending = false;
                                        }
                                        else
                                        {
                                            // A failed chunk ends the run: the timer stops, the
                                            // stream closes and the handler gets false.
                                            IsBusy = false;
                                            dt.Stop();
                                            file.Close();
                                            CompletedHandler(false);
                                        }
                                    }
                                };
                                sync_service.UploadEmailDataAsync(device_id, App.Profile.User.Email, current_row.ID.ToString(), chunk);
                            }
                            else
                            {
                                // IsBusy is cleared before conversion starts, so the manager shows
                                // as idle while the service converts.
                                IsBusy = false;
                                dt.Stop();

                                var client = new VRServiceSoapClient();
                                client.ConvertFileToWMACompleted += (c, d) =>
                                {
                                    CompletedHandler(d.Error == null);
                                };
                                client.ConvertFileToWMAAsync(current_row.ID.ToString(), App.Profile.User.Email);
                                EmailRecording.Singleton.control_waitcursor.Label = "processing...";
                            }
                        }
                    };
                    dt.Start();
                }
                else
                {
                    IsBusy = false;
                    CompletedHandler(false);
                }
            };
            emailclient.BeginSendAsync(current_row.ID.ToString(), "", "", "", "", device_id, "", App.Profile.User.Email, "");
            // Set right after the begin call is issued. The success callback later replaces it
            // with "uploading...".
            EmailRecording.Singleton.control_waitcursor.Label = "initializing...";
        }
        /// <summary>
        /// Kept as fields so that CancelEmailSync can reach the stream and timer of the current
        /// email run.
        /// </summary>
        IsolatedStorageFileStream file;
        DispatcherTimer email_timer;

        /// <summary>
        /// Set by the email and multi-file sync runs, and cleared when they finish, fail or are
        /// cancelled, or through Complete.
        /// </summary>
        public bool IsBusy { get; private set; }
        /// <summary>
        /// The multi-file sync reads this after each chunk. Clearing it stops that run once the
        /// current call completes.
        /// </summary>
        public bool ShouldSync { get; set; }
        bool Cancelled { get; set; }

        /// <summary>
        /// Reports false when there is no network, when the address cannot be parsed as a Uri, or
        /// when building the proxy throws. Otherwise it reports whether the server's Test call
        /// completed without error.
        /// </summary>
        public void TestServer(string server_address, Action<bool> PostTestAction)
        {
            bool is_network_available = System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable();

            if (is_network_available)
            {
                try
                {
                    try
                    {
                        new Uri(server_address);
                    }
                    catch (Exception ex)
                    {
                        PostTestAction(false);
                        return;
                    }

                    // Lifts the binding's default size caps to int.MaxValue and allows five
                    // minutes per send, the same settings the sync methods use.
                    var basic_http_binding = new BasicHttpBinding();
                    basic_http_binding.MaxBufferSize = int.MaxValue;
                    basic_http_binding.MaxReceivedMessageSize = int.MaxValue;
                    basic_http_binding.SendTimeout = TimeSpan.FromMinutes(5);

                    var proxy = new VoiceRecorder.SyncServer.SyncServerClient(basic_http_binding, new EndpointAddress(server_address));
                    proxy.TestCompleted +=
                        (s, e) =>
                        {
                            PostTestAction(e.Error == null);
                        };
                    proxy.TestAsync();
                }
                catch (Exception ex)
                {
                    PostTestAction(false);
                }

            }
            else
            {

                PostTestAction(false);
            }

        }

        /// <summary>
        /// Sends one whole byte array in a single call, with no chunking and no ShouldSync check,
        /// and leaves IsBusy untouched.
        /// </summary>
        public void SyncWithServer(String file_name, byte[] sound_data, String server_address, Action<bool> CompletedHandler)
        {
            bool is_network_available = System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable();

            if (is_network_available == false)
            {
                CompletedHandler(false);
                return;
            }


            var basic_http_binding = new BasicHttpBinding();
            basic_http_binding.MaxBufferSize = int.MaxValue;
            basic_http_binding.MaxReceivedMessageSize = int.MaxValue;
            basic_http_binding.SendTimeout = TimeSpan.FromMinutes(5);

            var proxy = new VoiceRecorder.SyncServer.SyncServerClient(basic_http_binding, new EndpointAddress(server_address));
            proxy.SyncCompleted +=
                (s, e) =>
                {
                    if (e.Error == null)
                    {
                        CompletedHandler(true);
                    }
                    else
                    {
                        CompletedHandler(false);
                    }
                };

            // The handler gets true only when the call completes without error.
            proxy.SyncAsync(file_name, sound_data);
        }


        /// <summary>
        /// Sends each target file in 1 MB chunks, one call at a time, then moves on; PartCompleted
        /// runs after a file's last chunk while no chunk has failed, and CompletedHandler once at
        /// the end.
        /// </summary>
        public void SyncWithServer(List<RecordingInfo> targets, String server_address, Action<String, long, int> ChunkCompleted, Action<String, RecordingInfo> PartCompleted, Action<bool> CompletedHandler)
        {
            bool is_network_available = System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable();

            if (is_network_available == false)
            {
                CompletedHandler(false);
                return;
            }

            // Set true at the start of each run. The page sets it false to cancel.
            ShouldSync = true;

            // The queue is a copy, so later changes to the caller's list, such as deleting synced
            // recordings from the profile, don't change what gets sent.
            Queue<RecordingInfo> rows = new Queue<RecordingInfo>(targets);
            // An empty list completes at once with true and never sets IsBusy.
            if (rows.Count == 0)
            {
                CompletedHandler(true);
                return;
            }
            RecordingInfo current_row = rows.Dequeue();
            // One proxy serves every chunk of every file, and its single SyncCompleted handler
            // below drives the whole run.
            var sync = new VoiceRecorder.SyncServer.SyncServerClient(new BasicHttpBinding { MaxBufferSize = int.MaxValue, MaxReceivedMessageSize = int.MaxValue, SendTimeout = TimeSpan.FromMinutes(5) }, new EndpointAddress(server_address));

            // success can only change from true to false. After one failed chunk, the run still
            // sends the remaining chunks and files, but PartCompleted stops firing and the final
            // result is false.
            bool success = true;

            // Tells process_next whether to continue the current file or move on to the next
            // queued row.
            bool chunk_send_completed = false;
            IEnumerator<byte[]> chunks = null;
            string file_alias = null;

            // The three steps are declared as null first because they call one another through
            // these variables.
            Action process_next = null;
            Action send = null;
            Action send_next_chunk = null;

            long current_file_length = 0;
            int chunk_size = 1024 * 1024;
            int processed_data = 0;
            IsolatedStorageFileStream file = null;

            // Opens the current row's file, resets the per-file counters and sends its first
            // chunk. processed_data is increased before each call, so the progress report on
            // completion includes the chunk that was just acknowledged.
            send = () =>
            {
                var file_name = current_row.Location;
                string alias = current_row.Alias;
                file_alias = alias;

                var storage = IsolatedStorageFile.GetUserStoreForApplication();
                file = storage.OpenFile(file_name, FileMode.Open);
                current_file_length = file.Length;
                processed_data = 0;
                chunks = file.ChunkFile(chunk_size);
                if (chunks.MoveNext())
                {
                    processed_data += chunks.Current.Length;
                    sync.SyncAsync(file_alias, chunks.Current);
                }
                else
                {
                    // A file that yields no chunks is skipped with no SyncAsync call and no
                    // PartCompleted.
                    chunk_send_completed = true;
                    process_next();
                }
            };

            // Runs after each acknowledged chunk. Example: chunks of 1048576 and 300000 bytes make
            // processed_data 1048576 and then 1348576, the values ChunkCompleted reports. The next
            // call finds no chunk and finishes the file.
            send_next_chunk = () =>
            {
                if (chunks.MoveNext())
                {
                    processed_data += chunks.Current.Length;
                    sync.SyncAsync(file_alias, chunks.Current);
                }
                else
                {
                    if (PartCompleted != null && success)
                    {
                        PartCompleted(file_alias, current_row);
                    }
                    chunk_send_completed = true;
                    process_next();
                }
            };

            // When the queue is empty, reports success and clears IsBusy. Otherwise it opens the
            // next file. A file still in progress gets its next chunk.
            process_next = () =>
            {
                if (chunk_send_completed)
                {
                    chunk_send_completed = false;
                    if (rows.Count == 0)
                    {
                        CompletedHandler(success);
                        this.IsBusy = false;
                        return;
                    }

                    current_row = rows.Dequeue();
                    send();
                }
                else
                {
                    send_next_chunk();
                }
            };

            // Every completed chunk call, failed or not, reports progress. The run advances only
            // while ShouldSync is true.
            sync.SyncCompleted += (a, b) =>
            {
                if (b.Error != null)
                {
                    success = false;
                }
                if (ChunkCompleted != null)
                {
                    ChunkCompleted(file_alias, current_file_length, processed_data);
                }
                if (this.ShouldSync)
                {
                    process_next();
                }
                else
                {
                    // On cancel the open file is closed and no further calls are made, so
                    // CompletedHandler is not invoked for this run.
                    file.Close();
                }
            };

            // IsBusy is set before the first send, which clears it when every file is empty.
            this.IsBusy = true;

            send();
        }

        /// <summary>
        /// Lets callers clear IsBusy directly.
        /// </summary>
        public void Complete()
        {
            this.IsBusy = false;
        }
    }
}
