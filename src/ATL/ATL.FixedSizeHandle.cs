/*
 * Releases a 4-byte native handle by passing its storage, reinterpreted as a WideStringBuffer, to
 * Module1.FreeStringBuffer.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ATL
{
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct FixedSizeHandle
    {
        [SpecialName]
        public unsafe static void ReleaseHandle(FixedSizeHandle* handle)
        {
            Module1.FreeStringBuffer((WideStringBuffer*)handle);
        }
    }
}
