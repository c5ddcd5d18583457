/*
 * Opens a file packaged with the app as a resource, from a path relative to the application
 * package, and returns its stream.
 */
using System.Windows;
using System.IO;

namespace Quadezo.WindowsPhone.Framework
{
    public static class ApplicationExtensions
    {
        public static System.IO.Stream GetResource(this Application app, string path)
        {
            var uri = new System.Uri(path, System.UriKind.Relative);
            var resource_info = Application.GetResourceStream(uri);
            return resource_info.Stream;
        }
    }
}
