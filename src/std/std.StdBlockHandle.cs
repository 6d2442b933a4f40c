/*
 * Releases a 16-byte native block by passing it directly to Module1.FreeBlock.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace std
{
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    internal struct StdBlockHandle
    {
        [SpecialName]
        public unsafe static void ReleaseBlock(StdBlockHandle* block)
        {
            Module1.FreeBlock(block);
        }
    }
}
