/*
 * Declares the native C++ classes and structs that the component handles only through pointers.
 * Each one is an empty value type whose StructLayout Size gives its byte size, so sizeof and
 * pointer arithmetic step by exactly that many bytes. Fields are read at raw byte offsets
 * elsewhere, as the tree, list and vector helpers do. NativeCppClass marks each type as a native
 * C++ type. Nested enums carry the only named values here, and nested structs keep same-named
 * types apart by their owner.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

// Opaque native layouts of the component and its host: sizes follow the offsets the code uses.
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct AFX_MSGMAP
{}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 32)]
internal struct CArchive
{}
/// <summary>
/// CCriticalSection is 32 bytes, 8 more than the 24-byte _RTL_CRITICAL_SECTION declared below, so
/// code that reaches the Win32 critical section inside it must use an offset that leaves 24 bytes
/// before the end.
/// </summary>
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 32)]
internal struct CCriticalSection
{}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct CDataExchange
{}
/// <summary>
/// CDialog, CDialogWithExceptionHandler, CListCtrl, CResizableDialog,
/// CResizableDialogWithExceptionHandler and CWnd are all declared as 36 bytes. Each size is
/// independent, so changing one alters only that type's sizeof.
/// </summary>
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 36)]
internal struct CDialog
{}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 36)]
internal struct CDialogWithExceptionHandler
{}
/// <summary>
/// The two dialog layouts (1476 and 2588 bytes) are opaque. Every offset the code reads inside
/// them, plus the width of that read, has to stay within the declared size.
/// </summary>
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 1476)]
internal struct CEditNegativeFilterDlg
{}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct CException
{}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct CFingerprintUploaderWrapper
{}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct CFormatString
{}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 36)]
internal struct CListCtrl
{}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 112)]
internal struct CNegativeFilter
{}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 2588)]
internal struct CNegativeFilterDlg
{}
/// <summary>
/// TidyFolderMap treats the vector's elements as CNegativeFolderItem pointers and hands the
/// first-to-last range to DestroyFolderRange. Only the pointer is stored, so this 4-byte size is
/// never used to step through the vector.
/// </summary>
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct CNegativeFolderItem
{}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct CNormalizerJob
{}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct CObject
{}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct CPPAutoMovieTagWorker
{}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 52)]
internal struct CPostProcessingQueue
{}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct CPromptFilterCtl
{}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 36)]
internal struct CResizableDialog
{}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 36)]
internal struct CResizableDialogWithExceptionHandler
{}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 28)]
internal struct CRuntimeClass
{}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct CSingleLock
{}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 68)]
internal struct CTormeraItemState
{}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 36)]
internal struct CWnd
{}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 24)]
internal struct CXMLExpImpProperties
{}
/// <summary>
/// Twenty bytes is exactly what fits after the id and state in DiskOperation: the data starts at
/// +8, and 8 + 20 = 28, the size DiskOperation declares.
/// </summary>
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 20)]
internal struct DiskOperationData
{}
/// <summary>
/// One queued disk operation: its id, its DiskOperationState and its DiskOperationData at +8.
/// </summary>
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 28)]
internal struct DiskOperation
{}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 108)]
internal struct DiskOperationHandlerThread
{}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct FilesManagerHandle
{}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct FingerprintUploaderHandle
{}
/// <summary>
/// FolderSortState, ItemSortState and ListSortState are all 16 bytes, declared separately so that
/// one can be resized without touching the others.
/// </summary>
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct FolderSortState
{}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct IEncoderFactory
{}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct IFingerprintManager
{}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct IJobSectionManager
{}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct IMovieSubtitlesSyncProgress
{}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct IReportCollector
{}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct ITormeraAutotagger
{}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct IUDESignalSender
{}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct IAudioCore
{}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 20)]
internal struct ItemBuffer
{}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct ItemDataHandle
{}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct ItemSlot
{}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct ItemSortState
{}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct ListSortState
{}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct LyricsAutotaggerHandle
{}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct ObjectHandle
{}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct PpqAutotaggerHandle
{}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct StringHandle
{}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct TagsHandle
{}
// MFC's CStringArray: +4 the CString slots, +8 their count, +12 the room, +16 the growth step.
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 20)]
internal struct CStringArray
{}
// One block of an MFC CList's node chain: the next block at +0, the nodes after it.
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct CPlex
{}
// NMHDR (from +0, code at +8) followed by iItem +12, iSubItem +16, uNewState +20, uOldState +24,
// uChanged +28, ptAction +32 and lParam +40.
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 44)]
internal struct tagNMLISTVIEW
{}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct XmlEncodingContext
{}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct __POSITION
{}
/// <summary>
/// Each gcroot_ type is 4 bytes, one pointer-sized slot in the 4-byte-pointer layout the std
/// helpers assume. Native code keeps managed objects reachable through that slot.
/// </summary>
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct gcroot_SubtitleFiles
{}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct gcroot_Job
{}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct gcroot_MetaFile
{}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct gcroot_Object
{}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct gcroot_String
{}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct gcroot_ItemData
{}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct gcroot_ProgressInfo
{}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct gcroot_GuiItem
{}
/// <summary>
/// MSG on 32-bit Windows is hwnd, message, wParam, lParam and time at 4 bytes each, plus an 8-byte
/// point: 5 × 4 + 8 = 28.
/// </summary>
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 28)]
internal struct tagMSG
{}
/// <summary>
/// hwndFrom, idFrom and code take 4 bytes each, with code at +8. These are the same 12 bytes that
/// open tagNMLISTVIEW, which is why its iItem starts right after them at +12.
/// </summary>
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct tagNMHDR
{}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct gcroot_DiskOperationsHandler
{}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct gcroot_MoInterface
{}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct gcroot_TormeraInterfaces
{}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct gcroot_ItemsManager
{}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct gcroot_GuiItems
{}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct type_info
{}
/// <summary>
/// HWND__ only ever appears behind a pointer as a window handle. Its 4 bytes are never read as
/// data.
/// </summary>
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct HWND__
{}
/// <summary>
/// Twenty-four bytes is the size of the Win32 CRITICAL_SECTION when pointers are 4 bytes.
/// </summary>
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 24)]
internal struct _RTL_CRITICAL_SECTION
{}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct _EXCEPTION_POINTERS
{}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 392)]
internal struct CPostProcessingItem
{
    /// <summary>
    /// The only named cause is 0, which is also the value of a zeroed or default field of this
    /// enum.
    /// </summary>
    internal enum EStateChangeCause
    {
        None = 0
    }
}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct IPostProcessingQueue
{
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct CJob
    {
        /// <summary>
        /// The states run without gaps from 0 to 6, so a range test such as state &gt;= Finished
        /// selects Finished and Failed. A zeroed job reads as Waiting.
        /// </summary>
        internal enum eStates
        {
            Waiting = 0,
            Queued = 1,
            Paused = 2,
            Stopped = 3,
            Running = 4,
            Finished = 5,
            Failed = 6
        }
    }
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct PPInputFile
    {}
    /// <summary>
    /// The values are distinct powers of two, so they combine with OR. For example, Download | Rip
    /// is 4 | 8 = 12, and (source &amp; Rip) != 0 picks out a single bit. The bits 16, 32, 64, 2048
    /// and 4096 carry no name.
    /// </summary>
    internal enum eItemSource
    {
        Radio = 1,
        StreamRecording = 2,
        Download = 4,
        Rip = 8,
        RecordedRip = 128,
        Wishlist = 256,
        Autoripper = 512,
        Capture = 1024,
        VideoRecording = 8192
    }
}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 28)]
internal struct CNegativeFilterItem
{
    /// <summary>
    /// The values start at 1, so a zeroed field holds no named manual type.
    /// </summary>
    internal enum eManualFilterType
    {
        mftDefault = 1,
        mftCustom = 2
    }
    // Bits of the packed word's high word (SetFilterType ORs them in, SetNegativeType clears them).
    internal enum eNegatifeFilterType
    {
        /// <summary>
        /// The two bits can be set together, giving 3. Placed in the high word of the packed value,
        /// nftManual alone is 2 &lt;&lt; 16 = 0x20000.
        /// </summary>
        nftAutomatic = 1,
        nftManual = 2
    }
}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct CMovieNameQuality
{
    /// <summary>
    /// Unknown is 0, the value of an unset field. No other quality type is named.
    /// </summary>
    internal enum EType
    {
        Unknown = 0
    }
}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct NodeList
{
    /// <summary>
    /// CNode is nested so that it does not clash with any other node type; NodeList itself is one
    /// 4-byte slot.
    /// </summary>
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct CNode
    {}
}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct IEncoder
{
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct CEncoderOutput
    {}
    /// <summary>
    /// CEncoderParams is the only nested layout with a size beyond one slot, at 48 bytes.
    /// </summary>
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 48)]
    internal struct CEncoderParams
    {}
}

namespace MediaOrganizer
{
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    internal struct MoAutomaticFileQualityInfo
    {}
}

namespace ConverterDefs
{
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 56)]
    internal struct ConverterFileProperties
    {}
}

namespace Files
{
    /// <summary>
    /// ClearFileHolder destroys and deletes the single SDeletableFile a holder points to, then
    /// zeroes the holder. Only a pointer to it is ever stored.
    /// </summary>
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct SDeletableFile
    {}
}

namespace PPQSubtitleJob
{
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct LocalString
    {}

    namespace Interop
    {
        [NativeCppClass]
        [StructLayout(LayoutKind.Sequential, Size = 4)]
        internal struct SubtitleSortPredicate
        {}
    }
}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct PlacementScope
{
    /// <summary>
    /// PlacementScope, PlacementNewScope and PlacementDeleteScope each nest their own
    /// __clr_placement_new_t. The three are distinct types that share only a name, so an overload
    /// taking one of them does not accept the others.
    /// </summary>
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct __clr_placement_new_t
    {}
}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct PlacementNewScope
{
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct __clr_placement_new_t
    {}
}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct PlacementDeleteScope
{
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct __clr_placement_new_t
    {}
}
