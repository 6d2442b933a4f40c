/*
 * Releases a 4-byte native id by passing its storage, as a WideStringBuffer, to
 * Module1.FreeStringBuffer.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct CUniqueTormeraId
{
    [SpecialName]
    public static unsafe void ReleaseUniqueId(CUniqueTormeraId* id)
    {
        Module1.FreeStringBuffer((ATL.WideStringBuffer*)id);
    }
}
