/*
 * Tests low-level native helpers in Module1 by building their memory layouts by hand: wide-string
 * buffers with a fixed inline part, ANSI and UTF-8 conversions, mapping of error codes to
 * exceptions, aligned allocations, vector, tree-node and narrow-string layouts, and shared-pointer
 * counts. Blocks come from Module1.calloc or AllocateMemory and are filled at byte offsets, with
 * pointers stored as 32-bit words, so the layouts assume a 32-bit process. A custom code page,
 * registered in the static constructor, makes a conversion need more room than its first guess.
 */
using System;
using System.Text;
using Xunit;

/// <summary>The heap, kernel32 conversion, string and container helpers, through the code that calls them.</summary>
public unsafe class LowLevelTests
{
    /// <summary>Code page 50999: every byte becomes two chars, so a first guess of one char per byte is too small.</summary>
    private sealed class DoublingEncoding : Encoding
    {
        /// <summary>
        /// Registered under code page 50999, which DoublingProvider maps to this class.
        /// </summary>
        public DoublingEncoding() : base(50999) { }
        public override int GetByteCount(char[] chars, int index, int count) => count / 2;
        public override int GetBytes(char[] chars, int charIndex, int charCount, byte[] bytes, int byteIndex)
        {
            for (int i = 0; i < charCount / 2; i++) bytes[byteIndex + i] = (byte)chars[charIndex + 2 * i];
            return charCount / 2;
        }
        /// <summary>
        /// Decoding writes each byte twice, so 100 bytes give 200 chars; encoding keeps every
        /// second char.
        /// </summary>
        public override int GetCharCount(byte[] bytes, int index, int count) => count * 2;
        public override int GetChars(byte[] bytes, int byteIndex, int byteCount, char[] chars, int charIndex)
        {
            for (int i = 0; i < byteCount; i++) chars[charIndex + 2 * i] = chars[charIndex + 2 * i + 1] = (char)bytes[byteIndex + i];
            return byteCount * 2;
        }
        public override int GetMaxByteCount(int charCount) => charCount;
        public override int GetMaxCharCount(int byteCount) => byteCount * 2;
    }

    private sealed class DoublingProvider : EncodingProvider
    {
        /// <summary>
        /// Returns null for every other code page and for all names, which leaves those to the
        /// other providers.
        /// </summary>
        public override Encoding GetEncoding(int codepage) => codepage == 50999 ? new DoublingEncoding() : null;
        public override Encoding GetEncoding(string name) => null;
    }

    static LowLevelTests()
    {
        // Registering in the static constructor makes the code page available before any test in
        // the class runs.
        Encoding.RegisterProvider(new DoublingProvider());
    }

    private static char* NativeText(string text)
    {
        // calloc zeroes the buffer, so the extra char is the terminator. Callers free the buffer
        // with Module1.free.
        char* buffer = (char*)Module1.calloc((uint)text.Length + 1, 2);
        for (int i = 0; i < text.Length; i++) buffer[i] = text[i];
        return buffer;
    }

    [Fact]
    public void AllocateWideBufferMovesFromTheFixedBufferToTheHeapAndBack()
    {
        // 260 bytes: a 4-byte pointer followed by a 256-byte fixed buffer of 128 wide chars. The
        // pointer starts out at the fixed buffer.
        byte* block = (byte*)Module1.calloc(1, 260);
        char** pp = (char**)block;
        char* fixedBuffer = (char*)(block + 4);
        *pp = fixedBuffer;
        // 200 chars exceed the 128 that fit, so the buffer moves to the heap.
        Module1.AllocateWideBuffer(pp, 200, fixedBuffer, 128);
        Assert.True(*pp != fixedBuffer);
        for (int i = 0; i < 10; i++) (*pp)[i] = 'x';
        // Growing to 400 keeps the first 10 chars and leaves the new part zeroed.
        Module1.AllocateWideBuffer(pp, 400, fixedBuffer, 128);
        Assert.Equal(new string('x', 10) + new string('\0', 390), new string(*pp, 0, 400));
        // 50 chars fit again, so the pointer returns to the fixed buffer.
        Module1.AllocateWideBuffer(pp, 50, fixedBuffer, 128);
        Assert.True(*pp == fixedBuffer);
        Exception e = Assert.ThrowsAny<Exception>(() => Module1.AllocateWideBuffer(pp, -1, fixedBuffer, 128));
        // -2147024809 is 0x80070057, the same HRESULT the AssignFromAnsi test expects.
        Assert.Equal(-2147024809, e.HResult);
        Module1.free(block);
    }

    [Fact]
    public void AssignFromAnsiRetriesWithTheRequiredSizeAfterError122()
    {
        // As the conversion class's constructor leaves it: pointing at its own fixed buffer.
        byte* block = (byte*)Module1.calloc(1, 260);
        *(byte**)block = block + 4;
        // Under code page 50999, these 100 ANSI bytes decode to 200 chars, more than the 128-char
        // fixed buffer holds.
        byte[] source = Encoding.ASCII.GetBytes(new string('a', 100) + "\0");
        fixed (byte* psz = source)
        {
            Module1.AssignFromAnsi((ATL.WideStringBuffer*)block, (sbyte*)psz, 50999);
            Assert.Equal(new string('a', 200), new string(*(char**)block));
            // Freeing the buffer and resetting the pointer puts the block back in its first state
            // before the next call.
            Module1.FreeStringBuffer((ATL.WideStringBuffer*)block);
            *(byte**)block = block + 4;
            // An unknown code page fails with error 87, which is thrown as its HRESULT.
            sbyte* text = (sbyte*)psz;
            Exception e = Assert.ThrowsAny<Exception>(() => Module1.AssignFromAnsi((ATL.WideStringBuffer*)block, text, 12345));
            Assert.Equal(unchecked((int)0x80070057), e.HResult);
        }
        byte[] shortSource = { 0x68, 0xC3, 0xA9, 0 };
        fixed (byte* psz = shortSource)
        {
            *(byte**)block = block + 4;
            // Three UTF-8 bytes decode to two chars, which fit, so the result stays in the fixed
            // buffer.
            Module1.AssignFromAnsi((ATL.WideStringBuffer*)block, (sbyte*)psz, 65001);
            Assert.True(*(char**)block == (char*)(block + 4));
            Assert.Equal("h\u00e9", new string(*(char**)block));
        }
        Module1.free(block);
    }

    [Fact]
    public void ThrowLastErrorMapsWin32CodesAndPassesHResultsThrough()
    {
        // A plain Win32 code of 5 comes out as 0x80070005.
        Module1.SetLastError(5);
        Exception e = Assert.ThrowsAny<Exception>(() => Module1.ThrowLastError());
        Assert.Equal(unchecked((int)0x80070005), e.HResult);
        // A value that is already an HRESULT is kept as is; as the assertion shows, 0x8007000E
        // surfaces as OutOfMemoryException.
        Module1.SetLastError(0x8007000E);
        Assert.ThrowsAny<OutOfMemoryException>(() => Module1.ThrowLastError());
    }

    [Fact]
    public void Utf8ConversionsRetryWhenTheFirstGuessIsTooSmall()
    {
        // Two euro signs need 7 bytes with the terminator, more than the first guess of 5.
        char* wide = NativeText("\u20ac\u20ac");
        sbyte* utf8;
        // Each euro sign takes three UTF-8 bytes, so the result has 6 bytes plus the terminator
        // checked below.
        Assert.Equal(0u, Module1.ConvertWideToUtf8(null, wide, &utf8));
        Assert.Equal("\u20ac\u20ac", new string(utf8, 0, 6, Encoding.UTF8));
        Assert.Equal(0, utf8[6]);
        char* back;
        // Converting back restores the two chars. Both results are freed with ReleaseMemory, not
        // free.
        Assert.Equal(0u, Module1.ConvertUtf8ToWide(null, (byte*)utf8, &back));
        Assert.Equal("\u20ac\u20ac", new string(back));
        Module1.ReleaseMemory(utf8);
        Module1.ReleaseMemory(back);
        Module1.free(wide);
    }

    [Fact]
    public void LargeArraysTakeTheAlignedPathAndLimitsThrow()
    {
        // 200 elements take the aligned path, so the pointer is a multiple of 32 and the word just
        // below it holds the raw allocation.
        void* nodes = Module1.AllocateNodeArray(null, 200);
        Assert.Equal(0u, (uint)nodes % 32);
        uint raw = ((uint*)nodes)[-1];
        uint size = 4800;
        // Turns the aligned pointer and size back into the raw pointer and a size 35 bytes larger:
        // 4835 for 4800.
        Module1.AdjustAlignedPointer(&nodes, &size);
        Assert.Equal(raw, (uint)nodes);
        Assert.Equal(4835u, size);
        Module1.FreeMemory(nodes);
        // A block that did not come from the aligned path is refused.
        uint* plain = (uint*)Module1.AllocateMemory(64);
        // plain[4], the word just below fake, holds plain + 64 rather than a raw pointer from the
        // aligned path, and the call rejects it with ArgumentException.
        plain[4] = (uint)plain + 64;
        void* fake = plain + 5;
        Assert.Throws<ArgumentException>(() => { void* p = fake; uint n = 64; Module1.AdjustAlignedPointer(&p, &n); });
        Module1.FreeMemory(plain);
        // Too many elements and a byte count close to 2^32 both throw ArgumentOutOfRangeException.
        Assert.Throws<ArgumentOutOfRangeException>(() => Module1.AllocateNodeArray(null, 178956971));
        Assert.Throws<ArgumentOutOfRangeException>(() => Module1.AllocateAligned(0xFFFFFFF0u));
    }

    [Fact]
    public void DisposeNodeMapFreesAnAlignedStorageAndEmptiesTheVector()
    {
        int* vector = stackalloc int[3];
        // 2000 entries. The three words are the start, the end after 10 used entries and the end
        // of the storage.
        ATL.FixedSizeHandle** first = Module1.AllocateStringArray(null, 2000);
        vector[0] = (int)first;
        vector[1] = (int)(first + 10);
        vector[2] = (int)(first + 2000);
        Module1.DisposeNodeMap((std.StringVector*)vector);
        // All three words are zero after the storage is freed.
        Assert.Equal(new[] { 0, 0, 0 }, new[] { vector[0], vector[1], vector[2] });
    }

    [Fact]
    public void TreeKeysCompareOrdinallyAndCaseSensitively()
    {
        // A 24-byte node with its key pointer at +16.
        byte* node = (byte*)Module1.calloc(1, 24);
        *(char**)(node + 16) = NativeText("b");
        Func<string, bool> below = key =>
        {
            char* text = NativeText(key);
            bool result = Module1.IsKeyBelowNode(null, (std.StringTreeNode*)node, (ATL.FixedSizeHandle*)&text);
            Module1.free(text);
            return result;
        };
        // The call returns true when the key is at or above "b" in ordinal order. "B" counts as
        // below, because uppercase letters have lower code points.
        Assert.False(below("a"));
        Assert.True(below("b"));
        Assert.True(below("c"));
        Assert.False(below("B"));
        *(node + 13) = 1;
        Assert.False(below("c"));
        Module1.free(*(char**)(node + 16));
        Module1.free(node);
    }

    [Fact]
    public void NarrowStringsCompareBytewiseUnsignedInlineAndOnTheHeap()
    {
        // A 24-byte narrow string: up to 15 chars inline at the start, the length at +16 and the
        // capacity at +20.
        byte* s = (byte*)Module1.calloc(1, 24);
        s[0] = (byte)'a'; s[1] = (byte)'b'; s[2] = (byte)'c';
        *(int*)(s + 16) = 3;
        *(int*)(s + 20) = 15;
        Func<byte[], bool> less = right => { fixed (byte* r = right) return Module1.IsLess((std.NarrowString*)s, (sbyte*)r); };
        // abd is greater, an equal abc is not less, the shorter ab is smaller, and abca is greater
        // because abc is its prefix.
        Assert.True(less(new byte[] { 97, 98, 100, 0 }));
        Assert.False(less(new byte[] { 97, 98, 99, 0 }));
        Assert.False(less(new byte[] { 97, 98, 0 }));
        Assert.True(less(new byte[] { 97, 98, 99, 97, 0 }));
        // 0xE9 compares as 233, above 'a', so bytes are compared unsigned.
        Assert.True(less(new byte[] { 0xE9, 0 }));
        byte* heap = (byte*)Module1.calloc(1, 32);
        heap[0] = 0xE9;
        *(byte**)s = heap;
        *(int*)(s + 16) = 1;
        *(int*)(s + 20) = 31;
        // The heap text 0xE9 is not below "a".
        Assert.False(less(new byte[] { 97, 0 }));
        Module1.free(heap);
        Module1.free(s);
    }

    /// <summary>
    /// Static, because the callbacks are plain function pointers; both counts are reset before use.
    /// </summary>
    private static int disposed;
    private static int destroyed;

    private static void CountDispose(void* counted) { disposed++; }

    /// <summary>
    /// Also frees the counted block, so the test must not read the block once this has run.
    /// </summary>
    private static void CountDestroy(void* counted) { destroyed++; Module1.free(counted); }

    [Fact]
    public void SharedPointersDisposeOnTheLastOwnerAndDestroyOnTheLastWeakReference()
    {
        // Slots 1 and 2 hold the dispose and destroy callbacks; slot 0 is not used here.
        void** vtable = stackalloc void*[3];
        vtable[1] = (delegate*<void*, void>)&CountDispose;
        vtable[2] = (delegate*<void*, void>)&CountDestroy;
        int* counted = (int*)Module1.AllocateMemory(16);
        // Counted block: the vtable pointer, a use count of 2 and a weak count of 1.
        counted[0] = (int)vtable;
        counted[1] = 2;
        counted[2] = 1;
        int* pointer = stackalloc int[2];
        // The shared pointer's second word points at the counted block.
        pointer[1] = (int)counted;
        disposed = destroyed = 0;
        // The first destruct drops the use count to 1 and calls nothing.
        Module1.SharedPtr_Destruct((boost.shared_ptr*)pointer);
        Assert.Equal(new[] { 1, 0, 0 }, new[] { counted[1], disposed, destroyed });
        // The second drops the use count to zero, so dispose runs; then the weak count reaches
        // zero, and destroy runs and frees the block.
        Module1.SharedPtr_Destruct((boost.shared_ptr*)pointer);
        Assert.Equal(new[] { 1, 1 }, new[] { disposed, destroyed });
    }
}
