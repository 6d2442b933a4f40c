using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

// Opaque native layouts of the ATL wide strings: each holds the buffer pointer in its first 4 bytes.
namespace ATL
{
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct CSimpleStringW
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct CStringW
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct NameBuffer
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 260)]
    internal struct WideStringBuffer
    {}
}
