/*
 * Drives the negative filter's item, the ItemBuffer archive round trip and both filter dialogs
 * through Module1's exported functions, reading results straight out of object memory at fixed
 * byte offsets. A dialog control's window handle is found at its offset plus 32, and
 * FindStandInWindow maps that handle to an object exposing row states, row texts, check state and
 * timers. OpenDialog builds a three-item list and dispatches posted messages before returning, and
 * Close destroys the dialog first and then the list.
 */
using System.IO;
using Xunit;
using NFT = CNegativeFilterItem.eNegatifeFilterType;

/// <summary>The negative filter's items, archive and both dialogs, driven through their own handlers on the stand-in windows.</summary>
public unsafe class NegativeFilterTests
{
    /// <summary>
    /// Copies the string into a zero-terminated UTF-16 buffer of (length + 1) * 2 bytes, so "abc"
    /// takes 8 bytes.
    /// </summary>
    private static char* Text(string text)
    {
        char* chars = (char*)Module1.AllocateMemory((uint)(text.Length + 1) * 2u);
        for (int i = 0; i < text.Length; i++) chars[i] = text[i];
        chars[text.Length] = '\0';
        return chars;
    }

    /// <summary>
    /// The name buffer sits 4 bytes into the item, right after the packed type word read as
    /// *(int*)item.
    /// </summary>
    private static string Name(CNegativeFilterItem* item) => new string(Module1.GetStringBuffer((ATL.NameBuffer*)((byte*)item + 4)));

    /// <summary>
    /// The dialog's own handle is at offset 32 and a control at offset N keeps its handle at N +
    /// 32.
    /// </summary>
    private static StandInWindow Control(void* dialog, int offset) => Module1.FindStandInWindow(*(HWND__**)((byte*)dialog + offset + 32));

    /// <summary>
    /// 245 is the Win32 BM_CLICK message, so the control's own click handler runs.
    /// </summary>
    private static int Click(void* dialog, int offset) => Module1.SendMessageW(*(HWND__**)((byte*)dialog + offset + 32), 245u, 0u, 0);

    private static bool Enabled(void* dialog, int offset) => Module1.IsWindowEnabled(*(HWND__**)((byte*)dialog + offset + 32)) != 0;

    /// <summary>A filter list of A, B and C with its dialog, the posted load already handled.</summary>
    private static CNegativeFilterDlg* OpenDialog(out int list, out CNegativeFilterItem*[] items)
    {
        list = Module1.FilterList_Create();
        items = new CNegativeFilterItem*[3];
        for (int i = 0; i < 3; i++)
        {
            items[i] = Module1.CNegativeFilterItem_Create(Text(((char)('A' + i)).ToString()));
            Module1.FilterList_Add(list, items[i]);
        }
        CNegativeFilterDlg* dialog = Module1.CNegativeFilterDlg_Create(list, null);
        Module1.DispatchPostedMessages();
        return dialog;
    }

    private static void Close(CNegativeFilterDlg* dialog, int list)
    {
        Module1.CNegativeFilterDlg_Destroy(dialog);
        Module1.FilterList_Destroy(list);
    }

    [Fact]
    public void FilterTypesArePackedIntoTheWord()
    {
        CNegativeFilterItem* item = Module1.CNegativeFilterItem_Create(Text("x"));
        // Each call rewrites the item's first int, and the test checks that whole word after every
        // step rather than the types one by one.
        Module1.SetFilterType(item, NFT.nftManual, 0);
        Assert.Equal(0x20001, *(int*)item);
        Module1.SetFilterType(item, NFT.nftAutomatic, CNegativeFilterItem.eManualFilterType.mftCustom);
        Assert.Equal(0x30001, *(int*)item);
        Module1.SetNegativeType(item, NFT.nftManual);
        Assert.Equal(0x10000, *(int*)item);
        Module1.CNegativeFilterItem_Destroy(item);
    }

    [Fact]
    public void AFolderIsKeptOnceAndOnlyAListedOneIsRemoved()
    {
        CNegativeFilterItem* item = Module1.CNegativeFilterItem_Create(Text("x"));
        // A fresh item refuses folders until it is made automatic. After that an exact repeat is
        // refused but a path differing only in case is kept, so the match is case-sensitive.
        Assert.False(Module1.TryAddFolder(item, Text(@"C:\Music")));
        Module1.SetFilterType(item, NFT.nftAutomatic, 0);
        Assert.True(Module1.TryAddFolder(item, Text(@"C:\Music")));
        Assert.False(Module1.TryAddFolder(item, Text(@"C:\Music")));
        Assert.True(Module1.TryAddFolder(item, Text(@"C:\music")));
        // The folder count is at byte 16 and the pointer to the path array at byte 12. After
        // C:\Music is removed, C:\music is the first entry.
        Assert.Equal(2, *(int*)((byte*)item + 16));
        Assert.False(Module1.TryRemoveFolder(item, Text(@"D:\Other")));
        Assert.True(Module1.TryRemoveFolder(item, Text(@"C:\Music")));
        Assert.Equal(1, *(int*)((byte*)item + 16));
        Assert.Equal(@"C:\music", new string(**(char***)((byte*)item + 12)));
        Module1.CNegativeFilterItem_Destroy(item);
    }

    [Fact]
    public void ItemsStoredToAnArchiveLoadBackAndAShortArchiveThrows()
    {
        // ItemBuffer is 20 zeroed bytes with its data pointer at byte 4 and its count at byte 8;
        // three ints are filled with 0x1000, 0x1010 and 0x1020.
        ItemBuffer* items = (ItemBuffer*)Module1.calloc(1u, 20u);
        Module1.SetItemBufferSize(items, 3, -1);
        for (int i = 0; i < 3; i++) (*(int**)((byte*)items + 4))[i] = 0x1000 + i * 16;
        MemoryStream stored = new MemoryStream();
        // One 32-byte CArchive block is reused for every pass: mode 0 stores into the stream and
        // mode 1 loads from it, and Serialize follows that mode.
        CArchive* archive = (CArchive*)Module1.calloc(1u, 32u);
        Module1.CArchive_Construct(archive, stored, 0u);
        Module1.Serialize(items, archive);
        Module1.CArchive_Destruct(archive);

        ItemBuffer* loaded = (ItemBuffer*)Module1.calloc(1u, 20u);
        Module1.CArchive_Construct(archive, new MemoryStream(stored.ToArray()), 1u);
        Module1.Serialize(loaded, archive);
        Module1.CArchive_Destruct(archive);
        Assert.Equal(3, *(int*)((byte*)loaded + 8));
        for (int i = 0; i < 3; i++) Assert.Equal(0x1000 + i * 16, (*(int**)((byte*)loaded + 4))[i]);

        ItemBuffer* copy = (ItemBuffer*)Module1.calloc(1u, 20u);
        Module1.CopyFrom(copy, loaded);
        Assert.Equal(0x1020, (*(int**)((byte*)copy + 4))[2]);

        byte[] bytes = stored.ToArray();
        // With the stored bytes cut short by two, the load runs out of data and throws
        // CArchiveException with cause 3.
        Module1.CArchive_Construct(archive, new MemoryStream(bytes, 0, bytes.Length - 2), 1u);
        CArchiveException thrown = Assert.Throws<CArchiveException>(() => Module1.Serialize(loaded, archive));
        Assert.Equal(3, thrown.m_cause);
        Module1.CArchive_Destruct(archive);
    }

    [Fact]
    public void TheAutomaticBoxSetsTheCurrentFilterAndUncheckingInUseOnlyRefills()
    {
        int list;
        CNegativeFilterItem*[] items;
        CNegativeFilterDlg* dialog = OpenDialog(out list, out items);
        Module1.FilterList_SetAutomatic(list, (int)items[2], 1);
        Module1.FilterList_SetCurrent(list, (int)items[1]);
        Module1.FilterList_Load(list);
        Module1.DispatchPostedMessages();
        Assert.True(Enabled(dialog, 2208));
        // An index of -1 applies to every row, so state bits 3 are cleared on the whole 2080 list
        // and any state seen afterwards comes from the click.
        Module1.CListCtrl_SetItemState((CListCtrl*)((byte*)dialog + 2080), -1, 0u, 3u);

        // With the int at 2472 still 0, the click sets B's word to 0x10000 and marks its row in
        // the 2080 list with state 3. The 544 list stays unmarked and B stays current.
        Click(dialog, 2208);
        Assert.Equal(0x10000, *(int*)items[1]);
        Assert.Equal(new uint[] { 0, 3, 0 }, Control(dialog, 2080).RowStates.ToArray());
        Assert.Equal(new uint[] { 0, 0, 0 }, Control(dialog, 544).RowStates.ToArray());
        Assert.Equal((int)items[1], Module1.FilterList_GetCurrent(list));
        Assert.Equal(1, Control(dialog, 2208).Check);

        *(int*)((byte*)dialog + 2472) = 1;
        // With that int set to 1, the same click clears B's word to 0 and refills both lists with
        // only C, then disables the control.
        Click(dialog, 2208);
        Assert.Equal(0, *(int*)items[1]);
        Assert.Equal(new[] { "C" }, Control(dialog, 2080).RowTexts.ToArray());
        Assert.Equal(new[] { "C" }, Control(dialog, 544).RowTexts.ToArray());
        Assert.False(Enabled(dialog, 2208));
        Close(dialog, list);
    }

    [Fact]
    public void CtrlASelectsTheFocusedListButNeverTheResultListAndEnterIsSwallowed()
    {
        int list;
        CNegativeFilterItem*[] items;
        CNegativeFilterDlg* dialog = OpenDialog(out list, out items);
        Module1.ShowWindow(*(HWND__**)((byte*)dialog + 32), 5);
        // Seven ints match a 32-bit MSG: handle, message, wParam and the rest. 256 is WM_KEYDOWN
        // and 65 the A key, while keybd_event holds Ctrl (17) down until flag 2 releases it.
        int* msg = stackalloc int[7];
        msg[1] = 256;
        msg[2] = 65;
        Module1.keybd_event(17, 0, 0u, 0u);
        msg[0] = Control(dialog, 1440).Handle;
        Module1.SetFocus((HWND__*)msg[0]);
        // Ctrl+A in the focused 1440 list selects all three rows (state 2) and the key counts as
        // handled. Afterwards the control at 1824 is disabled and the one at 1952 enabled.
        Assert.Equal(1, Module1.CNegativeFilterDlg_PreTranslateMessage(dialog, (tagMSG*)msg));
        Assert.Equal(new uint[] { 2, 2, 2 }, Control(dialog, 1440).RowStates.ToArray());
        Assert.False(Enabled(dialog, 1824));
        Assert.True(Enabled(dialog, 1952));
        msg[0] = Control(dialog, 544).Handle;
        Module1.SetFocus((HWND__*)msg[0]);
        // The same keys on the 544 list also return 1 but select nothing there.
        Assert.Equal(1, Module1.CNegativeFilterDlg_PreTranslateMessage(dialog, (tagMSG*)msg));
        Assert.Equal(new uint[] { 0, 0, 0 }, Control(dialog, 544).RowStates.ToArray());
        Module1.keybd_event(17, 0, 2u, 0u);

        msg[2] = 13;
        // Enter (13) is consumed and the dialog stays visible, while Escape (27) hides it.
        Assert.Equal(1, Module1.CNegativeFilterDlg_PreTranslateMessage(dialog, (tagMSG*)msg));
        Assert.Equal(1, Module1.IsWindowVisible(*(HWND__**)((byte*)dialog + 32)));
        msg[2] = 27;
        Assert.Equal(1, Module1.CNegativeFilterDlg_PreTranslateMessage(dialog, (tagMSG*)msg));
        Assert.Equal(0, Module1.IsWindowVisible(*(HWND__**)((byte*)dialog + 32)));
        Close(dialog, list);
    }

    [Fact]
    public void TypingIntoTheEditDialogRenamesTheFilterAndItsRadioButtonsChooseTheType()
    {
        CNegativeFilterItem* item = Module1.CNegativeFilterItem_Create(Text("x"));
        CEditNegativeFilterDlg* dialog = Module1.CEditNegativeFilterDlg_Create(item, null);
        // The four offsets form one group and 1344 the other, and Expect checks that exactly one
        // side is enabled.
        int[] first = { 432, 816, 560, 1080 };
        void Expect(bool firstGroup)
        {
            foreach (int offset in first) Assert.Equal(firstGroup, Enabled(dialog, offset));
            Assert.Equal(!firstGroup, Enabled(dialog, 1344));
        }
        void Type(int offset, string text)
        {
            // 12 is WM_SETTEXT, and the text pointer travels as lParam.
            Module1.SendMessageW(*(HWND__**)((byte*)dialog + offset + 32), 12u, 0u, (int)Text(text));
            Module1.DispatchPostedMessages();
        }
        Expect(true);
        Type(816, "news");
        Assert.Equal("news", Name(item));
        // Text typed into the first group renames the item with the word at 0x20001. After the 304
        // radio is clicked, text typed into 1344 renames it and the word becomes 0x20002.
        Assert.Equal(0x20001, *(int*)item);
        Click(dialog, 304);
        Assert.Equal(0, Control(dialog, 176).Check);
        Expect(false);
        Type(1344, "talk");
        Assert.Equal("talk", Name(item));
        Assert.Equal(0x20002, *(int*)item);
        // The control at 688 is enabled only while the 1344 edit holds text.
        Assert.True(Enabled(dialog, 688));
        Type(1344, "");
        Assert.False(Enabled(dialog, 688));
        Click(dialog, 176);
        Assert.Equal(0, Control(dialog, 304).Check);
        Expect(true);
        Module1.CEditNegativeFilterDlg_Destroy(dialog);
        Module1.CNegativeFilterItem_Destroy(item);
    }

    [Fact]
    public void Timer1StartsOnceAndStops()
    {
        int list;
        CNegativeFilterItem*[] items;
        CNegativeFilterDlg* dialog = OpenDialog(out list, out items);
        StandInWindow window = Module1.FindStandInWindow(*(HWND__**)((byte*)dialog + 32));
        // A second start is refused while timer 1 runs. The timer is registered under id 1 with
        // value 100, and stopping it removes the timer and zeroes the int at 2484.
        Assert.True(Module1.CNegativeFilterDlg_StartTimer1(dialog));
        Assert.False(Module1.CNegativeFilterDlg_StartTimer1(dialog));
        Assert.Equal(100u, window.Timers[1u]);
        Module1.CNegativeFilterDlg_StopTimer1(dialog);
        Assert.Empty(window.Timers);
        Assert.Equal(0, *(int*)((byte*)dialog + 2484));
        Close(dialog, list);
    }
}
