/*
 * Manages the sync servers kept in App.Profile.Servers. It adds an address after testing its /sync
 * endpoint, deletes entries, and picks the server in use. LoadServers rebinds the list from the
 * profile after each change. Each row's Grid registers itself in _listitems as it loads, so a tap
 * can recolour the other rows. Tapping a row copies the selected server's address into
 * App.Profile.SyncServerAddress and saves the profile. Both Enter in the address box and the back
 * key close that box's overlay first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;

namespace VoiceRecorder
{
    public partial class ManageConnection : PhoneApplicationPage
    {
        /// <summary>
        /// Holds the row grids seen by Grid_Loaded. It is cleared on each reload, since a reload
        /// replaces the rows, so it tracks only the current ones.
        /// </summary>
        List<Grid> _listitems = null;
        public ManageConnection()
        {
            InitializeComponent();
            pivot.Title = App.Info.AppTitle;
            pivot.SelectionChanged += pivot_SelectionChanged;
            Loaded += ManageConnection_Loaded;
            btn_add.Click += btn_add_Click;
            _listitems = new List<Grid>();
            // Closing the overlay and focusing the page ends text entry without adding the server;
            // adding needs btn_add.
            txt_address.EnterClickedAction = () =>
                {
                    txt_address.CloseOverlay();
                    this.Focus();
                };
        }

        void pivot_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 1 is the second pivot item; switching to it moves focus to the server list.
            if (pivot.SelectedIndex == 1)
            {
                list_servers.Focus();
 
            }
        }

        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            if (txt_address.OverlayShowing)
            {
                txt_address.CloseOverlay();
                e.Cancel = true;
            }
        }

        void btn_add_Click()
        {
            string address = txt_address.Text;
            string syncendpoint = String.Format("http://{0}/sync", address);

            // The address is taken at click time, so the tested address is the one saved.
            App.Share.TestServer(syncendpoint, (sync_server_valid) =>
                {
                    // A failed test still allows adding when the user picks OK. Cancel leaves the
                    // profile, the list and the typed text unchanged.
                    if (!sync_server_valid)
                    {
                        if (MessageBox.Show(String.Format("The specified sync server [{0}] is not valid or cannot be communicated with.", address), "Add server anyways", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                        {
                            // Added entries always have IsDefault false. The server in use is
                            // chosen separately, through SyncServerAddress, by tapping a row.
                            App.Profile.Servers.Add(new SyncServerInfo()
                            {
                                ID = Guid.NewGuid(),
                                IsDefault = false,
                                ServerAddress = address,
                                CreateDate = DateTime.Now
                            });
                            App.Profile.Save();
                            this.LoadServers();
                            this.txt_address.Text = string.Empty;
                        }
                    }
                    else
                    {
                        App.Profile.Servers.Add(new SyncServerInfo()
                        {
                            ID = Guid.NewGuid(),
                            IsDefault = false,
                            ServerAddress = address,
                            CreateDate = DateTime.Now
                        });
                        App.Profile.Save();
                        this.LoadServers();
                        this.txt_address.Text = string.Empty;
                    }
                });
            
           

        }

        void ManageConnection_Loaded(object sender, RoutedEventArgs e)
        {
            this.LoadServers();
            list_servers.Focus();
            
        }

        void LoadServers()
        {
            _listitems.Clear();
            // Each call builds a fresh list, so the binding gets a new object and shows additions
            // and removals.
            var servers = (from server in App.Profile.Servers
                          select server).ToList<SyncServerInfo>();
            this.list_servers.DataContext = servers;
        }

        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            // Each row starts light gray and turns white only if its item is the list's selected
            // item. Since b holds that same light gray brush, the else branch leaves the colour as
            // it is.
            Grid g = sender as Grid;
            g.Background = new SolidColorBrush(Colors.LightGray);
            _listitems.Add(g);

            SyncServerInfo srv = g.DataContext as SyncServerInfo;

            Brush b = g.Background;
            if (this.list_servers.SelectedItem == srv)
            {                
                g.Background = new SolidColorBrush(Colors.White);
            }
            else
            {
                g.Background = b;
            }
        }

        private void link_delete_Click(object sender, RoutedEventArgs e)
        {
            HyperlinkButton btn = sender as HyperlinkButton;

            // The row's item is matched by ID against the stored entries. If none matches, nothing
            // is removed, but the list is still reloaded.
            SyncServerInfo info = btn.DataContext as SyncServerInfo;

            var server = (from row in App.Profile.Servers
                         where row.ID == info.ID
                         select row).FirstOrDefault();

            if (server != null)
            {
                App.Profile.Servers.Remove(server);
                App.Profile.Save();
            }
            this.LoadServers();
        }

        private void Border_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
           
        }

        private void Grid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Acts on list_servers.SelectedItem rather than on the tapped row's own data, and does
            // nothing when there is no selection. The tapped row turns dark gray and every other
            // tracked row goes back to light gray.
            if (list_servers.SelectedItem != null)
            {
                SyncServerInfo srv = list_servers.SelectedItem as SyncServerInfo;
                App.Profile.SyncServerAddress = srv.ServerAddress;
                App.Profile.Save();

                MessageBox.Show("Now using " + srv.ServerAddress + " as default server");

                Grid g = sender as Grid;
                g.Background = new SolidColorBrush(Colors.DarkGray);

                foreach (Grid el in _listitems)
                {
                    if (el != g)
                    {
                        el.Background = new SolidColorBrush(Colors.LightGray);
                    }
                }
            }
        }
    }
}
