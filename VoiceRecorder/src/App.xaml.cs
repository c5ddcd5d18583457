using Microsoft.Phone.Controls;
using Microsoft.Phone.Marketplace;
using Microsoft.Phone.Net.NetworkInformation;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Tasks;
using Microsoft.Xna.Framework.Media;
using Quadezo.Silverlight.Framework;
using System;
using System.Diagnostics;
using System.IO.IsolatedStorage;
using System.Linq;
using System.ServiceModel;
using System.Windows;
using System.Windows.Navigation;
using System.Windows.Resources;

namespace VoiceRecorder
{
    public partial class App : Application
    {
        public static bool _getting_ad = false;
        /// <summary>
        /// Provides easy access to the root frame of the Phone Application.
        /// </summary>
        /// <returns>The root frame of the Phone Application.</returns>
        public static PhoneApplicationFrame RootFrame { get; private set; }
        public static void ProcessAd(Action<string,string,string,string> Completed,Action Failed)
        {
            // Only one ad request runs at a time. A call made while one is pending is dropped, and
            // neither callback runs for it.
            if(!_getting_ad)
            {
                _getting_ad = true;
                var client = new Norlalio.VRServiceSoapClient();
                // Completed gets the result, data, type and ad id in that order. Failed takes no
                // details about the error.
                client.GetNextAdCompleted +=(object _,Norlalio.GetNextAdCompletedEventArgs e) =>
                {
                    if (e.Error == null)
                        Completed(e.Result, e.data, e.type, e.ad_id);
                    else
                        Failed();
                    // The flag is cleared after either callback has run, so the next ProcessAd
                    // call can start a new request.
                    _getting_ad = false;
                };
                client.GetNextAdAsync();
            }
        }
        public static string EmergencySyncServer { get; set; }
        /// <summary>
        /// Handles an unhandled exception event.
        /// </summary>
        /// <param name="sender">The object that raised the event.</param>
        /// <param name="e">Provides data for an unhandled exception event.</param>
        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            // trace unhandled exception
            if (Debugger.IsAttached)
            {// An unhandled exception has occurred; break into the debugger
                Debugger.Break();
            }
            // Endpoint-not-found errors, such as when the service cannot be reached, and null
            // exception objects never show the prompt. For all other errors the user chooses
            // whether an email is written.
            if (e.ExceptionObject is EndpointNotFoundException == false && e.ExceptionObject != null && MessageBox.Show("Oops, something seems to be wrong with the application, " +
                "to send the details of the error to support click OK otherwise click cancel.", "Application Error", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                // The message and stack trace go into the mail body. The mail is only sent if the
                // user sends it from the compose screen.
                var task = new Microsoft.Phone.Tasks.EmailComposeTask
                {
                    To = "support@vendor.example",
                    Subject = "error in code",
                    Body = "Error Message:" + e.ExceptionObject.Message + "\nStack Trace:" + e.ExceptionObject.StackTrace
                };
                task.Show();
            }
            // Any share in progress is completed so that Share is not left busy after the error.
            if (Share.IsBusy)
                Share.Complete();
            // Marking the exception handled keeps the application running instead of letting the
            // runtime close it.
            e.Handled = true;
        }

        #region Phone application initialization

        // Avoid double-initialization
        private bool phoneApplicationInitialized = false;

        // Do not add any additional code to this method
        /// <summary>
        /// The SQL connection which has the default location in local storage
        /// </summary>
        public static Database DAL{get;set;}
        private void InitializePhoneApplication()
        {
            
            // The constructor is the only caller shown. This guard makes any further call do
            // nothing.
            if (phoneApplicationInitialized)
                return;

            // Profile is null when Preferences.Load threw in the constructor. In that case the
            // plain frame is used, and FlipUI is only read from a loaded profile.
            if (Profile != null)
            {
                if(Profile.FlipUI)
                    // Create the frame but don't set it as RootVisual yet; this allows the splash
                    // screen to remain active until the application is ready to render.
                    RootFrame = new MyFrame();
                else
                    RootFrame = new PhoneApplicationFrame();
            }
            else
                RootFrame = new PhoneApplicationFrame();
            // RootVisual is set on the first navigation only. The handler removes itself after it
            // runs.
            RootFrame.Navigated += CompleteInitializePhoneApplication;

            // Handle navigation failures
            RootFrame.NavigationFailed += RootFrame_NavigationFailed;
            phoneApplicationInitialized = true;
        }
        /// <summary>
        /// Gets the runtime duration of the recording
        /// </summary>
        public static TimeSpan RecordingDuration { get;set; }
        /// <summary>
        /// Gets the current users profile
        /// </summary>
        public static Preferences Profile { get; set; }
        /// <summary>
        /// Gets the share file manager.
        /// </summary>
        /// <value>The share file manager.</value>
        
        public static ShareManager Share { get; private set; }
        /// <summary>
        /// Gets the license information.
        /// </summary>
        public static LicenseInformation LicenseInfo { get; private set; }
        /// <summary>
        /// Gets a value indicating whether this instance is trial.
        /// </summary>
        /// <value>
        ///     <c>true</c> if this instance is trial; otherwise, <c>false</c>.
        /// </value>
        public static bool IsTrial
        {
            get
            {
                // LicenseInfo is set in the constructor. Reading this before then fails.
                return LicenseInfo.IsTrial();
            }
        }
        /// <summary>
        /// The file system that's used by the application, as per the specifications
        /// this is the only file system that can be accessed
        /// Note that even though the result of this function is assigned to a static variable
        /// it must not be disposed
        /// </summary>
        public static IsolatedStorageFile FileSystem
        {
            get
            {
                // A store is fetched on every access, so callers should not dispose what they
                // receive.
                return IsolatedStorageFile.GetUserStoreForApplication();
            }
        }

        /// <summary>
        /// Contains information about this application
        /// </summary>
        public static AppInfo Info { get; private set; }

        /// <summary>
        /// Gets or sets the Navigation Mode of the Page.
        /// </summary>
        /// <value>The Navigation Mode of the Page.</value>
        public static NavigationMode NavMode { get; set; }
        /// <summary>
        /// Perform the navigation steps
        /// </summary>
        /// <param name="sender">The object that raised the event</param>
        /// <param name="e">The arguments of the event</param>
        private void RootFrame_Navigating(object sender, NavigatingCancelEventArgs e)
        {
            NavMode = e.NavigationMode;
           
            // After the app was deactivated or closed, the next navigation is reported as New
            // rather than its real mode. The flag is cleared and saved, so this happens once per
            // return.
            if (Profile.IsDormant)
            {
                Profile.IsDormant = false;
                NavMode = NavigationMode.New;
                Profile.Save();
            }
        }
        // Do not add any additional code to this method
        private void CompleteInitializePhoneApplication(object sender, NavigationEventArgs e)
        {
            // Set the root visual to allow the application to render
            if (RootVisual != RootFrame)
                RootVisual = RootFrame;

            // Remove this handler since it is no longer needed
            RootFrame.Navigated -= CompleteInitializePhoneApplication;
            
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="App"/> class.
        /// </summary>
        public App()
        {
            // Global handler for uncaught exceptions.
            UnhandledException += Application_UnhandledException;

            InitializeComponent();
            try
            {
                try
                {
                    // If loading fails, Profile stays as it was, which is null on first start. The
                    // later uses of Profile then throw into the outer catch, and the rest of the
                    // setup is skipped.
                    Profile = Preferences.Load();
                  
                }
                catch (Exception ex)
                { }
                // Phone-specific initialization
                InitializePhoneApplication();

                RootFrame.Navigating += RootFrame_Navigating;

                // This must run after Profile is loaded, because the converted recordings are
                // added to Profile.Recordings.
                ConvertOldSettingsToNewSettings();

                Info = new AppInfo();
                
                // Disabling both idle modes lets recording continue under the lock screen and
                // stops the screen from locking. On this platform, application idle detection
                // cannot be turned back on for the rest of the run.
                if (Profile.KeepRunning)
                {
                    //http://msdn.microsoft.com/en-in/library/windowsphone/develop/jj662951%28v=vs.105%29.aspx#bk_BackgroundExec
                    PhoneApplicationService.Current.ApplicationIdleDetectionMode = IdleDetectionMode.Disabled;
                    PhoneApplicationService.Current.UserIdleDetectionMode = IdleDetectionMode.Disabled;
                    
                }
                    

                Share = new ShareManager();

                LicenseInfo = new LicenseInformation();


                // A stored user means an older profile. The sign-in is started in the background,
                // and the constructor does not wait for it.
                var user = Profile.User;
                if (user != null)//upgrade to new user profile
                {
                    // The device id is sent with the email and password as the third login
                    // argument.
                    var device_id = ((byte[])Microsoft.Phone.Info.DeviceExtendedProperties.GetValue("DeviceUniqueId"));
                    var client = new Norlalio.VRServiceSoapClient();

                    client.LoginCompleted += (_,e) =>
                    {                       
                        // A failed login is ignored, and nothing is retried or shown to the user.
                        if (e.Error != null)
                        {                           
                            return;
                        }
                    };
                    try
                    {
                        client.LoginAsync(user.Email, user.Password, device_id);
                    }
                    catch (Exception ex)
                    {
                    }
                    
                }

            }
            catch (Exception e)
            {
            }
        }
        /// <summary>
        /// Convert Old Settings that are not saved in Preferences to make it easier to save all settings
        /// </summary>
        public void ConvertOldSettingsToNewSettings()
        {
            try
            {
                DAL = new Database(".");
                // The rows are copied into a list first, so deleting rows inside the loop does not
                // change what is being enumerated.
                var SoundFiles = (from setting in DAL.Tables["SoundFiles"].Rows select setting).ToList<Database.Row>();
                foreach (Database.Row sf in SoundFiles)
                {
                    try
                    {
                        // A row with a missing or unparsable field throws here. It is then skipped
                        // and left in the table, so it is tried again on the next start.
                        RecordingInfo recording = new RecordingInfo()
                        {
                            Alias = sf["Alias"].ToString(),
                            CreateDate = DateTime.Parse(sf["CreateDate"] as string),
                            Description = sf["Description"] as string,
                            Duration = TimeSpan.Parse(sf["Duration"] as string),
                            FileLength = int.Parse(sf["FileLength"] as string),
                            ID = new Guid(sf["ID"] as string),
                            Location = sf["Location"] as string
                        };

                        // Saving after every row means a row is deleted only once its recording is
                        // stored. A failure part way through loses nothing, because only
                        // already-saved rows have been removed.
                        Profile.Recordings.Add(recording);
                        Profile.Save();
                        DAL.Tables["SoundFiles"].Delete(sf);

                    }
                    catch (Exception ex)
                    {
                    }
                    
                }
            }
            catch (Exception ex)
            {
            }
        }
        public static void RegisterWithMVHub(ApplicationIcon control_appicon)
        {
        }
        // Code to execute when the application is launching (eg, from Start)
        // This code will not execute when the application is reactivated
        private void Application_Launching(object sender, LaunchingEventArgs e)
        {
        }

        // Code to execute when the application is activated (brought to foreground)
        // This code will not execute when the application is first launched
        private void Application_Activated(object sender, ActivatedEventArgs e)
        {
        }

        // Code to execute when the application is deactivated (sent to background)
        // This code will not execute when the application is closing
        private void Application_Deactivated(object sender, DeactivatedEventArgs e)
        {
            
            // Deactivation and closing both set IsDormant, so the next navigation after a return
            // is treated as New in RootFrame_Navigating.
            Profile.IsDormant = true;
            Profile.Save();
        }

        // Code to execute when the application is closing (eg, user hit Back)
        // This code will not execute when the application is deactivated
        private void Application_Closing(object sender, ClosingEventArgs e)
        {
            
            Profile.IsDormant = true;
            Profile.Save();
        }

        // Code to execute if a navigation fails
        private void RootFrame_NavigationFailed(object sender, NavigationFailedEventArgs e)
        {
            if (Debugger.IsAttached)
                // A navigation has failed; break into the debugger
                Debugger.Break();
        }
    }
}
