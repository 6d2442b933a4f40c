/*
 * Native-layout helpers that work through raw 32-bit pointers and fixed byte offsets. They cover
 * sorted-tree and linked-list upkeep, sized allocation with a 32-byte aligned path for large
 * blocks, wide-string compare and hash, and GCHandle slots that let native structs hold managed
 * objects. The tree helpers share one node layout: child links at offsets 0 and 8, the parent/root
 * link at 4, and a nonzero byte at 13 marking the sentinel head. Handle slots follow a fixed
 * order: allocate with a null target, set the target, read it, then free and zero the slot. The
 * remaining methods copy native records field by field, forward tag reads and saves, wrap a
 * fingerprint uploader, and drive the negative-filter dialog's controls.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using MediaManager.Tagging;

internal unsafe partial class Module1
{
/// <summary>
/// Frees every node below _Rootnode and stops at the sentinel (byte 13 nonzero). The subtree at
/// offset 8 is erased recursively while the loop walks the link at offset 0, so each level needs a
/// stack frame for only one child. The next node is read from offset 0 before the current node is
/// freed, because freed memory must not be touched again.
/// </summary>
internal static void EraseItemMapSubtree(std.ItemMap* a, std.ItemMapAllocator* _Al, std.ItemMapNode* _Rootnode)
{
  while ((*((sbyte*)((byte*)_Rootnode + 13))) == 0)
  {
    global::Module1.EraseItemMapSubtree(a, _Al, (std.ItemMapNode*)(*((int*)((byte*)_Rootnode + 8))));
    std.ItemMapNode* b = _Rootnode;
    _Rootnode = (std.ItemMapNode*)(*((int*)_Rootnode));
    std.ItemMapNode* d = b;
    global::Module1.FreeItemMapNode(_Al, d);
  }
}
/// <summary>
/// Same erase pattern as EraseItemMapSubtree, for name-tree nodes. The offset-0 link is saved
/// before FreeNameTreeNode releases the node.
/// </summary>
internal static void EraseNameTreeSubtree(std.NameTree* a, std.NameTreeAllocator* _Al, std.NameTreeNode* _Rootnode)
{
  while ((*((sbyte*)((byte*)_Rootnode + 13))) == 0)
  {
    global::Module1.EraseNameTreeSubtree(a, _Al, (std.NameTreeNode*)(*((int*)((byte*)_Rootnode + 8))));
    std.NameTreeNode* b = _Rootnode;
    _Rootnode = (std.NameTreeNode*)(*((int*)_Rootnode));
    global::Module1.FreeNameTreeNode(_Al, b);
  }
}
/// <summary>
/// Builds the sentinel head of an empty tree. All three links point at the node itself and bytes 12
/// and 13 are set to 1, so erase and clear loops stop on it at once, and an empty tree's root read
/// from offset 4 is the head.
/// </summary>
internal static std.NameTreeNode* CreateNameTreeHead(std.NameTreeAllocator* _Al)
{
  std.NameTreeNode* a = global::Module1.AllocateNameTreeNodes(_Al, 1);
  (*((int*)a)) = (int)a;
  (*((int*)((byte*)a + 4))) = (int)a;
  (*((int*)((byte*)a + 8))) = (int)a;
  (*((sbyte*)((byte*)a + 12))) = 1;
  (*((sbyte*)((byte*)a + 13))) = 1;
  std.NameTreeNode* f = a;
  return f;
}
/// <summary>
/// Compares two wide strings by length and contents and returns true only when the lengths match
/// and every UTF-16 code unit matches. Two empty strings compare equal because the loop is skipped
/// and the result stays 0.
/// </summary>
[return: MarshalAs(UnmanagedType.U1)]
internal static bool WideStringEquals(std.WideString* a, std.WideString* _Right)
{
  uint b = ((uint)(*((int*)((byte*)_Right + 16))));
  char* c = ((char*)_Right);
  int d;
  // A capacity at offset 20 of 8 or more means the characters live in a separate buffer whose
  // pointer is at offset 0. A smaller capacity means they are stored inline from offset 0. The
  // length is at offset 16.
  if ((((uint)(*((int*)((byte*)_Right + 20))))) >= 8) {
    d = 1;
  }
  else {
    d = 0;
  }
  if (d != 0) {
    c = ((char*)(*((int*)_Right)));
  }
  char* e = c;
  uint f = ((uint)(*((int*)((byte*)a + 16))));
  char* g = ((char*)a);
  int h;
  if ((((uint)(*((int*)((byte*)a + 20))))) >= 8) {
    h = 1;
  }
  else {
    h = 0;
  }
  if (h != 0) {
    g = ((char*)(*((int*)a)));
  }
  char* i = g;
  int j;
  // Different lengths return false without reading any characters.
  if (f == b) {
    uint k = f;
    char* l = e;
    char* m = i;
    j = 0;
    if (k != 0) {
      while (true) 
                {
        // Three-way comparison of code units; only a result of 0 after all k units means equal.
        // For example, with "ab" and "ac" the first units match, k drops to 1, then 'b' < 'c'
        // gives -1 and the method returns false.
        ushort n = *((ushort*)m);
        ushort o = *((ushort*)l);
        if (n < o) {
          j = -1;
          break;
        }
        if (n > o) {
          j = 1;
          break;
        }
        if (k == 1) {
          break;
        }
        k = (k - 1);
        m = ((char*)m + 2);
        l = ((char*)l + 2);
      }
    }
    if (j == 0) {
      int p = 1;
      return p != 0;
    }
  }
  int q = 0;
  return q != 0;
}
/// <summary>
/// Swaps the head pointer (offset 0) and element count (offset 4) of two maps. Whole trees change
/// owner without any node being copied or freed.
/// </summary>
internal static void SwapNameMaps(std.NameMap* a, std.NameMap* _Right)
{
  std.NameTree* p = ((std.NameTree*)a);
  std.NameTree* _Left = ((std.NameTree*)_Right);
  int c = (*((int*)p));
  (*((int*)p)) = (*((int*)_Left));
  (*((int*)_Left)) = c;
  uint j = ((uint)(*((int*)((byte*)p + 4))));
  (*((int*)((byte*)p + 4))) = (*((int*)((byte*)_Left + 4)));
  (*((int*)((byte*)_Left + 4))) = (int)j;
}
/// <summary>
/// Empties the map in place: it erases every node under the root, returns the head to its
/// self-linked empty state and sets the count at offset 4 to 0. The head itself stays allocated, so
/// the map remains usable.
/// </summary>
internal static void ClearNameMap(std.NameMap* a)
{
  std.NameTree* p = ((std.NameTree*)a);
  std.NameTreeNode* b = (std.NameTreeNode*)(*((int*)p));
  // The head's offset-4 link holds the root. For an empty map that link is the head itself, whose
  // byte 13 ends the loop at once.
  std.NameTreeNode* _Rootnode = (std.NameTreeNode*)(*((int*)((byte*)b + 4)));
  std.NameTreeAllocator* _Al = ((std.NameTreeAllocator*)a);
  while ((*((sbyte*)((byte*)_Rootnode + 13))) == 0)
  {
    global::Module1.EraseNameTreeSubtree(p, _Al, (std.NameTreeNode*)(*((int*)((byte*)_Rootnode + 8))));
    std.NameTreeNode* d = _Rootnode;
    _Rootnode = (std.NameTreeNode*)(*((int*)_Rootnode));
    global::Module1.FreeNameTreeNode(_Al, d);
  }
  (*((int*)((byte*)b + 4))) = (int)b;
  (*((int*)b)) = (int)b;
  (*((int*)((byte*)b + 8))) = (int)b;
  (*((int*)((byte*)p + 4))) = 0;
}
/// <summary>
/// Picks a pivot for sorting 8-byte subtitle entries by reordering candidates in place with
/// MedianOfThree. _Idx is the span from _First to _Last, counted in entries.
/// </summary>
internal static void GuessMedian(std.SubtitleEntry* _First, std.SubtitleEntry* _Mid, std.SubtitleEntry* _Last, PPQSubtitleJob.Interop.SubtitleSortPredicate _Pred)
{
  int _Idx = (((int)((byte*)_Last - (byte*)_First)) >> 3);
  // Above 40 entries it takes a median of three medians spread over the range. For _Idx 80:
  // _Idx_lo = 81 >> 3 = 10 and _Idx_hi = 20, giving triples at First+0/10/20, Mid-10/Mid/Mid+10
  // and Last-20/Last-10/Last, then a final median of First+10, Mid and Last-10.
  if (40 < _Idx) {
    int _Idx_lo = ((_Idx + 1) >> 3);
    int _Idx_hi = (_Idx_lo << 1);
    global::Module1.MedianOfThree(_First, ((std.SubtitleEntry*)((byte*)_First + ((int)(_Idx_lo) * 8))), ((std.SubtitleEntry*)((byte*)_First + ((int)(_Idx_hi) * 8))), _Pred);
    global::Module1.MedianOfThree(((std.SubtitleEntry*)((byte*)_Mid - ((int)(_Idx_lo) * 8))), _Mid, ((std.SubtitleEntry*)((byte*)_Mid + ((int)(_Idx_lo) * 8))), _Pred);
    global::Module1.MedianOfThree(((std.SubtitleEntry*)((byte*)_Last - ((int)(_Idx_hi) * 8))), ((std.SubtitleEntry*)((byte*)_Last - ((int)(_Idx_lo) * 8))), _Last, _Pred);
    global::Module1.MedianOfThree(((std.SubtitleEntry*)((byte*)_First + ((int)(_Idx_lo) * 8))), _Mid, ((std.SubtitleEntry*)((byte*)_Last - ((int)(_Idx_lo) * 8))), _Pred);
  }
  else {
    global::Module1.MedianOfThree(_First, _Mid, _Last, _Pred);
  }
}
/// <summary>
/// Entries are swapped by exchanging their map head and count. Swapping an entry with itself is
/// skipped.
/// </summary>
internal static void SwapSubtitleEntries(std.SubtitleEntry* _Left, std.SubtitleEntry* _Right)
{
  if (_Left != _Right) {
    global::Module1.SwapNameMaps(((std.NameMap*)_Left), ((std.NameMap*)_Right));
  }
}
/// <summary>
/// Same recursive-right, iterative-left erase as the other subtree helpers, for name-tree nodes.
/// </summary>
internal static void EraseNameTreeBranch(std.NameTree* a, std.NameTreeAllocator* _Al, std.NameTreeNode* _Rootnode)
{
  while ((*((sbyte*)((byte*)_Rootnode + 13))) == 0)
  {
    global::Module1.EraseNameTreeBranch(a, _Al, (std.NameTreeNode*)(*((int*)((byte*)_Rootnode + 8))));
    std.NameTreeNode* b = _Rootnode;
    _Rootnode = (std.NameTreeNode*)(*((int*)_Rootnode));
    global::Module1.FreeNameTreeNode(_Al, b);
  }
}
/// <summary>
/// Returns storage for _Count UTF-16 units, or null when _Count is 0. The limit 2147483647 keeps
/// _Count * 2 within 32 bits. Requests of 4096 bytes or more (2048 units and up) go through
/// AllocateAligned; smaller ones go straight to AllocateMemory.
/// </summary>
internal static char* AllocateWideChars(std.WideCharAllocator* a, uint _Count)
{
  if (_Count > 2147483647) {
    global::Module1.ThrowLengthError();
  }
  uint d = (_Count * 2);
  void* e;
  if (d >= 4096) {
    e = global::Module1.AllocateAligned(d);
  }
  else {
    if (d != 0) {
      e = global::Module1.AllocateMemory(d);
    }
    else {
      e = null;
    }
  }
  char* f = ((char*)e);
  return f;
}
/// <summary>
/// FNV-1a hash over the raw bytes of _Count wide chars, taken in memory order. Each byte is XORed
/// in, then the value is multiplied by 16777619 with 32-bit wraparound. A _Count of 0 returns the
/// starting value 2166136261.
/// </summary>
internal static uint HashWideChars(char* _First, uint _Count)
{
  uint _Val = 2166136261;
  uint b = 0;
  while (b < (_Count * 2)) 
    {
    _Val = (_Val ^ *((byte*)_First + (int)(b)));
    _Val = (_Val * 16777619);
    b = (b + 1);
  }
  uint c = _Val;
  return c;
}
internal static void DestroyWideStringBuffer(std.WideStringValue._Bxty* a)
{
}
internal static void DestroyWideStringStorage(std.WideStringStorage* a)
{
}
/// <summary>
/// Over-allocates by 35 bytes, rounds up to a 32-byte boundary that leaves at least 4 bytes in
/// front, and stores the raw pointer in the 4 bytes just before the returned address. For example,
/// raw 0x1004 gives (0x1004 + 35) &amp; ~31 = 0x1020, with the raw pointer kept at 0x101C.
/// </summary>
internal static void* AllocateAligned(uint _Bytes)
{
  uint _Ptr;
  uint d = (_Bytes + 4 + 32 - 1);
  // If adding 35 wraps past 32 bits, d ends up no larger than _Bytes, and a length error is raised
  // instead of allocating too little.
  if (d <= _Bytes) {
    global::Module1.ThrowLengthError();
  }
  _Ptr = (uint)global::Module1.AllocateMemory(d);
  if (_Ptr == 0) {
    global::Module1._invalid_parameter_noinfo_noreturn();
  }
  uint e = ~((uint)(32 - 1));
  uint f = (uint)((_Ptr + 4 + 32 - 1) & e);
  ((uint*)f)[-1] = _Ptr;
  void* g = ((void*)f);
  return g;
}
/// <summary>
/// Reverses AllocateAligned: it grows *_Bytes back by 35 and replaces *_Ptr with the raw pointer
/// stored just before it. The gap must be between 4 and 35 bytes, as AllocateAligned produces; any
/// other gap ends in _invalid_parameter_noinfo_noreturn.
/// </summary>
internal static void AdjustAlignedPointer(void** _Ptr, uint* _Bytes)
{
  (*_Bytes) += (4 + 32 - 1);
  uint* a = ((uint*)(*_Ptr));
  uint b = ((uint)(a[-1]));
  uint c = 4;
  uint d = ((uint)(*_Ptr)) - b;
  if (!(d >= c && d <= (4 + 32 - 1))) {
    global::Module1._invalid_parameter_noinfo_noreturn();
  }
  (*_Ptr) = ((void*)b);
}
/// <summary>
/// Placement delete counterpart that releases nothing.
/// </summary>
internal static void @delete(void* A_0, void* A_1, PlacementNewScope.__clr_placement_new_t A_2)
{
}
/// <summary>
/// Reads the 32-bit GCHandle stored in the slot and returns its target cast to item data. The slot
/// must hold a handle from an earlier Alloc.
/// </summary>
[SecuritySafeCritical]
internal static TormeraItems.TormeraItemData GetItemData(ItemDataHandle* a)
{
  nint b = new IntPtr(*((int*)a));
  GCHandle c = ((GCHandle)b);
  return ((TormeraItems.TormeraItemData)c.Target);
}
/// <summary>
/// Replaces the target of the existing handle. The slot keeps the same handle value, so code
/// holding this slot sees the new object.
/// </summary>
[DebuggerStepThrough]
[SecurityCritical]
internal static TagsHandle* SetTags(TagsHandle* a, TagsCollection t)
{
  nint b = new IntPtr(*((int*)a));
  GCHandle c = ((GCHandle)b);
  c.Target = t;
  return a;
}
/// <summary>
/// Frees the handle and zeroes the slot so it no longer refers to the freed handle.
/// </summary>
[DebuggerStepThrough]
[SecurityCritical]
internal static void FreeTagsHandle(TagsHandle* a)
{
  nint b = new IntPtr(*((int*)a));
  GCHandle c = ((GCHandle)b);
  c.Free();
  (*((int*)a)) = 0;
}
/// <summary>
/// Allocates a normal GCHandle with no target and stores it as a 32-bit value; SetTags later gives
/// it an object. Each allocation must be paired with FreeTagsHandle, or the handle stays allocated.
/// </summary>
[SecuritySafeCritical]
[DebuggerStepThrough]
internal static TagsHandle* AllocTagsHandle(TagsHandle* a)
{
  IntPtr b = (IntPtr)GCHandle.Alloc(null);
  (*((int*)a)) = b.ToInt32();
  return a;
}
/// <summary>
/// Same slot pattern as SetTags, with a string target.
/// </summary>
[DebuggerStepThrough]
[SecurityCritical]
internal static StringHandle* SetStringTarget(StringHandle* a, string t)
{
  nint b = new IntPtr(*((int*)a));
  GCHandle c = ((GCHandle)b);
  c.Target = t;
  return a;
}
/// <summary>
/// Frees the string handle and zeroes the slot.
/// </summary>
[DebuggerStepThrough]
[SecurityCritical]
internal static void FreeStringHandle(StringHandle* a)
{
  nint b = new IntPtr(*((int*)a));
  GCHandle c = ((GCHandle)b);
  c.Free();
  (*((int*)a)) = 0;
}
/// <summary>
/// Allocates an empty string-handle slot, to be paired with FreeStringHandle.
/// </summary>
[SecuritySafeCritical]
[DebuggerStepThrough]
internal static StringHandle* AllocStringHandle(StringHandle* a)
{
  IntPtr b = (IntPtr)GCHandle.Alloc(null);
  (*((int*)a)) = b.ToInt32();
  return a;
}
/// <summary>
/// Returns the handle's target as the lyrics autotagger interface. The cast throws if the target is
/// of another type; a null target gives null.
/// </summary>
[SecuritySafeCritical]
internal static TormeraComponents.ILyricsAutotagger GetLyricsAutotagger(LyricsAutotaggerHandle* a)
{
  nint b = new IntPtr(*((int*)a));
  GCHandle c = ((GCHandle)b);
  return ((TormeraComponents.ILyricsAutotagger)c.Target);
}
[SecurityCritical]
[DebuggerStepThrough]
internal static void FreeLyricsAutotaggerHandle(LyricsAutotaggerHandle* a)
{
  nint b = new IntPtr(*((int*)a));
  GCHandle c = ((GCHandle)b);
  c.Free();
  (*((int*)a)) = 0;
}
/// <summary>
/// GetPpqAutotagger and ToPpqAutotagger read the slot in exactly the same way.
/// </summary>
[SecuritySafeCritical]
internal static TormeraComponents.PPQAutotagger GetPpqAutotagger(PpqAutotaggerHandle* a)
{
  nint b = new IntPtr(*((int*)a));
  GCHandle c = ((GCHandle)b);
  return ((TormeraComponents.PPQAutotagger)c.Target);
}
[SecuritySafeCritical]
internal static TormeraComponents.PPQAutotagger ToPpqAutotagger(PpqAutotaggerHandle* a)
{
  nint b = new IntPtr(*((int*)a));
  GCHandle c = ((GCHandle)b);
  return ((TormeraComponents.PPQAutotagger)c.Target);
}
[SecurityCritical]
[DebuggerStepThrough]
internal static PpqAutotaggerHandle* SetPpqAutotagger(PpqAutotaggerHandle* a, TormeraComponents.PPQAutotagger t)
{
  nint b = new IntPtr(*((int*)a));
  GCHandle c = ((GCHandle)b);
  c.Target = t;
  return a;
}
[DebuggerStepThrough]
[SecurityCritical]
internal static void FreePpqAutotaggerHandle(PpqAutotaggerHandle* a)
{
  nint b = new IntPtr(*((int*)a));
  GCHandle c = ((GCHandle)b);
  c.Free();
  (*((int*)a)) = 0;
}
[SecuritySafeCritical]
[DebuggerStepThrough]
internal static PpqAutotaggerHandle* AllocPpqAutotaggerHandle(PpqAutotaggerHandle* a)
{
  IntPtr b = (IntPtr)GCHandle.Alloc(null);
  (*((int*)a)) = b.ToInt32();
  return a;
}
/// <summary>
/// Tag reading is skipped when tags is null. Otherwise the analyzer fills the given collection from
/// filePath.
/// </summary>
internal static void ReadTags(string filePath, TagsCollection tags)
{
  if (null != tags) {
    MediaManager.MoManager.Instance.TagsAnalyzer.SafeReadTags(filePath, tags, true);
  }
}
/// <summary>
/// Fills an empty AlbumArtist from Artist before saving, which also changes the caller's
/// collection.
/// </summary>
internal static void SaveTags(string filePath, TagsCollection tags)
{
  if (null == tags) {
    return;
  }
  if (string.IsNullOrEmpty(tags.AlbumArtist)) {
    tags.AlbumArtist = tags.Artist;
  }
  MediaManager.MoManager.Instance.TagsAnalyzer.SafeSaveTags(filePath, tags);
}
/// <summary>
/// Copies a disk operation record field by field and returns the destination. The int at offset 0
/// and the byte at 16 are copied raw; the strings at 4 and 8 go through AssignString.
/// </summary>
internal static DiskOperationData* CopyDiskOperationData(DiskOperationData* a, DiskOperationData* A_0)
{
  MediaManager.Tagging.TagsCollection x = null;
  (*((int*)a)) = (*((int*)A_0));
  global::Module1.AssignString(((ATL.FixedSizeHandle*)((byte*)a + 4)), ((ATL.FixedSizeHandle*)((byte*)A_0 + 4)));
  global::Module1.AssignString(((ATL.FixedSizeHandle*)((byte*)a + 8)), ((ATL.FixedSizeHandle*)((byte*)A_0 + 8)));
  // The destination's tags slot must already hold an allocated handle, because only its target is
  // replaced. Both records then refer to the same collection while keeping separate handles.
  TagsHandle* b = ((TagsHandle*)((byte*)a + 12));
  x = global::Module1.GetTags(((TagsHandle*)((byte*)A_0 + 12)));
  nint c = new IntPtr(*((int*)b));
  GCHandle d = ((GCHandle)c);
  d.Target = x;
  byte e = (*((byte*)A_0 + 16));
  (*((byte*)a + 16)) = e;
  DiskOperationData* f = a;
  return f;
}
internal static void DestroyDeletableFile(Files.SDeletableFile* a)
{
  global::Module1.FreeStringBuffer(((ATL.WideStringBuffer*)a));
}
internal static void DestroyFileHolder(std.FileHolder* a)
{
  global::Module1.ClearFileHolder(a);
}
[SecuritySafeCritical]
internal static IFilesManager GetFilesManager(FilesManagerHandle* a)
{
  nint b = new IntPtr(*((int*)a));
  GCHandle c = ((GCHandle)b);
  return ((IFilesManager)c.Target);
}
/// <summary>
/// Stores only the node pointer; _Plist is not recorded.
/// </summary>
internal static std.PathTreeIterator* InitPathTreeIterator(std.PathTreeIterator* a, std.PathTreeNode* _Pnode, std.PathTree* _Plist)
{
  (*((int*)a)) = (int)_Pnode;
  return a;
}
/// <summary>
/// Returns room for _Count 20-byte nodes, or null for 0. The limit 214748364 is the largest count
/// whose byte size fits in 32 bits (214748364 * 20 = 4294967280). Blocks of 4096 bytes or more use
/// the aligned path.
/// </summary>
internal static std.OperationListNode* AllocateOperationNodes(std.OperationListAllocator* a, uint _Count)
{
  if (_Count > 214748364) {
    global::Module1.ThrowLengthError();
  }
  uint d = (_Count * 20);
  void* e;
  if (d >= 4096) {
    e = global::Module1.AllocateAligned(d);
  }
  else {
    if (d != 0) {
      e = global::Module1.AllocateMemory(d);
    }
    else {
      e = null;
    }
  }
  std.OperationListNode* f = ((std.OperationListNode*)e);
  return f;
}
/// <summary>
/// Links the node held by the builder at offset 4 in front of _Insert_before and returns it. The
/// node's next link (offset 0) becomes _Insert_before and its previous link (offset 4) becomes the
/// old predecessor c; then both neighbours are pointed at it.
/// </summary>
internal static std.OperationListNode* InsertOperationNode(std.OperationListBuilder* a, std.OperationListNode* _Insert_before)
{
  std.OperationListNode* c = (std.OperationListNode*)(*((int*)((byte*)_Insert_before + 4)));
  int* a1 = (int*)(*((int*)((byte*)a + 4)));
  (*a1) = (int)_Insert_before;
  int* v = (int*)((*((int*)((byte*)a + 4))) + 4);
  (*v) = (int)c;
  // The builder's slot is zeroed right after the node is read, so the builder no longer holds the
  // node once it is in the list.
  std.OperationListNode* b = (std.OperationListNode*)(*((int*)((byte*)a + 4)));
  (*((int*)((byte*)a + 4))) = 0;
  (*((int*)((byte*)_Insert_before + 4))) = (int)b;
  (*((int*)c)) = (int)b;
  std.OperationListNode* d = b;
  return d;
}
/// <summary>
/// Walks from the head at offset 4 along each node's offset-0 link and destroys the string stored 8
/// bytes into every node. It then zeroes the fields at 4, 8, 12 and 16 and frees the block chain at
/// offset 20. Node memory is released only with that chain, not one node at a time.
/// </summary>
internal static void RemoveAllNodes(NodeList* a)
{
  NodeList.CNode* _pStart = (NodeList.CNode*)(*((int*)((byte*)a + 4)));
  while (_pStart != null)
  {
    NodeList.CNode* A_0 = ((NodeList.CNode*)((byte*)_pStart + 8));
    global::Module1.FreeStringBuffer(((ATL.WideStringBuffer*)A_0));
    _pStart = (NodeList.CNode*)(*((int*)_pStart));
  }
  (*((int*)((byte*)a + 12))) = 0;
  (*((int*)((byte*)a + 16))) = 0;
  (*((int*)((byte*)a + 8))) = 0;
  (*((int*)((byte*)a + 4))) = 0;
  global::Module1.FreePlexBlock((CPlex*)(*((int*)((byte*)a + 20))));
  (*((int*)((byte*)a + 20))) = 0;
}
/// <summary>
/// Destroys the node's string and pushes the node onto the free list at offset 16 for reuse. The
/// count at offset 12 drops by one; when it reaches 0, RemoveAllNodes releases all blocks.
/// </summary>
internal static void FreeNode(NodeList* a, NodeList.CNode* A_0)
{
  NodeList.CNode* A_1 = ((NodeList.CNode*)((byte*)A_0 + 8));
  global::Module1.FreeStringBuffer(((ATL.WideStringBuffer*)A_1));
  (*((int*)A_0)) = (*((int*)((byte*)a + 16)));
  (*((int*)((byte*)a + 16))) = (int)A_0;
  (*((int*)((byte*)a + 12))) = (((int)(*((int*)((byte*)a + 12)))) - 1);
  if ((*((int*)((byte*)a + 12))) == 0) {
    global::Module1.RemoveAllNodes(a);
  }
}
internal static void @delete(void* A_0, void* A_1, PlacementDeleteScope.__clr_placement_new_t A_2)
{
  return;
}
internal static void DestroyPathTreeOwner(std.PathTreeOwner* a)
{
  std.PathTree* b = ((std.PathTree*)a);
  global::Module1.TidyPathTree(b, ((std.PathTreeAllocator*)a));
}
internal static void DestroyPathNodeValue(std.PathNodeValue* a)
{
  global::Module1.ReleasePathNodePointer(((std.PathNodePointer*)((byte*)a + 4)));
}
[SecurityCritical]
[DebuggerStepThrough]
internal static FilesManagerHandle* SetFilesManager(FilesManagerHandle* a, IFilesManager t)
{
  nint b = new IntPtr(*((int*)a));
  GCHandle c = ((GCHandle)b);
  c.Target = t;
  return a;
}
[DebuggerStepThrough]
[SecurityCritical]
internal static void FreeFilesManagerHandle(FilesManagerHandle* a)
{
  nint b = new IntPtr(*((int*)a));
  GCHandle c = ((GCHandle)b);
  c.Free();
  (*((int*)a)) = 0;
}
[SecuritySafeCritical]
[DebuggerStepThrough]
internal static FilesManagerHandle* AllocFilesManagerHandle(FilesManagerHandle* a)
{
  IntPtr b = (IntPtr)GCHandle.Alloc(null);
  (*((int*)a)) = b.ToInt32();
  return a;
}
/// <summary>
/// Same clear as ClearNameMap, for path maps: nodes are erased, the head becomes self-linked again
/// and the count at offset 4 is reset.
/// </summary>
internal static void ClearPathMap(std.PathMap* a)
{
  std.PathTree* _Tree = ((std.PathTree*)a);
  std.PathTreeNode* b = (std.PathTreeNode*)(*((int*)_Tree));
  std.PathTreeNode* _Rootnode = (std.PathTreeNode*)(*((int*)((byte*)b + 4)));
  std.PathTreeAllocator* _Al = ((std.PathTreeAllocator*)a);
  while ((*((sbyte*)((byte*)_Rootnode + 13))) == 0)
  {
    global::Module1.ErasePathTreeSubtree(_Tree, _Al, (std.PathTreeNode*)(*((int*)((byte*)_Rootnode + 8))));
    std.PathTreeNode* d = _Rootnode;
    _Rootnode = (std.PathTreeNode*)(*((int*)_Rootnode));
    global::Module1.FreePathTreeNode(_Al, d);
  }
  (*((int*)((byte*)b + 4))) = (int)b;
  (*((int*)b)) = (int)b;
  (*((int*)((byte*)b + 8))) = (int)b;
  (*((int*)((byte*)_Tree + 4))) = 0;
}
/// <summary>
/// Sentinel head for path trees, built from one node in the same way as CreateNameTreeHead.
/// </summary>
internal static std.PathTreeNode* CreatePathTreeHead(std.PathTreeAllocator* _Al)
{
  std.PathTreeNode* a = global::Module1.AllocatePathTreeNodes(_Al, 1);
  (*((int*)a)) = (int)a;
  (*((int*)((byte*)a + 4))) = (int)a;
  (*((int*)((byte*)a + 8))) = (int)a;
  (*((sbyte*)((byte*)a + 12))) = 1;
  (*((sbyte*)((byte*)a + 13))) = 1;
  std.PathTreeNode* f = a;
  return f;
}
internal static void ErasePathTreeSubtree(std.PathTree* a, std.PathTreeAllocator* _Al, std.PathTreeNode* _Rootnode)
{
  while ((*((sbyte*)((byte*)_Rootnode + 13))) == 0)
  {
    global::Module1.ErasePathTreeSubtree(a, _Al, (std.PathTreeNode*)(*((int*)((byte*)_Rootnode + 8))));
    std.PathTreeNode* b = _Rootnode;
    _Rootnode = (std.PathTreeNode*)(*((int*)_Rootnode));
    global::Module1.FreePathTreeNode(_Al, b);
  }
}
/// <summary>
/// 44-byte path-tree nodes. 97612893 is the largest count whose size, 97612893 * 44 = 4294967292,
/// still fits in 32 bits.
/// </summary>
internal static std.PathTreeNode* AllocatePathTreeNodes(std.PathTreeAllocator* a, uint _Count)
{
  if (_Count > 97612893) {
    global::Module1.ThrowLengthError();
  }
  uint d = (_Count * 44);
  void* e;
  if (d >= 4096) {
    e = global::Module1.AllocateAligned(d);
  }
  else {
    if (d != 0) {
      e = global::Module1.AllocateMemory(d);
    }
    else {
      e = null;
    }
  }
  std.PathTreeNode* f = ((std.PathTreeNode*)e);
  return f;
}
/// <summary>
/// Allocates a second, independent handle to the same target, so each of the two slots must be
/// freed separately.
/// </summary>
[SpecialName]
internal static TagsHandle* CopyTagsHandle(TagsHandle* a, TagsHandle* r)
{
  nint b = new IntPtr(*((int*)r));
  GCHandle c = ((GCHandle)b);
  IntPtr d = (IntPtr)GCHandle.Alloc(c.Target);
  (*((int*)a)) = d.ToInt32();
  return a;
}
/// <summary>
/// Every deleter query on this counted block returns null, whatever type is asked for.
/// </summary>
internal static void* GetHandlerThreadUntypedDeleter(boost.detail.HandlerThreadCountedImpl* a)
{
  void* b = null;
  return b;
}
internal static void* GetHandlerThreadDeleter(boost.detail.HandlerThreadCountedImpl* a, type_info* A_0)
{
  void* b = null;
  return b;
}
internal static void* GetHandlerThreadLocalDeleter(boost.detail.HandlerThreadCountedImpl* a, type_info* A_0)
{
  void* b = null;
  return b;
}
/// <summary>
/// Deletes the handler thread whose pointer is stored at offset 12.
/// </summary>
internal static void DisposeHandlerThread(boost.detail.HandlerThreadCountedImpl* a)
{
  global::Module1.DeleteHandlerThread((DiskOperationHandlerThread*)(*((int*)((byte*)a + 12))));
}
internal static void DestroyHandlerQueue(std.HandlerQueue* a)
{
  global::Module1.DestroyHandlerQueueBase(((std.HandlerQueueBase*)a));
}
/// <summary>
/// A null thread pointer does nothing. Otherwise the thread is destroyed and its 108-byte block
/// deleted.
/// </summary>
internal static void DeleteHandlerThread(DiskOperationHandlerThread* x)
{
  DiskOperationHandlerThread* a = x;
  if (a != null)
  {
    global::Module1.DestroyHandlerThread(a);
    global::Module1.@delete((void*)a, 108U);
  }
}
internal static void DestroyObject(CObject* a)
{
}
/// <summary>
/// A zero count pointer means there is nothing to release; otherwise the counted block is released.
/// </summary>
internal static void ReleaseSharedCount(boost.detail.shared_count* a)
{
  if ((*((int*)a)) != 0)
  {
    global::Module1.ReleaseCountedBase((*((int*)a)));
  }
}
internal static void DestroyNarrowStringBuffer(std.NarrowString._Bxty* a)
{
}
internal static void DestroyNarrowStringStorage(std.NarrowStringStorage* a)
{
}
/// <summary>
/// The shared count sits at offset 4 and is released the same way as in ReleaseSharedCount.
/// </summary>
internal static void ReleaseHandlerThreadPointer(boost.HandlerThreadPointer* a)
{
  boost.detail.shared_count* b = ((boost.detail.shared_count*)((byte*)a + 4));
  if ((*((int*)b)) != 0)
  {
    global::Module1.ReleaseCountedBase((*((int*)b)));
  }
}
internal static void DestroyEncoderOutput(IEncoder.CEncoderOutput* a)
{
  global::Module1.FreeStringBuffer(((ATL.WideStringBuffer*)a));
}
/// <summary>
/// Strings at offsets 0, 32 and 44 are assigned through AssignString; every other listed field is a
/// plain byte or int copy.
/// </summary>
internal static IEncoder.CEncoderParams* CopyEncoderParams(IEncoder.CEncoderParams* a, IEncoder.CEncoderParams* A_0)
{
  global::Module1.AssignString(((ATL.FixedSizeHandle*)a), ((ATL.FixedSizeHandle*)A_0));
  (*((byte*)a + 4)) = (*((byte*)A_0 + 4));
  (*((byte*)a + 5)) = (*((byte*)A_0 + 5));
  (*((int*)((byte*)a + 8))) = (*((int*)((byte*)A_0 + 8)));
  (*((int*)((byte*)a + 12))) = (*((int*)((byte*)A_0 + 12)));
  (*((int*)((byte*)a + 16))) = (*((int*)((byte*)A_0 + 16)));
  (*((int*)((byte*)a + 20))) = (*((int*)((byte*)A_0 + 20)));
  (*((int*)((byte*)a + 24))) = (*((int*)((byte*)A_0 + 24)));
  (*((int*)((byte*)a + 28))) = (*((int*)((byte*)A_0 + 28)));
  global::Module1.AssignString(((ATL.FixedSizeHandle*)((byte*)a + 32)), ((ATL.FixedSizeHandle*)((byte*)A_0 + 32)));
  (*((byte*)a + 36)) = (*((byte*)A_0 + 36));
  (*((int*)((byte*)a + 40))) = (*((int*)((byte*)A_0 + 40)));
  global::Module1.AssignString(((ATL.FixedSizeHandle*)((byte*)a + 44)), ((ATL.FixedSizeHandle*)((byte*)A_0 + 44)));
  IEncoder.CEncoderParams* b = a;
  return b;
}
/// <summary>
/// 12-byte string-list nodes. 357913941 * 12 = 4294967292 is the largest size that fits in 32 bits.
/// </summary>
internal static std.StringListNode* AllocateStringListNodes(std.StringListAllocator* a, uint _Count)
{
  if (_Count > 357913941) {
    global::Module1.ThrowLengthError();
  }
  uint d = (_Count * 12);
  void* e;
  if (d >= 4096) {
    e = global::Module1.AllocateAligned(d);
  }
  else {
    if (d != 0) {
      e = global::Module1.AllocateMemory(d);
    }
    else {
      e = null;
    }
  }
  std.StringListNode* f = ((std.StringListNode*)e);
  return f;
}
/// <summary>
/// Same splice as InsertOperationNode, for string-list nodes.
/// </summary>
internal static std.StringListNode* InsertStringListNode(std.StringListBuilder* a, std.StringListNode* _Insert_before)
{
  std.StringListNode* c = (std.StringListNode*)(*((int*)((byte*)_Insert_before + 4)));
  int* a1 = (int*)(*((int*)((byte*)a + 4)));
  (*a1) = (int)_Insert_before;
  int* v = (int*)((*((int*)((byte*)a + 4))) + 4);
  (*v) = (int)c;
  std.StringListNode* b = (std.StringListNode*)(*((int*)((byte*)a + 4)));
  (*((int*)((byte*)a + 4))) = 0;
  (*((int*)((byte*)_Insert_before + 4))) = (int)b;
  (*((int*)c)) = (int)b;
  std.StringListNode* d = b;
  return d;
}
/// <summary>
/// Every deleter query on the uploader's counted block returns null.
/// </summary>
internal static void* GetUploaderUntypedDeleter(boost.detail.UploaderCountedImpl* a)
{
  void* b = null;
  return b;
}
internal static void* GetUploaderDeleter(boost.detail.UploaderCountedImpl* a, type_info* A_0)
{
  void* b = null;
  return b;
}
internal static void* GetUploaderLocalDeleter(boost.detail.UploaderCountedImpl* a, type_info* A_0)
{
  void* b = null;
  return b;
}
/// <summary>
/// Copies the native codec name into a managed string and passes it to the uploader held at offset
/// 4.
/// </summary>
internal static void AskIfUploadIsNeeded(CFingerprintUploaderWrapper* a, ATL.FixedSizeHandle* codecName)
{
  TormeraComponents.FingerprintUploader b = global::Module1.GetFingerprintUploader(((FingerprintUploaderHandle*)((byte*)a + 4)));
  string c = new string(global::Module1.GetStringBuffer(((ATL.NameBuffer*)codecName)));
  b.askIfUploadIsNeeded(c);
}
/// <summary>
/// Maps the uploader's nullable IsUploadNeeded to Yes or No, or to Unknown when no answer is set.
/// </summary>
internal static Fingerprint.IFingerprintUploader.FpResponse GetUploadResponse(CFingerprintUploaderWrapper* a)
{
  System.Nullable<bool> a1 = global::Module1.GetFingerprintUploader(((FingerprintUploaderHandle*)((byte*)a + 4))).IsUploadNeeded;
  if (a1.HasValue)
  {
    System.Nullable<bool> b_1 = global::Module1.GetFingerprintUploader(((FingerprintUploaderHandle*)((byte*)a + 4))).IsUploadNeeded;
    Fingerprint.IFingerprintUploader.FpResponse b = b_1.Value ? Fingerprint.IFingerprintUploader.FpResponse.Yes : Fingerprint.IFingerprintUploader.FpResponse.No;
    return b;
  }
  return Fingerprint.IFingerprintUploader.FpResponse.Unknown;
}
[SecuritySafeCritical]
internal static TormeraComponents.FingerprintUploader GetFingerprintUploader(FingerprintUploaderHandle* a)
{
  nint b = new IntPtr(*((int*)a));
  GCHandle c = ((GCHandle)b);
  return ((TormeraComponents.FingerprintUploader)c.Target);
}
[SecurityCritical]
[DebuggerStepThrough]
internal static FingerprintUploaderHandle* SetFingerprintUploader(FingerprintUploaderHandle* a, TormeraComponents.FingerprintUploader t)
{
  nint b = new IntPtr(*((int*)a));
  GCHandle c = ((GCHandle)b);
  c.Target = t;
  return a;
}
[SecurityCritical]
[DebuggerStepThrough]
internal static void FreeFingerprintUploaderHandle(FingerprintUploaderHandle* a)
{
  nint b = new IntPtr(*((int*)a));
  GCHandle c = ((GCHandle)b);
  c.Free();
  (*((int*)a)) = 0;
}
[SecuritySafeCritical]
[DebuggerStepThrough]
internal static FingerprintUploaderHandle* AllocFingerprintUploaderHandle(FingerprintUploaderHandle* a)
{
  IntPtr b = (IntPtr)GCHandle.Alloc(null);
  (*((int*)a)) = b.ToInt32();
  return a;
}
/// <summary>
/// Returns the raw target without a cast; a handle with no target gives null.
/// </summary>
[SecuritySafeCritical]
internal static object GetPropertiesDictionary(ObjectHandle* a)
{
  nint b = new IntPtr(*((int*)a));
  GCHandle c = ((GCHandle)b);
  return c.Target;
}
/// <summary>
/// Same release as ReleaseHandlerThreadPointer, using the count at offset 4.
/// </summary>
internal static void ReleaseUploaderPointer(boost.SharedPointerBlock* a)
{
  boost.detail.shared_count* b = ((boost.detail.shared_count*)((byte*)a + 4));
  if ((*((int*)b)) != 0)
  {
    global::Module1.ReleaseCountedBase((*((int*)b)));
  }
}
internal static void OnPromptFilterChanged(CEditNegativeFilterDlg* a, CPromptFilterCtl* pSender)
{
  return;
}
internal static CRuntimeClass* GetEditNegativeFilterRuntimeClass()
{
  CRuntimeClass* temp0 = global::Module1.GetDialogRuntimeClass();
  return temp0;
}
internal static void OnDialogDestroy(CDialogWithExceptionHandler* a)
{
  global::Module1.UpdateDialogData((CDialog*)a);
}
/// <summary>
/// Binds eight controls embedded in the dialog to their dialog item ids. UpdateFilterControls reads
/// the same offsets, so the two methods must change together.
/// </summary>
internal static void DoEditNegativeFilterDataExchange(CEditNegativeFilterDlg* a, CDataExchange* pDX)
{
  DDX_Control(pDX, 36018, ((CWnd*)((byte*)a + (int)(176))));
  DDX_Control(pDX, 36017, ((CWnd*)((byte*)a + (int)(304))));
  DDX_Control(pDX, 36021, ((CWnd*)((byte*)a + (int)(432))));
  DDX_Control(pDX, 36022, ((CWnd*)((byte*)a + (int)(560))));
  DDX_Control(pDX, 1, ((CWnd*)((byte*)a + (int)(688))));
  DDX_Control(pDX, 36019, ((CWnd*)((byte*)a + (int)(816))));
  DDX_Control(pDX, 36020, ((CWnd*)((byte*)a + (int)(1080))));
  DDX_Control(pDX, 36002, ((CWnd*)((byte*)a + (int)(1344))));
}
internal static AFX_MSGMAP* GetEditNegativeFilterMessageMap(CEditNegativeFilterDlg* a)
{
  AFX_MSGMAP* temp0 = global::Module1.GetThisMessageMap();
  return temp0;
}
/// <summary>
/// Derives a1 from the controls at offsets 176 and 304: it is 0 when the first answers message 240
/// with 1, otherwise 1 when the second does, and 0 when neither does. The control at 1344 receives
/// a1 and the four at 432, 816, 560 and 1080 receive the opposite value.
/// </summary>
internal static void UpdateFilterControls(CEditNegativeFilterDlg* a)
{
  int a1 = 0;
  // Each embedded control's window handle is read 32 bytes into the control.
  HWND__* a_1 = (HWND__*)(*((int*)((byte*)a + (int)(176) + 32)));
  if (SendMessageW(a_1, 240, 0U, 0) == 1)
  {
    a1 = 0;
  }
  else
  {
    HWND__* a1_1 = (HWND__*)(*((int*)((byte*)a + (int)(304) + 32)));
    if (SendMessageW(a1_1, 240, 0U, 0) == 1)
    {
      a1 = 1;
    }
  }
  global::Module1.SetWindowStyle(((CWnd*)((byte*)a + (int)(1344))), a1);
  CWnd* a_1_1 = (CWnd*)((byte*)a + (int)(432));
  int a_2;
  if (a1 == 0)
  {
    a_2 = 1;
  }
  else
  {
    a_2 = 0;
  }
  global::Module1.SetWindowStyle(a_1_1, a_2);
  CWnd* a_1_1_1 = (CWnd*)((byte*)a + (int)(816));
  int a_2_1;
  if (a1 == 0)
  {
    a_2_1 = 1;
  }
  else
  {
    a_2_1 = 0;
  }
  global::Module1.SetWindowStyle(a_1_1_1, a_2_1);
  CWnd* a_1_1_1_1 = (CWnd*)((byte*)a + (int)(560));
  int a_2_1_1;
  if (a1 == 0)
  {
    a_2_1_1 = 1;
  }
  else
  {
    a_2_1_1 = 0;
  }
  global::Module1.SetWindowStyle(a_1_1_1_1, a_2_1_1);
  CWnd* a_1_1_1_1_1 = (CWnd*)((byte*)a + (int)(1080));
  int a_2_1_1_1;
  if (a1 == 0)
  {
    a_2_1_1_1 = 1;
  }
  else
  {
    a_2_1_1_1 = 0;
  }
  global::Module1.SetWindowStyle(a_1_1_1_1_1, a_2_1_1_1);
  // Only the controls at 816, 1080 and 1344 are invalidated. The final argument 1 asks for their
  // background to be erased before repainting.
  InvalidateRect((HWND__*)(*((int*)((byte*)a + (int)(816) + 32))), null, 1);
  InvalidateRect((HWND__*)(*((int*)((byte*)a + (int)(1080) + 32))), null, 1);
  InvalidateRect((HWND__*)(*((int*)((byte*)a + (int)(1344) + 32))), null, 1);
}
}
