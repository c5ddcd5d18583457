// Stand-in for the Windows Phone 7.1 platform (Silverlight for Windows Phone): namespaces the code imports but uses nothing from.
// A plain replacement that lets the app run on a machine without the phone; see README.md.

namespace System.Windows.Documents { public sealed class _NamespacePlaceholder_Documents { } }
namespace System.Windows.Ink { public sealed class _NamespacePlaceholder_Ink { } }

namespace Microsoft.Phone.Net.NetworkInformation { public sealed class _NamespacePlaceholder_PhoneNetInfo { } }
namespace Microsoft.Phone.BackgroundAudio { public sealed class _NamespacePlaceholder_BackgroundAudio { } }

namespace Microsoft.Xna.Framework.Media { public sealed class _NamespacePlaceholder_XnaMedia { } }
