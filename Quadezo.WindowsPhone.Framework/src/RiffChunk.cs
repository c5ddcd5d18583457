/*
 * Holds a RIFF chunk header: its four-character code, its size, and its list type; IsList tests
 * the code against FourCC.List.
 */
using System.Collections.Generic;

namespace Quadezo.WindowsPhone.Framework
{
    public struct RiffChunk
    {
        public FourCC FCC { get; set; }
        public uint Size { get; set; }

        public FourCC FCCList { get; set; }

        public bool IsList()
        {
            return FCC == FourCC.List;
        }
    };
}
