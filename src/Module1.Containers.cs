using System;
using System.Runtime.InteropServices;
using ATL;

// The std container members Module1.cs calls that no other file holds: the vector's reallocating
// insert and tidy, the trees' head erase, the wide string list and hash table tidy,
// and the subtitle entries' median-of-three.
//
// A subtitle entry (std.SubtitleEntry, std.NameMap) is an 8-byte std::map: head node at
// offset 0 and element count at offset 4. Its 24-byte tree nodes hold the links at 0, 4 and 8,
// the color at 12 and the head flag at 13, then a pair of CStringW: the name at 16 and the value
// at 20.
internal unsafe partial class Module1
{
    /// <summary>
    /// _Erase_head: frees every node from the root (the head's offset-4 link), then the head
    /// itself. This is the map's destructor; the map is unusable afterwards.
    /// </summary>
    internal static void EraseNameTreeHead(std.NameTree* tree, std.NameTreeAllocator* _Al)
    {
        std.NameTreeNode* head = *(std.NameTreeNode**)tree;
        EraseNameTreeSubtree(tree, _Al, *(std.NameTreeNode**)((byte*)head + 4));
        @delete(head, 24u);
    }

    internal static void EraseItemMapHead(std.ItemMap* tree, std.ItemMapAllocator* _Al)
    {
        std.ItemMapNode* head = *(std.ItemMapNode**)tree;
        EraseItemMapSubtree(tree, _Al, *(std.ItemMapNode**)((byte*)head + 4));
        @delete(head, 24u);
    }

    internal static void EraseFolderTreeHead(std.FolderTreeValue* tree, std.FolderTreeAllocator* _Al)
    {
        std.FolderTreeNode* head = *(std.FolderTreeNode**)tree;
        DestroyFolderNodes(tree, _Al, *(std.FolderTreeNode**)((byte*)head + 4));
        @delete(head, 24u);
    }

    internal static void EraseItemTreeHead(std.ItemTreeValue* tree, std.ItemTreeAllocator* _Al)
    {
        std.ItemTreeNode* head = *(std.ItemTreeNode**)tree;
        DestroyItemNodes(tree, _Al, *(std.ItemTreeNode**)((byte*)head + 4));
        @delete(head, 24u);
    }

    /// <summary>
    /// The map's move constructor: the new map gets an empty head of its own and swaps it with
    /// the source, which is left empty but usable.
    /// </summary>
    internal static void MoveConstructNameMap(void* target, void* source)
    {
        *(std.NameTreeNode**)target = CreateNameTreeHead((std.NameTreeAllocator*)target);
        *(int*)((byte*)target + 4) = 0;
        SwapNameMaps((std.NameMap*)target, (std.NameMap*)source);
    }

    /// <summary>Builds a CStringW copy of source in the raw 4-byte slot at target.</summary>
    internal static void ConstructStringCopy(void* target, void* source)
    {
        *(int*)target = 0;
        AssignString((FixedSizeHandle*)target, (FixedSizeHandle*)source);
    }

    /// <summary>
    /// The element is built at the last pointer, which then moves on by one; returns the new
    /// element. The caller has checked that the capacity has room.
    /// </summary>
    internal static std.SubtitleEntry* EmplaceEntryInPlace(std.SubtitleEntryVector* vector, std.SubtitleEntry* value)
    {
        std.SubtitleEntry* slot = *(std.SubtitleEntry**)((byte*)vector + 4);
        MoveConstructNameMap(slot, value);
        *(std.SubtitleEntry**)((byte*)vector + 4) = (std.SubtitleEntry*)((byte*)slot + 8);
        return slot;
    }

    internal static std.SubtitleEntry* EmplaceEntryReallocate(std.SubtitleEntryVector* vector, int _Whereptr, std.SubtitleEntry* value)
    {
        return (std.SubtitleEntry*)EmplaceReallocate(vector, (byte*)_Whereptr, value, 8u, 536870911u, &MoveConstructNameMap);
    }

    internal static ATL.CStringW* EmplaceStringReallocate(std.StringVector* vector, int _Whereptr, ATL.CStringW* value)
    {
        return (ATL.CStringW*)EmplaceReallocate(vector, (byte*)_Whereptr, value, 4u, 1073741823u, &ConstructStringCopy);
    }

    /// <summary>
    /// _Emplace_reallocate of a vector (first, last, end at offsets 0, 4 and 8): the capacity grows
    /// by half (at least to the new size, at most to maxCount), the new element is built first,
    /// so value may lie in the old block, then the old elements are moved bitwise around it and
    /// the old block is freed. Returns the new element.
    /// </summary>
    internal static void* EmplaceReallocate(void* vector, byte* where, void* value, uint elementSize, uint maxCount, delegate*<void*, void*, void> construct)
    {
        byte* first = *(byte**)vector;
        uint whereBytes = (uint)(where - first);
        uint oldBytes = (uint)(*(byte**)((byte*)vector + 4) - first);
        uint oldSize = oldBytes / elementSize;
        if (oldSize == maxCount)
        {
            ThrowLengthError();
        }
        uint oldCapacity = (uint)(*(byte**)((byte*)vector + 8) - first) / elementSize;
        uint newCapacity = oldCapacity > maxCount - oldCapacity / 2 ? maxCount : oldCapacity + oldCapacity / 2;
        if (newCapacity < oldSize + 1)
        {
            newCapacity = oldSize + 1;
        }
        uint newBytes = newCapacity * elementSize;
        byte* block = (byte*)(newBytes >= 4096 ? AllocateLargeBlock(newBytes) : AllocateMemory(newBytes));
        construct(block + whereBytes, value);
        memmove(block, first, whereBytes);
        memmove(block + whereBytes + elementSize, where, oldBytes - whereBytes);
        if (first != null)
        {
            FreeAllocatorBlock(first, oldCapacity * elementSize);
        }
        *(byte**)vector = block;
        *(byte**)((byte*)vector + 4) = block + oldBytes + elementSize;
        *(byte**)((byte*)vector + 8) = block + newBytes;
        return block + whereBytes;
    }

    /// <summary>Destroys every entry, frees the block and leaves the vector empty.</summary>
    internal static void TidyEntryVector(std.SubtitleEntryVector* vector)
    {
        std.SubtitleEntry* first = *(std.SubtitleEntry**)vector;
        if (first != null)
        {
            DestroyEntryElements(vector, first, *(std.SubtitleEntry**)((byte*)vector + 4));
            FreeAllocatorBlock(first, (uint)((byte*)*(std.SubtitleEntry**)((byte*)vector + 8) - (byte*)first));
            ResetEntryVector(vector);
        }
    }

    internal static void TidyStringVector(std.StringVector* vector)
    {
        ATL.CStringW* first = *(ATL.CStringW**)vector;
        if (first != null)
        {
            DestroyStringElements(vector, first, *(ATL.CStringW**)((byte*)vector + 4));
            FreeAllocatorBlock(first, (uint)((byte*)*(ATL.CStringW**)((byte*)vector + 8) - (byte*)first));
            *(int*)vector = 0;
            *(int*)((byte*)vector + 4) = 0;
            *(int*)((byte*)vector + 8) = 0;
        }
    }

    /// <summary>
    /// std::wstring's _Tidy_deallocate: text outside the object (capacity 8 or more at offset 20)
    /// is freed; the string is left empty with the inline buffer.
    /// </summary>
    internal static void TidyWideString(std.WideString* str)
    {
        uint capacity = *(uint*)((byte*)str + 20);
        if (capacity >= 8)
        {
            FreeAllocatorBlock(*(void**)str, (capacity + 1) * 2);
        }
        *(uint*)((byte*)str + 16) = 0;
        *(uint*)((byte*)str + 20) = 7;
        *(char*)str = '\0';
    }

    /// <summary>
    /// Frees every 32-byte node of a wide string list (head at offset 0, count at offset 4) and
    /// leaves the head linked to itself with a count of zero.
    /// </summary>
    internal static void ClearWideStringList(std.WideStringList* list)
    {
        std.WideStringListNode* head = *(std.WideStringListNode**)list;
        std.WideStringListNode* node = *(std.WideStringListNode**)head;
        while (node != head)
        {
            std.WideStringListNode* next = *(std.WideStringListNode**)node;
            TidyWideString((std.WideString*)((byte*)node + 8));
            @delete(node, 32u);
            node = next;
        }
        *(std.WideStringListNode**)head = head;
        *(std.WideStringListNode**)((byte*)head + 4) = head;
        *(int*)((byte*)list + 4) = 0;
    }

    /// <summary>The list's destructor: every node and then the head are freed.</summary>
    internal static void TidyWideStringList(std.WideStringList* list)
    {
        ClearWideStringList(list);
        @delete(*(void**)list, 32u);
    }

    /// <summary>
    /// unordered_set&lt;wstring&gt;::clear (layout as cal reads it: list at offset 4, bucket
    /// vector at 12 to 20): the nodes are freed and every bucket slot points at the head again.
    /// </summary>
    internal static void ClearWideStringHash(std.WideStringHash* table)
    {
        if (*(int*)((byte*)table + 8) == 0)
        {
            return;
        }
        ClearWideStringList((std.WideStringList*)((byte*)table + 4));
        std.WideStringListNode* head = *(std.WideStringListNode**)((byte*)table + 4);
        for (std.WideStringListNode** slot = *(std.WideStringListNode***)((byte*)table + 12); slot != *(std.WideStringListNode***)((byte*)table + 16); slot++)
        {
            *slot = head;
        }
    }

    /// <summary>The table's destructor: the list with its head, then the bucket vector.</summary>
    internal static void DestroyWideStringHash(std.WideStringHash* table)
    {
        TidyWideStringList((std.WideStringList*)((byte*)table + 4));
        byte* buckets = *(byte**)((byte*)table + 12);
        if (buckets != null)
        {
            FreeAllocatorBlock(buckets, (uint)(*(byte**)((byte*)table + 20) - buckets));
        }
    }

    /// <summary>CSimpleStringT::Empty: the text is freed and the slot holds the empty string.</summary>
    internal static void CSimpleString_Empty(CSimpleStringW* str)
    {
        FreeStringBuffer((WideStringBuffer*)str);
        *(char**)str = null;
    }

    /// <summary>std::terminate with no handler installed: abort.</summary>
    internal static void terminate()
    {
        abort();
    }

    [DllImport("msvcrt", CallingConvention = CallingConvention.Cdecl)]
    private static extern void abort();

    /// <summary>
    /// The value stored under key in a name map, "" when the key is absent. The tree is ordered
    /// by the names' ordinal comparison.
    /// </summary>
    internal static char* FindNameMapValue(std.NameMap* map, char* key)
    {
        std.NameTreeNode* head = *(std.NameTreeNode**)map;
        std.NameTreeNode* node = *(std.NameTreeNode**)((byte*)head + 4);
        while (*(sbyte*)((byte*)node + 13) == 0)
        {
            int order = CompareWideString((FixedSizeHandle*)((byte*)node + 16), key);
            if (order == 0)
            {
                return GetStringBuffer((NameBuffer*)((byte*)node + 20));
            }
            node = *(std.NameTreeNode**)((byte*)node + (order < 0 ? 8 : 0));
        }
        char* none = null;
        return GetStringBuffer((NameBuffer*)&none);
    }

    /// <summary>
    /// The subtitle sort order. The predicate's 4 bytes are a CStringW naming the entry field to
    /// sort by (for example "Language"); entries order by that field's value, compared ordinally,
    /// an entry without the field first.
    /// </summary>
    internal static bool IsSubtitleEntryLess(PPQSubtitleJob.Interop.SubtitleSortPredicate* _Pred, std.SubtitleEntry* _Left, std.SubtitleEntry* _Right)
    {
        char* key = GetStringBuffer((NameBuffer*)_Pred);
        char* left = FindNameMapValue((std.NameMap*)_Left, key);
        return CompareWideString((FixedSizeHandle*)&left, FindNameMapValue((std.NameMap*)_Right, key)) < 0;
    }

    /// <summary>_Med3: sorts the three entries so that the median of them sits at _Mid.</summary>
    internal static void MedianOfThree(std.SubtitleEntry* _First, std.SubtitleEntry* _Mid, std.SubtitleEntry* _Last, PPQSubtitleJob.Interop.SubtitleSortPredicate _Pred)
    {
        if (IsSubtitleEntryLess(&_Pred, _Mid, _First))
        {
            SwapSubtitleEntries(_Mid, _First);
        }
        if (IsSubtitleEntryLess(&_Pred, _Last, _Mid))
        {
            SwapSubtitleEntries(_Last, _Mid);
            if (IsSubtitleEntryLess(&_Pred, _Mid, _First))
            {
                SwapSubtitleEntries(_Mid, _First);
            }
        }
    }
}
