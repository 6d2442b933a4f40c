/*
 * Declares empty structs as fixed-size unmanaged blocks. NativeCppClass marks each as native, and
 * the StructLayout Size is the only layout given. Managed code can move them as raw bytes or point
 * at them, but has no field to read.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

// Opaque native layouts of the boost shared pointers and their counted blocks.
namespace boost
{
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct HandlerThreadPointer
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct SharedThreadDataBlock
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct shared_ptr
    {}
    namespace detail
    {
        /// <summary>
        /// At 16 bytes this block is twice a shared_ptr, so stepping a pointer to it by one moves
        /// 16 bytes.
        /// </summary>
        [NativeCppClass]
        [StructLayout(LayoutKind.Sequential, Size = 16)]
        internal struct HandlerThreadCountedImpl
        {}
        [NativeCppClass]
        [StructLayout(LayoutKind.Sequential, Size = 4)]
        internal struct UploaderCountedImpl
        {}
        [NativeCppClass]
        [StructLayout(LayoutKind.Sequential, Size = 4)]
        internal struct shared_count
        {}
        [NativeCppClass]
        [StructLayout(LayoutKind.Sequential, Size = 4)]
        internal struct sp_counted_impl
        {}
        [NativeCppClass]
        [StructLayout(LayoutKind.Sequential, Size = 4)]
        internal struct AutoMovieTagWorkerCountedImpl
        {}
    }
}
