/*
 * Saves one preferences object as DataContract XML in a single file, "profile.xml", in the
 * application's isolated store, and loads it back. Load deserializes that file when it exists;
 * otherwise it builds a default instance, runs OnLoad on it, saves it and returns it, so the file
 * exists after the first Load. ClearProfile deletes the file and writes a fresh default in its
 * place. T must derive from BasePreferences and have a parameterless constructor so the static
 * methods can create it, and every subclass shares the same file name. Each access to FileSystem
 * fetches the store anew.
 */
using System.IO.IsolatedStorage;

namespace Quadezo.WindowsPhone.Framework
{
    /// <summary>
    /// An abstract class containing non-static methods (Save(), Load()) for your preferences class
    /// which will store information in isolated storage.
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public abstract class BasePreferences
    {
        /// <summary>
        /// Overridden to implement how you want out preference class to save itself to isolated storage.
        /// </summary>
        public abstract void Save();

        /// <summary>
        /// Overridden to implement how you want your class to initialize itself. This is called
        /// when your class is being initialized for the first time.
        /// </summary>
        public abstract void OnLoad();
    }

    /// <summary>
    /// A class containing static members for your Profile/Preferences class. These static members are used to
    /// serialized your preferences class to and from your xml file in Isolated Storage.
    /// </summary>
    /// <typeparam name="T">The type of the class (this class DERIVES from BasePreference. So this acts as a self sclaing class)</typeparam>
    [System.Runtime.Serialization.DataContract]
    public class BasePreferences<T> : BasePreferences where T : BasePreferences, new()
    {
        /// <summary>
        /// Filesystem has protected access. You may want to have wider access (e.g. internal, public) to improve flexibility
        /// </summary>
        protected static IsolatedStorageFile FileSystem { get { return IsolatedStorageFile.GetUserStoreForApplication(); } }
        
        /// <summary>
        /// Overridden base method. Sinve all your serializable class may hold different objects that you need to serialize,(.e.g. saves
        /// into multiple files), you will need to override this method to write files that will hold data for your preference/profile class.
        /// 
        /// Once that is done, you then call base.Save(). This will write the Preference class (the data in this class to file
        /// so that you can load and deserialize it later).
        /// </summary>
        public override void Save()
        {
            // SerializeToString uses the runtime type of this, so the data contract of the derived
            // class T is written, not that of BasePreferences<T>.
            string text = this.SerializeToString();
            // WriteAllText creates the file, so any earlier profile is replaced by the current
            // state.
            FileSystem.WriteAllText("profile.xml", text);
        }

        /// <summary>
        /// If for some reason you wish to start all over again, call this method.  This will wipe the profile data file
        /// from the filesystem, creates a new instance of the preference class and save it to a file (the default data),
        /// then returns new object to your program. This allows your program to continue working from fresh.
        /// </summary>
        /// <returns></returns>
        public static T ClearProfile()
        {
            if (FileSystem.FileExists("profile.xml"))
                FileSystem.DeleteFile("profile.xml");
            // Unlike Load, OnLoad is not called here, so the saved profile holds only what the
            // constructor sets.
            var profile = new T();
            // Saving at once means the next Load finds the file and reads these defaults back.
            profile.Save();
            return profile;
        }

        /// <summary>
        /// Overridable method. Called on a fresh instance before it is saved for the first time. Does nothing by default.
        /// </summary>
        public override void OnLoad()
        {
        }

        /// <summary>
        /// Loads your object of type T into memory. It has the same limitations as a fresh (i.e. default) profile, meaning this method returns
        /// your profile/preference instance.
        /// </summary>
        /// <returns></returns>
        public static T Load()
        {
            if (FileSystem.FileExists("profile.xml"))
            {
                string text = FileSystem.ReadAllText("profile.xml");
                // The text is read as type T, so the XML must have been written from an object
                // whose contract matches T.
                return text.Deserialize<T>();
            }
            else
            {
                T instance = new T();
                // OnLoad runs before Save so the values it sets are the ones written to the new
                // file.
                instance.OnLoad();
                instance.Save();
                return instance;
            }
        }
    }
}
