/*
 * Releases an 8-byte shared-pointer handle by reading the count word 4 bytes in and passing it to
 * ReleaseCountedBase only when it is nonzero. The handle's own memory is not touched.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace boost
{
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct SharedPointerHandle
    {
        [SpecialName]
        public unsafe static void ReleaseSharedHandle(SharedPointerHandle* handle)
        {
            boost.detail.shared_count* pValue = (boost.detail.shared_count*)((nint)handle + 4);
            if (0 != *(int*)pValue)
            {
                Module1.ReleaseCountedBase(*(int*)pValue);
            }
        }
    }
}
