/*
 * Declares the std and std.chrono structs as opaque unmanaged blocks: each has no fields,
 * NativeCppClass marks it as native, and its StructLayout Size alone fixes how many bytes it
 * takes. Managed code therefore reaches them through pointers and byte offsets, where sizeof
 * returns that Size and adding one to a pointer moves Size bytes. Copying one by value copies its
 * bytes without any native copy constructor or destructor running, and default(T) yields all-zero
 * bytes rather than a constructed object. Each Size has to equal the native type's size, or every
 * offset and array step computed from it lands wrong.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

// Opaque native layouts of the std containers, iterators and allocators the code reaches by offset.
namespace std
{
    /// <summary>
    /// Four bytes, the most common size in this set; sharing a size with many other structs still
    /// gives no implicit conversion between their pointer types.
    /// </summary>
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct FileHolder
    {}
    /// <summary>
    /// Eight bytes, like ItemList and ItemCollection; reaching one of those through a
    /// FilterItemsList pointer needs an explicit cast, since C# has no implicit conversion between
    /// distinct pointer types.
    /// </summary>
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct FilterItemsList
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct FolderListAllocator
    {}
    /// <summary>
    /// Twelve bytes, so in a contiguous run of these nodes the third one starts 24 bytes after the
    /// first.
    /// </summary>
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 12)]
    internal struct FolderListNode
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct FolderListNodeBuilder
    {}
    /// <summary>
    /// A byte copy of this 8-byte tree cannot include any 24-byte FolderTreeNode, because a node
    /// does not fit inside the tree's own bytes.
    /// </summary>
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct FolderTree
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct FolderTreeAllocator
    {}
    /// <summary>
    /// Same 8 bytes as FolderTree and FolderTreeHeadHolder; equal sizes let a cast pointer cover
    /// the same span, but say nothing about the fields inside.
    /// </summary>
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct FolderTreeHeadBase
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct FolderTreeHeadHolder
    {}
    /// <summary>
    /// At 24 bytes, node k of a contiguous array sits at byte 24 times k, so the fourth node (k =
    /// 3) starts at byte 72.
    /// </summary>
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    internal struct FolderTreeNode
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct FolderTreeValue
    {}
    /// <summary>
    /// Twelve bytes, the same as ItemVector and StringVector, while FolderVectorAllocator is only
    /// 4.
    /// </summary>
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 12)]
    internal struct FolderVector
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct FolderVectorAllocator
    {}
    /// <summary>
    /// HandlerQueue and HandlerQueueBase are both 12 bytes, so casting a HandlerQueue pointer to
    /// HandlerQueueBase keeps the address and covers exactly the same 12 bytes.
    /// </summary>
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 12)]
    internal struct HandlerQueue
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 12)]
    internal struct HandlerQueueBase
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct ItemCollection
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct ItemList
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct ItemListAllocator
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 12)]
    internal struct ItemListNode
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct ItemListNodeBuilder
    {}
    /// <summary>
    /// ItemMap and ItemTree are both 8 bytes, and their nodes ItemMapNode and ItemTreeNode are both
    /// 24.
    /// </summary>
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct ItemMap
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct ItemMapAllocator
    {}
    /// <summary>
    /// A 24-byte node is three times the size of the 8-byte ItemMap, so walking a contiguous run of
    /// nodes steps 24 bytes each, not 8.
    /// </summary>
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    internal struct ItemMapNode
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct ItemTree
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct ItemTreeAllocator
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct ItemTreeHeadBase
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct ItemTreeHeadHolder
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    internal struct ItemTreeNode
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct ItemTreeValue
    {}
    /// <summary>
    /// Twelve bytes; a by-value copy moves these 12 bytes only, with the 4-byte ItemVectorAllocator
    /// declared as a separate type.
    /// </summary>
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 12)]
    internal struct ItemVector
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct ItemVectorAllocator
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct NameMap
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct NameTree
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct NameTreeAllocator
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    internal struct NameTreeNode
    {}
    /// <summary>
    /// Twenty-four bytes, the size shared by the string types here, so a wrong cast between them
    /// still reads a block of the right length and no size check catches it.
    /// </summary>
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    internal struct NarrowStringStorage
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct OperationListAllocator
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct OperationListBuilder
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 12)]
    internal struct OperationListNode
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct PathMap
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct PathNodePointer
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct PathNodeValue
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct PathTree
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct PathTreeAllocator
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct PathTreeIterator
    {}
    /// <summary>
    /// At 44 bytes this is the largest block here and not a multiple of 8; stepping a PathTreeNode
    /// pointer by one moves 44 bytes, so the second node of a contiguous run starts at byte 44 and
    /// the third at 88.
    /// </summary>
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 44)]
    internal struct PathTreeNode
    {}
    /// <summary>
    /// Eight bytes, the same as PathMap and PathTree, while PathTreeIterator and PathNodePointer
    /// are 4.
    /// </summary>
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct PathTreeOwner
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct StringListAllocator
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct StringListBuilder
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 12)]
    internal struct StringListNode
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct StringTree
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct StringTreeAllocator
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct StringTreeHeadBase
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct StringTreeHeadHolder
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    internal struct StringTreeNode
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct StringTreeValue
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 12)]
    internal struct StringVector
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct StringVectorAllocator
    {}
    /// <summary>
    /// A 12-byte SubtitleEntryVector has room for one 8-byte SubtitleEntry at most, so any longer
    /// sequence of entries lies outside the vector's own bytes.
    /// </summary>
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct SubtitleEntry
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct WideCharAllocator
    {}
    /// <summary>
    /// WideString, WideStringStorage, WideStringValue, basic_string, NarrowString and
    /// NarrowStringStorage are all 24 bytes, so sizeof cannot tell them apart and only the pointer
    /// type does.
    /// </summary>
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    internal struct WideString
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    internal struct WideStringStorage
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct _Container_base0
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct allocator_CNegativeFilterItem
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct allocator_CNegativeFolderItem
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct allocator_CStringW
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct an
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct ao
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct ax
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    internal struct basic_string
    {}
    /// <summary>
    /// Twelve bytes, unlike _Container_base0, which is 4.
    /// </summary>
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 12)]
    internal struct container
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct SubtitleEntryIterator
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct WideStringListIterator
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct dz
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct ei
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct em
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 12)]
    internal struct SubtitleEntryVector
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct et
    {}
    /// <summary>
    /// Only 4 bytes, while WideStringHash is 32; a byte copy of this struct copies none of a
    /// WideStringHash.
    /// </summary>
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct WideStringHashSet
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct WideStringList
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct fa
    {}
    /// <summary>
    /// Every other struct here named with Allocator or allocator_ is 4 bytes, but this one is 12,
    /// so it cannot stand in for them in offset arithmetic.
    /// </summary>
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 12)]
    internal struct SubtitleEntryAllocator
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct SubtitleEntryVectorTidyGuard
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct fn
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct fo
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct fq
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct fr
    {}
    /// <summary>
    /// Thirty-two bytes per node against 4 for WideStringList itself, so the nodes lie outside the
    /// list's own bytes and a copy of the list copies none of them.
    /// </summary>
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 32)]
    internal struct WideStringListNode
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct BucketArrayAllocator
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct WideStringListNodeAllocator
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    internal struct gf
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    internal struct gl
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    internal struct gs
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct gv
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct hn
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct hp
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct hq
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct hs
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct ht
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct hu
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct hv
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct StringRange
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct SubtitleEntryHolder
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct SubtitleEntryRange
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct iv
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct WideStringHasher
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct tb
    {}
    /// <summary>
    /// Eight bytes; copying it by value duplicates those bytes without any native copy or move
    /// logic.
    /// </summary>
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct thread
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct ty
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct ua
    {}
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    internal struct NarrowString
    {
        /// <summary>
        /// The nested type is a separate 4-byte type, not a field, so it adds nothing to
        /// NarrowString's 24 bytes and is named NarrowString._Bxty from outside.
        /// </summary>
        [NativeCppClass]
        [StructLayout(LayoutKind.Sequential, Size = 4)]
        internal struct _Bxty
        {}
    }
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    internal struct WideStringValue
    {
        /// <summary>
        /// Distinct from NarrowString._Bxty despite the same name and size; a pointer to one does
        /// not convert to the other without a cast.
        /// </summary>
        [NativeCppClass]
        [StructLayout(LayoutKind.Sequential, Size = 4)]
        internal struct _Bxty
        {}
    }
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 32)]
    internal struct WideStringHash
    {
        /// <summary>
        /// Like the _Bxty types, this nested 4-byte type is no field of WideStringHash and leaves
        /// its 32 bytes unchanged.
        /// </summary>
        [NativeCppClass]
        [StructLayout(LayoutKind.Sequential, Size = 4)]
        internal struct _Clear_guard
        {}
    }
    namespace chrono
    {
        /// <summary>
        /// minutes, seconds and milliseconds are each 4 bytes and distinct types, so a pointer to
        /// one cannot be passed where another is expected without an explicit cast.
        /// </summary>
        [NativeCppClass]
        [StructLayout(LayoutKind.Sequential, Size = 4)]
        internal struct minutes
        {}
        [NativeCppClass]
        [StructLayout(LayoutKind.Sequential, Size = 4)]
        internal struct seconds
        {}
        [NativeCppClass]
        [StructLayout(LayoutKind.Sequential, Size = 4)]
        internal struct milliseconds
        {}
    }
}
