/*
 * Releases a 4-byte native subtitle handle by passing its storage, as a WideStringBuffer, to
 * Module1.FreeStringBuffer.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PPQSubtitleJob.Interop
{
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct SubtitleJobHandle
    {
        [SpecialName]
        public unsafe static void ReleaseSubtitleHandle(SubtitleJobHandle* handle)
        {
            Module1.FreeStringBuffer((ATL.WideStringBuffer*)handle);
        }
    }
}
