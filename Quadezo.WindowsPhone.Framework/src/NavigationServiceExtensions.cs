/*
 * Lets callers navigate with a string, which is turned into a relative Uri, so an absolute address
 * makes the Uri constructor throw.
 */
using System;
using System.Windows.Navigation;

namespace Quadezo.WindowsPhone.Framework
{
    public static class NavigationServiceExtensions
    {
        public static void Navigate(this NavigationService service, string url)
        {
            Uri uri = new Uri(url, UriKind.Relative);

            service.Navigate(uri);
        }
    }
}
