/*
 * Turns objects into DataContract XML and back with DataContractSerializer. ToBytes and
 * SerializeToString write with the object's runtime type, while Deserialize reads with the
 * requested type T, so text can only be read back as a type whose data contract matches the one
 * that wrote it. SerializeToString and Deserialize are the pair BasePreferences uses for its
 * profile file, and both sides use UTF-8.
 */
using System.IO;
using System.Runtime.Serialization;
using System.Text;

namespace Quadezo.WindowsPhone.Framework
{
    /// <summary>
    /// Simple extensions for any object that is missing serialization options
    /// E.g. allows programmer to get a byte[] of any object, deserialize a 
    /// string containing DataContract into an object of the specified type,
    /// etc.
    /// </summary>
    public static class ObjectExtensions
    {
        /// <summary>
        /// Writes the specifed object to a byte[]
        /// </summary>
        /// <param name="obj">The object to convert to byte[]</param>
        /// <returns>A decimal bytes representation of the object</returns>
        public static byte[] ToBytes(this object obj)
        {
            MemoryStream buffer = new MemoryStream();
            // obj.GetType() needs an instance, so a null obj throws a NullReferenceException
            // before anything is written.
            DataContractSerializer writer = new DataContractSerializer(obj.GetType());
            writer.WriteObject(buffer, obj);
            // ToArray holds just the bytes written, not the stream's whole internal array.
            return  buffer.ToArray();
        }

        /// <summary>
        /// Builds a String from your data contract and returns it.
        /// </summary>
        /// <param name="obj">Your runtime object</param>
        /// <returns>A well formatted XML file object (trimmed)</returns>
        public static string SerializeToString(this object obj)
        {
            MemoryStream stream = new MemoryStream();
            DataContractSerializer serializer = new DataContractSerializer(obj.GetType());
            serializer.WriteObject(stream, obj);

            stream.Flush();
            // The internal array is taken whole, so the decoded text ends in '\0' characters
            // wherever the capacity exceeds the data.
            byte[] buffer = stream.GetBuffer();
            stream.Close();
            string xml = Encoding.UTF8.GetString(buffer, 0, buffer.Length);
            // new char[1] is a one-element array holding '\0', so this strips NUL characters from
            // both ends; for example, 300 bytes of XML in a 512-byte buffer decode to 300
            // characters plus 212 NULs, and only the 300 remain.
            string t = xml.Trim(new char[1]);
            // The second Trim removes ordinary whitespace left at either end.
            return t.Trim();
        }

        /// <summary>
        /// Deseriale you profile into a specified object. This will take your datacontract and
        /// deserialize it into(instantiate)  an object of the specified type (T).
        /// 
        /// E.g You have a Profile class that serializes and deserializes into 
        /// an xml file and all other references and methods in your program uses an instance of T. 
        /// This method essentially allows your program to use the data stored in the datacontract to
        /// recreate an instance of T.  This is how you can create "persistent" profiles for each user.
        /// 
        /// So from the script above (using) the "this" keyword inside your object will refer to 
        /// the instance of type Profile.
        /// <code>
        /// var serializableProfile = File.Profile.SerializeToString();
        /// Profile deserializedProfile = serializableProfile.Deserialize&lt;Profile&gt;();
        /// 
        /// MessageBox.Show(deserializedProfile.GetType().FullName);
        /// 
        /// //Using this method, you get
        /// Quadezo.Phone.SmartTimer.Profile
        /// </code>
        /// </summary>
        /// <typeparam name="T">Type of the object you will get when this method returns. Allows
        /// you to specify the type of the object contained in your xml file (datacontract)</typeparam>
        /// <param name="str">Your XML file (datacontract)</param>
        /// <returns>The new object of type T contained in the data passed</returns>
        public static T Deserialize<T>(this string str)
        {
            // UTF-8 matches the encoding used by SerializeToString and by WriteAllText.
            MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(str));
            DataContractSerializer deserializer = new DataContractSerializer(typeof(T));

            // ReadObject throws a SerializationException when the root element does not match the
            // data contract of T.
            var newObj = deserializer.ReadObject(stream);
            return (T)newObj;
        }

    }
}
