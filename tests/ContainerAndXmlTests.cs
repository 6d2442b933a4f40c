/*
 * Builds the component's native containers by hand in unmanaged memory and checks the Module1
 * routines that work on them: entry and string vectors, the name map (a tree with a sentinel
 * head), a median guess used for sorting entries by Name, and a wide-string hash table. Every
 * layout is written at fixed byte offsets, so each helper here must match the offsets those
 * routines read. Other tests cover the XML form of a subtitle file, the XML property slots, UTF-8
 * conversion and the fingerprint uploader wrapper's yes, no and unknown answers.
 */
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using PPQSubtitleJob;
using TormeraComponents;
using Xunit;
using FpResponse = Fingerprint.IFingerprintUploader.FpResponse;

public unsafe class ContainerAndXmlTests
{
    private static readonly char* NameKey = Str("Name");

    /// <summary>
    /// Gives a null-terminated wide buffer from the component's allocator, two bytes per char plus
    /// the terminator, so "ab" takes 6 bytes. The tests pass the address of such a pointer wherever
    /// a CStringW is wanted.
    /// </summary>
    private static char* Str(string s)
    {
        char* p = (char*)Module1.AllocateMemory((uint)(s.Length + 1) * 2);
        for (int i = 0; i < s.Length; i++)
        {
            p[i] = s[i];
        }
        p[s.Length] = '\0';
        return p;
    }

    private static string Text(void* slot)
    {
        return new string(Module1.GetStringBuffer((ATL.NameBuffer*)slot));
    }

    /// <summary>
    /// Zeroed memory lets vectors start empty, with begin, end and capacity all null.
    /// </summary>
    private static byte* Zeroed(int bytes)
    {
        return (byte*)Module1.calloc(1, (uint)bytes);
    }

    /// <summary>
    /// Node layout: left at +0, parent at +4, right at +8, colour at +12. Byte 13 is cleared for
    /// ordinary nodes; only the head gets 1 afterwards.
    /// </summary>
    private static void Link(byte* node, byte* left, byte* parent, byte* right, byte color)
    {
        *(byte**)node = left;
        *(byte**)(node + 4) = parent;
        *(byte**)(node + 8) = right;
        node[12] = color;
        node[13] = 0;
    }

    private static byte* NewNode(string key, string value)
    {
        // The key pointer goes at +16 and the value pointer at +20.
        byte* node = (byte*)Module1.AllocateNameTreeNodes((std.NameTreeAllocator*)null, 1);
        *(char**)(node + 16) = Str(key);
        *(char**)(node + 20) = Str(value);
        return node;
    }

    /// <summary>A subtitle entry (std::map of CStringW pairs) holding just Name = name.</summary>
    private static void MakeEntry(byte* map, string name)
    {
        // A one-node tree: the node's left, parent and right all point to the head, and the head's
        // left, parent and right (leftmost, root, rightmost) all point to the node. The map holds
        // the head at +0 and the count at +4.
        byte* head = (byte*)Module1.CreateNameTreeHead((std.NameTreeAllocator*)map);
        byte* node = NewNode("Name", name);
        Link(node, head, head, head, 1);
        Link(head, node, node, node, 1);
        head[13] = 1;
        *(byte**)map = head;
        *(int*)(map + 4) = 1;
    }

    private static string NameOf(byte* entry)
    {
        return new string(Module1.FindNameMapValue((std.NameMap*)entry, NameKey));
    }

    private static void FreeEntry(byte* map)
    {
        Module1.EraseNameTreeHead((std.NameTree*)map, (std.NameTreeAllocator*)map);
    }

    [Fact]
    public void EntryVectorGrowingPastItsCapacityKeepsItsElements()
    {
        // Twelve bytes hold begin, end and capacity; each entry is 8 bytes (head pointer and
        // count).
        byte* vector = Zeroed(12);
        byte* value = Zeroed(8);
        for (int i = 0; i < 5; i++)
        {
            MakeEntry(value, "e" + i);
            std.SubtitleEntry* added = Module1.EmplaceEntry((std.SubtitleEntryVector*)vector, (std.SubtitleEntry*)value);
            Assert.True(added == (std.SubtitleEntry*)(*(byte**)vector + i * 8));
            // The source's count drops to 0, so the entry was moved into the vector, not copied.
            Assert.Equal(0, *(int*)(value + 4));
            FreeEntry(value);
        }
        byte* first = *(byte**)vector;
        Assert.Equal(40, (int)(*(byte**)(vector + 4) - first));
        // Capacity reaches 48 bytes, six entries, after five inserts.
        Assert.Equal(48, (int)(*(byte**)(vector + 8) - first));
        for (int i = 0; i < 5; i++)
        {
            Assert.Equal("e" + i, NameOf(first + i * 8));
        }
        Module1.DestroyEntryVector((std.SubtitleEntryVector*)vector);
        Assert.Equal(0, *(int*)vector);
    }

    [Fact]
    public void StringVectorGrowingPastItsCapacityCopiesEachString()
    {
        byte* vector = Zeroed(12);
        char* source = null;
        for (int i = 0; i < 5; i++)
        {
            source = Str("s" + i);
            ATL.CStringW* added = Module1.EmplaceString((std.StringVector*)vector, (ATL.CStringW*)&source);
            // The stored pointer differs from the source, so the string was copied and the source
            // can be freed.
            Assert.NotEqual((int)source, *(int*)added);
            Module1.FreeMemory(source);
        }
        byte* first = *(byte**)vector;
        Assert.Equal(20, (int)(*(byte**)(vector + 4) - first));
        for (int i = 0; i < 5; i++)
        {
            Assert.Equal("s" + i, Text(first + i * 4));
        }
        Module1.DestroyStringVector((std.StringVector*)vector);
        Assert.Equal(0, *(int*)vector);
    }

    [Fact]
    public void ClearNameMapLeavesAnEmptyHead()
    {
        byte* map = Zeroed(8);
        byte* head = (byte*)Module1.CreateNameTreeHead((std.NameTreeAllocator*)map);
        byte* a = NewNode("a", "1");
        byte* b = NewNode("b", "2");
        byte* c = NewNode("c", "3");
        // b is the root with a on its left and c on its right; the children are coloured 0 and the
        // root 1. The head points to a as leftmost, b as root and c as rightmost.
        Link(b, a, head, c, 1);
        Link(a, head, b, head, 0);
        Link(c, head, b, head, 0);
        Link(head, a, b, c, 1);
        head[13] = 1;
        *(byte**)map = head;
        *(int*)(map + 4) = 3;

        Module1.ClearNameMap((std.NameMap*)map);

        // Clearing keeps the same head, points its three links back at itself and sets the count
        // to 0.
        Assert.True(*(byte**)map == head);
        Assert.True(*(byte**)head == head && *(byte**)(head + 4) == head && *(byte**)(head + 8) == head);
        Assert.Equal(0, *(int*)(map + 4));
        FreeEntry(map);
    }

    [Fact]
    public void SubtitleFileXmlRoundTrip()
    {
        var serializer = new XmlSerializer(typeof(SubtitleFile));
        var file = new SubtitleFile { Name = "Movie", FilePath = "c:\\m.srt", Language = "de", SubtitleType = SubtitleFile.SubtitleTypes.Downloaded, Text = "Hallo" };
        var writer = new StringWriter();
        serializer.Serialize(writer, file);
        string xml = writer.ToString();
        // Name, Language and SubtitleType become attributes, while Text becomes a child element.
        Assert.Contains("Name=\"Movie\"", xml);
        Assert.Contains("Language=\"de\"", xml);
        Assert.Contains("SubtitleType=\"Downloaded\"", xml);
        Assert.Contains("<Text>Hallo</Text>", xml);

        var back = (SubtitleFile)serializer.Deserialize(new StringReader(xml));
        Assert.Equal(("Movie", "c:\\m.srt", "de", SubtitleFile.SubtitleTypes.Downloaded, "Hallo"), (back.Name, back.FilePath, back.Language, back.SubtitleType, back.Text));

        var bare = (SubtitleFile)serializer.Deserialize(new StringReader("<SubtitleFile Name=\"x\" />"));
        // A missing SubtitleType attribute reads back as Unknown.
        Assert.Equal(SubtitleFile.SubtitleTypes.Unknown, bare.SubtitleType);
    }

    [Fact]
    public void XmlPropertiesKeepEachValueInItsOwnSlot()
    {
        var properties = (CXMLExpImpProperties*)Zeroed(24);
        char* value = Str("1.0");
        // Each setter reads the string through the address of the pointer. Reading every value
        // back checks that no two properties share a slot.
        Module1.SetVersion(properties, (ATL.FixedSizeHandle*)&value);
        value = Str("Name");
        Module1.SetName(properties, (ATL.FixedSizeHandle*)&value);
        value = Str("Me");
        Module1.SetCreatedBy(properties, (ATL.FixedSizeHandle*)&value);
        value = Str("Filter");
        Module1.SetContentType(properties, (ATL.FixedSizeHandle*)&value);
        value = Str("Short");
        Module1.SetShortDescription(properties, (ATL.FixedSizeHandle*)&value);
        Module1.FreeMemory(value);

        Assert.Equal("1.0", Text(Module1.GetVersion(properties)));
        Assert.Equal("Name", Text(Module1.GetName(properties)));
        Assert.Equal("Me", Text(Module1.GetCreatedBy(properties)));
        Assert.Equal("Filter", Text(Module1.GetContentType(properties)));
        Assert.Equal("Short", Text(Module1.GetShortDescription(properties)));
    }

    [Fact]
    public void Utf8ConversionsRoundTrip()
    {
        sbyte* utf8;
        Assert.Equal(0u, Module1.ConvertWideToUtf8(null, Str("ab€"), &utf8));
        // Two ASCII bytes plus the three bytes of the euro sign, then the terminator.
        Assert.Equal(new byte[] { 0x61, 0x62, 0xE2, 0x82, 0xAC, 0 }, new[] { utf8[0], utf8[1], utf8[2], utf8[3], utf8[4], utf8[5] }.Select(x => (byte)x));
        char* wide;
        Assert.Equal(0u, Module1.ConvertUtf8ToWide(null, (byte*)utf8, &wide));
        Assert.Equal("ab€", new string(wide));

        // Three euro signs need 10 bytes, more than the first guess of 7: the retry path.
        Assert.Equal(0u, Module1.ConvertWideToUtf8(null, Str("€€€"), &utf8));
        // Nine bytes for three euro signs, followed by the terminator at index 9.
        Assert.Equal("€€€", System.Text.Encoding.UTF8.GetString((byte*)utf8, 9));
        Assert.Equal(0, utf8[9]);
    }

    [Fact]
    public void UploaderWrapperAnswersYesNoAndUnknown()
    {
        byte* wrapper = Zeroed(8);
        // The uploader handle lives at +4 of the wrapper.
        var handle = (FingerprintUploaderHandle*)(wrapper + 4);
        Module1.AllocFingerprintUploaderHandle(handle);
        var uploader = new FingerprintUploader();
        uploader.CodecsToUpload.Add("flac");
        uploader.CodecsToSkip.Add("mp3");
        Module1.SetFingerprintUploader(handle, uploader);
        // Before any question is asked, the answer is Unknown.
        Assert.Equal(FpResponse.Unknown, Module1.GetUploadResponse((CFingerprintUploaderWrapper*)wrapper));

        var answers = new System.Collections.Generic.List<FpResponse>();
        foreach (string codec in new[] { "FLAC", "mp3", "ogg" })
        {
            char* name = Str(codec);
            Module1.AskIfUploadIsNeeded((CFingerprintUploaderWrapper*)wrapper, (ATL.FixedSizeHandle*)&name);
            answers.Add(Module1.GetUploadResponse((CFingerprintUploaderWrapper*)wrapper));
        }
        // "FLAC" matches "flac" on the upload list, so the match ignores case. "mp3" is on the
        // skip list. "ogg" is on neither list, so it stays Unknown.
        Assert.Equal(new[] { FpResponse.Yes, FpResponse.No, FpResponse.Unknown }, answers.ToArray());
        Module1.FreeFingerprintUploaderHandle(handle);
    }

    private static byte* Entries(int count)
    {
        // Every entry starts with Name "50", so only the named positions take part in ordering.
        byte* entries = Zeroed(count * 8);
        for (int i = 0; i < count; i++)
        {
            MakeEntry(entries + i * 8, "50");
        }
        return entries;
    }

    private static void SetName(byte* entries, int index, string name)
    {
        FreeEntry(entries + index * 8);
        MakeEntry(entries + index * 8, name);
    }

    private static void GuessMedian(byte* entries, int count)
    {
        PPQSubtitleJob.Interop.SubtitleSortPredicate byName;
        *(char**)&byName = NameKey;
        // Passes the first entry, the middle one (count / 2) and the last one.
        Module1.GuessMedian((std.SubtitleEntry*)entries, (std.SubtitleEntry*)(entries + count / 2 * 8), (std.SubtitleEntry*)(entries + (count - 1) * 8), byName);
    }

    [Fact]
    public void LongRangeTakesTheNinePointMedian()
    {
        // Span 41: step 5, double step 10, _Mid at 21.
        byte* entries = Entries(42);
        string[] names = { "10", "30", "20", "40", "60", "45", "70", "90", "80" };
        int[] at = { 0, 5, 10, 16, 21, 26, 31, 36, 41 };
        for (int i = 0; i < 9; i++)
        {
            SetName(entries, at[i], names[i]);
        }
        GuessMedian(entries, 42);
        Assert.Equal(new[] { "10", "20", "30", "40", "45", "60", "70", "80", "90" }, System.Array.ConvertAll(at, i => NameOf(entries + i * 8)));
        for (int i = 0; i < 42; i++)
        {
            FreeEntry(entries + i * 8);
        }
    }

    [Fact]
    public void ShortRangeTakesThePlainMedian()
    {
        // Span 40 is not over 40: only first, middle (20) and last are ordered.
        byte* entries = Entries(41);
        // Only positions 0, 20 and 40 are ordered. Their values 30, 10 and 20 become 10, 20 and
        // 30, while position 5 keeps "00", which shows the nine-point path was not taken.
        SetName(entries, 0, "30");
        SetName(entries, 5, "00");
        SetName(entries, 20, "10");
        SetName(entries, 40, "20");
        GuessMedian(entries, 41);
        Assert.Equal(new[] { "10", "00", "20", "30" }, System.Array.ConvertAll(new[] { 0, 5, 20, 40 }, i => NameOf(entries + i * 8)));
        for (int i = 0; i < 41; i++)
        {
            FreeEntry(entries + i * 8);
        }
    }

    [Fact]
    public void WideStringHashStartsAtTheOffsetBasisAndReadsEitherBuffer()
    {
        // Hashing zero bytes returns the FNV offset basis unchanged.
        Assert.Equal(2166136261u, Module1.HashWideChars(null, 0));
        // wstring layout: a 16-byte buffer, size at +16 and capacity at +20. Capacity 7 keeps the
        // text inline, while capacity 8 makes +0 a heap pointer.
        byte* inline = Zeroed(24);
        *(char*)inline = 'a';
        *(int*)(inline + 16) = 1;
        *(int*)(inline + 20) = 7;
        byte* onHeap = Zeroed(24);
        *(char**)onHeap = Str("a");
        *(int*)(onHeap + 16) = 1;
        *(int*)(onHeap + 20) = 8;
        // FNV-1a over the bytes 0x61, 0x00.
        uint expected = unchecked(((2166136261u ^ 0x61) * 16777619u) * 16777619u);
        Assert.Equal(expected, Module1.HashWideString(null, (std.WideString*)inline));
        Assert.Equal(expected, Module1.HashWideString(null, (std.WideString*)onHeap));
        Assert.True(Module1.WideStringEquals((std.WideString*)inline, (std.WideString*)onHeap));
        *(int*)(inline + 16) = 0;
        // The same buffer with size 0 no longer equals "a".
        Assert.False(Module1.WideStringEquals((std.WideString*)inline, (std.WideString*)onHeap));
    }

    [Fact]
    public void HashTableInsertKeepsBucketBoundsAndAsksForRehashPastTheLoadFactor()
    {
        // Table layout: max load factor (float) at +0, list head at +4, size at +8, bucket array
        // at +12, mask at +24 and bucket count at +28. Each bucket is a pair of lower and upper
        // node pointers, so 8 buckets take 16 slots.
        byte* table = Zeroed(32);
        byte* head = Zeroed(32);
        *(byte**)head = head;
        *(byte**)(head + 4) = head;
        byte** buckets = (byte**)Zeroed(64);
        for (int i = 0; i < 16; i++)
        {
            buckets[i] = head;
        }
        *(float*)table = 1.0f;
        *(byte**)(table + 4) = head;
        *(byte***)(table + 12) = buckets;
        *(int*)(table + 24) = 7;
        *(int*)(table + 28) = 8;
        byte* n1 = Zeroed(32);
        byte* n2 = Zeroed(32);
        byte* n3 = Zeroed(32);
        // Hash 11 & mask 7 gives bucket 3, slots 6 and 7. Inserting n1 before the head makes it
        // both bounds of that bucket.
        Module1.InsertHashNode((std.WideStringHash*)table, 11, (std.WideStringListNode*)head, (std.WideStringListNode*)n1);
        Assert.True(buckets[6] == n1 && buckets[7] == n1);
        // Inserting n2 before n1 with the same bucket moves only the lower bound.
        Module1.InsertHashNode((std.WideStringHash*)table, 3, (std.WideStringListNode*)n1, (std.WideStringListNode*)n2);
        Assert.True(buckets[6] == n2 && buckets[7] == n1);
        // Inserting n3 before the head appends it after n1, so only the upper bound moves.
        Module1.InsertHashNode((std.WideStringHash*)table, 3, (std.WideStringListNode*)head, (std.WideStringListNode*)n3);
        Assert.True(buckets[6] == n2 && buckets[7] == n3);
        // Nodes keep next at +0 and prev at +4, so the list reads n2, n1, n3, head.
        Assert.True(*(byte**)n2 == n1 && *(byte**)n1 == n3 && *(byte**)n3 == head && *(byte**)(head + 4) == n3);
        Assert.Equal(3, *(int*)(table + 8));

        *(int*)(table + 8) = 7;
        // Seven entries over eight buckets stay under load factor 1.0. Eight entries ask for a
        // rehash.
        Assert.False(Module1.NeedsRehash((std.WideStringHash*)table));
        *(int*)(table + 8) = 8;
        Assert.True(Module1.NeedsRehash((std.WideStringHash*)table));
    }
}
