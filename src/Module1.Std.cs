using System;
using System.Threading;
using ATL;

// The std tree, list and vector helpers (MSVC layouts, 4-byte pointers) and boost's counted base.
// Tree nodes: +0 left, +4 parent, +8 right, +12 colour, +13 sentinel flag, +16 the value. Lists:
// the head node at +0, the size at +4; nodes +0 next, +4 previous, +8 the value. Vectors: first,
// last and end of storage.
internal partial class Module1
{
    /// <summary>A tree node keyed by a CStringW at +16: the key is released, then the 24 bytes.</summary>
    internal static unsafe void FreeNode(std.StringTreeAllocator* _Al, std.StringTreeNode* node)
    {
        FreeStringBuffer((WideStringBuffer*)((byte*)node + 16));
        @delete(node, 24u);
    }

    internal static unsafe void FreeFolderNode(std.FolderTreeAllocator* _Al, std.FolderTreeNode* node)
    {
        FreeNode((std.StringTreeAllocator*)_Al, (std.StringTreeNode*)node);
    }

    internal static unsafe void FreeItemNode(std.ItemTreeAllocator* _Al, std.ItemTreeNode* node)
    {
        FreeNode((std.StringTreeAllocator*)_Al, (std.StringTreeNode*)node);
    }

    /// <summary>A name map node holds a CStringW pair: the value at +20 goes too.</summary>
    internal static unsafe void FreeNameTreeNode(std.NameTreeAllocator* _Al, std.NameTreeNode* node)
    {
        FreeStringBuffer((WideStringBuffer*)((byte*)node + 20));
        FreeNode((std.StringTreeAllocator*)_Al, (std.StringTreeNode*)node);
    }

    internal static unsafe std.NameTreeNode* AllocateNameTreeNodes(std.NameTreeAllocator* _Al, uint _Count)
    {
        return (std.NameTreeNode*)AllocateNodeArray((std.StringTreeAllocator*)_Al, _Count);
    }

    internal static unsafe void FreeItemMapNode(std.ItemMapAllocator* _Al, std.ItemMapNode* node)
    {
        @delete(node, 24u);
    }

    /// <summary>The tree's own head node (no value in it) goes once its nodes are erased.</summary>
    internal static unsafe void DestroyNodeHead(std.StringTreeHeadBase* tree)
    {
        @delete(*(void**)tree, 24u);
    }

    internal static unsafe void DestroyFolderHead(std.FolderTreeHeadBase* tree)
    {
        @delete(*(void**)tree, 24u);
    }

    internal static unsafe void DestroyItemHead(std.ItemTreeHeadBase* tree)
    {
        @delete(*(void**)tree, 24u);
    }

    /// <summary>Path tree nodes are 44 bytes; the value at +16 is released through DestroyPathNodeValue.</summary>
    internal static unsafe void FreePathTreeNode(std.PathTreeAllocator* _Al, std.PathTreeNode* node)
    {
        DestroyPathNodeValue((std.PathNodeValue*)((byte*)node + 16));
        @delete(node, 44u);
    }

    /// <summary>Erases every node, then frees the head.</summary>
    internal static unsafe void TidyPathTree(std.PathTree* tree, std.PathTreeAllocator* _Al)
    {
        ClearPathMap((std.PathMap*)tree);
        @delete(*(void**)tree, 44u);
        *(int*)tree = 0;
    }

    /// <summary>A shared pointer: the count at +4, released when set.</summary>
    internal static unsafe void ReleasePathNodePointer(std.PathNodePointer* pointer)
    {
        ReleaseSharedCount((boost.detail.shared_count*)((byte*)pointer + 4));
    }

    /// <summary>The holder owns one deletable file, which is destroyed and freed.</summary>
    internal static unsafe void ClearFileHolder(std.FileHolder* holder)
    {
        Files.SDeletableFile* file = *(Files.SDeletableFile**)holder;
        if (file != null)
        {
            DestroyDeletableFile(file);
            @delete(file);
        }
        *(int*)holder = 0;
    }

    /// <summary>
    /// list::_Tidy for lists of pointers: every node and then the head (12 bytes each) is freed,
    /// and the list is left without a head.
    /// </summary>
    private static unsafe void TidyPointerList(void* list)
    {
        byte* head = *(byte**)list;
        if (head != null)
        {
            byte* node = *(byte**)head;
            while (node != head)
            {
                byte* next = *(byte**)node;
                @delete(node, 12u);
                node = next;
            }
            @delete(head, 12u);
        }
        *(int*)list = 0;
        *(int*)((byte*)list + 4) = 0;
    }

    internal static unsafe void TidyList(std.ItemList* list)
    {
        TidyPointerList(list);
    }

    internal static unsafe void TidyItemsList(std.FilterItemsList* list)
    {
        TidyPointerList(list);
    }

    /// <summary>vector::_Tidy for vectors of pointers: the storage (its capacity in 4-byte slots) is freed.</summary>
    private static unsafe void TidyPointerVector(void* vector)
    {
        byte* first = *(byte**)vector;
        if (first != null)
        {
            uint capacity = (uint)(*(byte**)((byte*)vector + 8) - first);
            FreeAllocatorBlock(first, capacity);
        }
        *(int*)vector = 0;
        *(int*)((byte*)vector + 4) = 0;
        *(int*)((byte*)vector + 8) = 0;
    }

    internal static unsafe void TidyNodeMap(std.StringVector* vector)
    {
        DestroyStringRange(vector, *(FixedSizeHandle***)vector, *(FixedSizeHandle***)((byte*)vector + 4));
        TidyPointerVector(vector);
    }

    internal static unsafe void TidyFolderMap(std.FolderVector* vector)
    {
        DestroyFolderRange(vector, *(CNegativeFolderItem***)vector, *(CNegativeFolderItem***)((byte*)vector + 4));
        TidyPointerVector(vector);
    }

    internal static unsafe void TidyItemMap(std.ItemVector* vector)
    {
        DestroyItemRange(vector, *(CNegativeFilterItem***)vector, *(CNegativeFilterItem***)((byte*)vector + 4));
        TidyPointerVector(vector);
    }

    internal static unsafe void Container_Tidy(std.container* container)
    {
        TidyPointerVector(container);
    }

    /// <summary>Gives the 16-byte block back to the heap.</summary>
    internal static unsafe void FreeBlock(std.StdBlockHandle* block)
    {
        @delete(block, 16u);
    }

    /// <summary>
    /// boost's sp_counted_base::release on a counted base (+0 vtable, +4 use count, +8 weak count):
    /// the last owner disposes the object (vtable slot 1), the last weak reference then destroys
    /// the count (slot 2).
    /// </summary>
    internal static unsafe void ReleaseCountedBase(int countedBase)
    {
        int* count = (int*)countedBase;
        void** vtable = *(void***)count;
        if (Interlocked.Decrement(ref count[1]) == 0)
        {
            ((delegate*<void*, void>)vtable[1])(count);
            if (Interlocked.Decrement(ref count[2]) == 0)
            {
                ((delegate*<void*, void>)vtable[2])(count);
            }
        }
    }
}
