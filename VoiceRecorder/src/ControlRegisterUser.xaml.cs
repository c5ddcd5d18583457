/*
 * Signs a user in, registers a new account or signs the user out, and shows either a signed-in or
 * a signed-out panel to match App.Profile.User. Sign-in and registration each build a new
 * VRServiceSoapClient and attach a completion handler. They then check that email and password are
 * not empty, start the async call with the device's unique ID and start the wait cursor. On
 * success the handler stores the credentials in App.Profile, saves it, refreshes the panels
 * through IdentifyUser and raises LoggedIn. Enter in either text box raises EnterHit so the host
 * can act on it.
 */
using Microsoft.Phone.Info;
using VoiceRecorder.Norlalio;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace VoiceRecorder
{
    public partial class ControlRegisterUser : UserControl
    {
        /// <summary>
        /// Raised after a successful sign-in or registration, once the profile is saved, the panels
        /// are refreshed and the cursor is stopped.
        /// </summary>
        public event Action LoggedIn;
        /// <summary>
        /// Raised when Enter is pressed in the email or password box; the control does nothing else
        /// with that key.
        /// </summary>
        public event Action EnterHit;

        public ControlRegisterUser()
        {
            InitializeComponent();
            this.Loaded += ControlRegisterUser_Loaded;
            btn_register.Click += btn_register_Click;
            btn_signin.Click += btn_signin_Click;
            btn_signout.Click += btn_signout_Click;
            this.txt_email.KeyDown += new System.Windows.Input.KeyEventHandler(txt_email_KeyDown);
            // The password box shares the email box's handler, so Enter in either one raises
            // EnterHit.
            this.txt_password.KeyDown += new System.Windows.Input.KeyEventHandler(txt_email_KeyDown);
            this.txt_email.EnterClickedAction = () =>
                {
                    this.txt_email.CloseOverlay();
                };
        }

        void txt_email_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
 	        if(e.Key == System.Windows.Input.Key.Enter)
            {
                if (EnterHit != null)
                    EnterHit.Invoke();
            }
        }

        void btn_signout_Click()
        {
            this.grid_signedout.Visibility = System.Windows.Visibility.Visible;
            this.grid_signedin.Visibility = System.Windows.Visibility.Collapsed;
            // Clears the user in memory only; this method does not call Save.
            App.Profile.User = null;
        }

        void btn_signin_Click()
        {
            // The cast yields null if the platform value is not a byte array, and that value is
            // passed to the service as it is.
            byte[] device_id = DeviceExtendedProperties.GetValue("DeviceUniqueId") as byte[];
            VRServiceSoapClient client = new VRServiceSoapClient();
            // A new client per click means each handler is attached to its own client once, and it
            // is wired before LoginAsync starts the request.
            client.LoginCompleted += (sender, ev) =>
                {
                    if (ev.Error == null)
                    {
                        if (ev.Result == true)
                        {
                            // The stored user is read from the text boxes when the reply arrives,
                            // not when the request was sent, so edits made while waiting end up in
                            // the profile.
                            App.Profile.User = new UserInfo() { Email = this.txt_email.Text, Password = this.txt_password.Password };
                            App.Profile.Save();

                            this.IdentifyUser();
                            this.control_waitcursor.Stop(false);
                            if (LoggedIn != null)
                                LoggedIn.Invoke();
                            return;
                        }
                        MessageBox.Show("Could not log you in with the credentials you provided.");
                    }
                    else
                        MessageBox.Show("Could not connect, ensure you have internet access on your device.");

                        // Runs after either failure message, for a false result or a connection
                        // error; the success branch has already stopped the cursor and returned.
                        this.control_waitcursor.Stop(false);
                };

            // Checked after the handler is wired, so an empty field drops the unused client
            // without sending a request or starting the cursor.
            if (String.IsNullOrEmpty(this.txt_email.Text) || String.IsNullOrEmpty(this.txt_password.Password))
            {
                MessageBox.Show("Username and password cannot be empty");
                return;
            }
            client.LoginAsync(this.txt_email.Text, this.txt_password.Password, device_id);
            this.control_waitcursor.Start();
        }

        void btn_register_Click()
        {
            byte[] device_id = DeviceExtendedProperties.GetValue("DeviceUniqueId") as byte[];
            VRServiceSoapClient client = new VRServiceSoapClient();
            // Follows the same shape as the sign-in handler; on success the new account is stored
            // and saved exactly as for a login.
            client.RegisterCompleted += (sender, ev) =>
                {
                    if (ev.Error == null)
                    {
                        if (ev.Result == true)
                        {
                            App.Profile.User = new UserInfo() { Email = this.txt_email.Text, Password = this.txt_password.Password };
                            App.Profile.Save();

                            this.IdentifyUser();
                            this.control_waitcursor.Stop(false);
                            if (LoggedIn != null)
                                LoggedIn.Invoke();
                            return;
                        }
                        MessageBox.Show("Could not register you with the credentials you provided, someone else may already be using that email.");
                    }
                    else
                        MessageBox.Show("Could not register you with the credentials you provided, someone else may already be using that email.");

                        // Reached after a false result or an error; the success branch has already
                        // returned.
                        this.control_waitcursor.Stop(false);
                        
                };

            if (String.IsNullOrEmpty(this.txt_email.Text) || String.IsNullOrEmpty(this.txt_password.Password))
            {
                MessageBox.Show("Username and password cannot be empty");
                return;
            }
            client.RegisterAsync(this.txt_email.Text, this.txt_password.Password, device_id);
            this.control_waitcursor.Start();
        }

        void ControlRegisterUser_Loaded(object sender, RoutedEventArgs e)
        {
            this.IdentifyUser();
        }

        /// <summary>
        /// Picks the panel from App.Profile.User alone: non-null shows the signed-in panel with the
        /// email, null shows the sign-in form. It is called on load and after each successful login
        /// or registration.
        /// </summary>
        void IdentifyUser()
        {
            if(App.Profile.User != null)
            {
                this.txt_signin_info.Text = "You are presently identified as " + App.Profile.User.Email + ".  To change sign in with a different profile click the button below.";
                this.grid_signedin.Visibility = System.Windows.Visibility.Visible;
                this.grid_signedout.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                this.grid_signedout.Visibility = System.Windows.Visibility.Visible;
                this.grid_signedin.Visibility = System.Windows.Visibility.Collapsed;
            }
        }


    }
}
