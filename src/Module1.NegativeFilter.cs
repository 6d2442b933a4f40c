using System;
using ATL;

// The negative filter's own parts that Module1.NegativeFilterLists.cs and Module1.FilterDialogAndItemData.cs call.
//   CNegativeFilterItem (28 bytes): +0 the packed word (low word: the manual filter type, high
//     word: eNegatifeFilterType bits), +4 the name (CStringW), +8 the folders (CStringArray).
//   CNegativeFilter, the filter list a CNegativeFilterDlg holds at +2584 (112 bytes): +4 and +8 the
//     numbers of automatic and manual filters (GetFlags), +12 the current filter, +28 the window it
//     is attached to, +32 all filters, then the filters in the rows of the automatic (+52), manual
//     (+72) and result (+92) lists as last filled, each an ItemBuffer (CArray of item pointers:
//     +4 data, +8 size, +12 room, +16 growth step).
//   CNegativeFilterDlg: +2464 set once the lists exist, +2472 set to list only the filters in use,
//     +2480 and +2484 the ids of timers 2 and 1.
//   CEditNegativeFilterDlg: +1472 the filter it edits.
internal partial class Module1
{
    /// <summary>What a filter list posts to its window when there is something new to show.</summary>
    internal static readonly uint WindowUpdateMessage = 32800u;

    private static int negativeFilterDlgClass;
    private static int resizableDialogWithExceptionHandlerClass;
    private static int dialogWithExceptionHandlerClass;
    private static int editNegativeFilterDlgClass;
    private static int negativeFilterDlgMessageMap;
    private static int dialogWithExceptionHandlerMessageMap;
    private static int editNegativeFilterDlgMessageMap;

    /// <summary>
    /// CArray::SetSize for 4-byte elements: new elements are zero, growing past the room moves the
    /// elements to a larger block (by the growth step, or by an eighth of the size between 4 and
    /// 1024 when the step is 0). A negative nGrowBy keeps the step.
    /// </summary>
    internal static unsafe void SetItemBufferSize(ItemBuffer* buffer, int nNewSize, int nGrowBy)
    {
        byte* array = (byte*)buffer;
        if (nNewSize < 0)
        {
            AfxThrowInvalidArgException();
        }
        if (nGrowBy >= 0)
        {
            *(int*)(array + 16) = nGrowBy;
        }
        int* data = *(int**)(array + 4);
        int size = *(int*)(array + 8);
        int room = *(int*)(array + 12);
        if (nNewSize == 0)
        {
            ReleaseMemory(data);
            data = null;
            room = 0;
        }
        else if (data == null || nNewSize > room)
        {
            int grow = *(int*)(array + 16);
            if (grow == 0)
            {
                grow = Math.Min(1024, Math.Max(4, size / 8));
            }
            int newRoom = data == null ? Math.Max(nNewSize, *(int*)(array + 16)) : Math.Max(nNewSize, room + grow);
            int* newData = (int*)AllocateRawBlock((uint)newRoom * 4u);
            if (data != null)
            {
                memmove(newData, data, (uint)size * 4u);
                ReleaseMemory(data);
            }
            else
            {
                size = 0;
            }
            data = newData;
            room = newRoom;
        }
        for (int i = size; i < nNewSize; i++)
        {
            data[i] = 0;
        }
        *(int**)(array + 4) = data;
        *(int*)(array + 8) = nNewSize;
        *(int*)(array + 12) = room;
    }

    /// <summary>CStringArray::SetAtGrow: the slot gets its own copy of the text.</summary>
    internal static unsafe void SetStringArrayItem(CStringArray* array, int nIndex, char* newElement)
    {
        if (nIndex < 0)
        {
            AfxThrowInvalidArgException();
        }
        if (nIndex >= *(int*)((byte*)array + 8))
        {
            SetItemBufferSize((ItemBuffer*)array, nIndex + 1, -1);
        }
        AssignString((FixedSizeHandle*)(*(byte**)((byte*)array + 4) + nIndex * 4), (FixedSizeHandle*)&newElement);
    }

    /// <summary>CStringArray::RemoveAt: frees the strings and closes the gap.</summary>
    internal static unsafe void RemoveStringArrayItems(CStringArray* array, int nIndex, int nCount)
    {
        int size = *(int*)((byte*)array + 8);
        if (nIndex < 0 || nCount < 0 || nIndex + nCount > size)
        {
            AfxThrowInvalidArgException();
        }
        byte* data = *(byte**)((byte*)array + 4);
        for (int i = nIndex; i < nIndex + nCount; i++)
        {
            CStringW_Destruct((CStringW*)(data + i * 4));
        }
        memmove(data + nIndex * 4, data + (nIndex + nCount) * 4, (uint)(size - nIndex - nCount) * 4u);
        *(int*)((byte*)array + 8) = size - nCount;
    }

    internal static unsafe CNegativeFilterItem* CNegativeFilterItem_Create(char* name)
    {
        CNegativeFilterItem* item = (CNegativeFilterItem*)calloc(1u, 28u);
        AssignString((FixedSizeHandle*)((byte*)item + 4), (FixedSizeHandle*)&name);
        return item;
    }

    internal static unsafe void CNegativeFilterItem_Destroy(CNegativeFilterItem* item)
    {
        CStringW_Destruct((CStringW*)((byte*)item + 4));
        CStringArray* folders = (CStringArray*)((byte*)item + 8);
        RemoveStringArrayItems(folders, 0, *(int*)((byte*)folders + 8));
        SetItemBufferSize((ItemBuffer*)folders, 0, -1);
        free(item);
    }

    private static unsafe bool HasFilterType(CNegativeFilterItem* item, CNegativeFilterItem.eNegatifeFilterType nft)
    {
        return (*(int*)item >> 16 & (int)nft) != 0;
    }

    internal static unsafe int FilterList_Create()
    {
        return (int)calloc(1u, 112u);
    }

    /// <summary>Destroys the filter list with its filters.</summary>
    internal static unsafe void FilterList_Destroy(int filterList)
    {
        ItemBuffer* filters = (ItemBuffer*)((byte*)filterList + 32);
        for (int i = 0; i < *(int*)((byte*)filters + 8); i++)
        {
            CNegativeFilterItem_Destroy((*(CNegativeFilterItem***)((byte*)filters + 4))[i]);
        }
        for (int offset = 32; offset <= 92; offset += 20)
        {
            SetItemBufferSize((ItemBuffer*)((byte*)filterList + offset), 0, -1);
        }
        free((void*)filterList);
    }

    /// <summary>Takes the filter over; the list destroys it.</summary>
    internal static unsafe void FilterList_Add(int filterList, CNegativeFilterItem* filter)
    {
        ItemBuffer* filters = (ItemBuffer*)((byte*)filterList + 32);
        int count = *(int*)((byte*)filters + 8);
        SetItemBufferSize(filters, count + 1, -1);
        (*(CNegativeFilterItem***)((byte*)filters + 4))[count] = filter;
        FilterList_Count(filterList);
    }

    private static unsafe void FilterList_Count(int filterList)
    {
        int automatic = 0;
        int manual = 0;
        ItemBuffer* filters = (ItemBuffer*)((byte*)filterList + 32);
        for (int i = 0; i < *(int*)((byte*)filters + 8); i++)
        {
            CNegativeFilterItem* filter = (*(CNegativeFilterItem***)((byte*)filters + 4))[i];
            automatic += HasFilterType(filter, CNegativeFilterItem.eNegatifeFilterType.nftAutomatic) ? 1 : 0;
            manual += HasFilterType(filter, CNegativeFilterItem.eNegatifeFilterType.nftManual) ? 1 : 0;
        }
        *(int*)((byte*)filterList + 4) = automatic;
        *(int*)((byte*)filterList + 8) = manual;
    }

    internal static unsafe void FilterList_Attach(int filterList, HWND__* hWnd)
    {
        *(HWND__**)((byte*)filterList + 28) = hWnd;
    }

    /// <summary>Brings the counts up to date and tells the attached window to show the list.</summary>
    internal static unsafe void FilterList_Load(int filterList)
    {
        FilterList_Count(filterList);
        NotifyWindowUpdate((CNegativeFilter*)filterList);
    }

    /// <summary>The current filter (a CNegativeFilterItem*), 0 for none.</summary>
    internal static unsafe int FilterList_GetCurrent(int filterList)
    {
        return *(int*)((byte*)filterList + 12);
    }

    internal static unsafe void FilterList_SetCurrent(int filterList, int filter)
    {
        *(int*)((byte*)filterList + 12) = filter;
    }

    internal static unsafe void FilterList_SetAutomatic(int filterList, int filter, int bAutomatic)
    {
        if (bAutomatic != 0)
        {
            SetFilterType((CNegativeFilterItem*)filter, CNegativeFilterItem.eNegatifeFilterType.nftAutomatic, 0);
        }
        else
        {
            SetNegativeType((CNegativeFilterItem*)filter, CNegativeFilterItem.eNegatifeFilterType.nftAutomatic);
        }
        FilterList_Count(filterList);
    }

    /// <summary>Setting keeps a manual type the filter has (mftDefault when it has none).</summary>
    internal static unsafe void FilterList_SetManual(int filterList, int filter, int bManual)
    {
        if (bManual != 0)
        {
            SetFilterType((CNegativeFilterItem*)filter, CNegativeFilterItem.eNegatifeFilterType.nftManual, (CNegativeFilterItem.eManualFilterType)(*(int*)filter & 65535));
        }
        else
        {
            SetNegativeType((CNegativeFilterItem*)filter, CNegativeFilterItem.eNegatifeFilterType.nftManual);
        }
        FilterList_Count(filterList);
    }

    private static unsafe int FilterList_GetRow(int filterList, int rows, int filter)
    {
        ItemBuffer* buffer = (ItemBuffer*)((byte*)filterList + rows);
        for (int i = 0; i < *(int*)((byte*)buffer + 8); i++)
        {
            if ((*(int**)((byte*)buffer + 4))[i] == filter)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>The filter's row in the automatic list, -1 when it is not listed.</summary>
    internal static unsafe int FilterList_GetAutomaticIndex(int filterList, int filter)
    {
        return FilterList_GetRow(filterList, 52, filter);
    }

    internal static unsafe int FilterList_GetManualIndex(int filterList, int filter)
    {
        return FilterList_GetRow(filterList, 72, filter);
    }

    internal static unsafe int FilterList_GetResultIndex(int filterList, int filter)
    {
        return FilterList_GetRow(filterList, 92, filter);
    }

    /// <summary>
    /// Refills a list with the filter list's filters: all of them, or, while +2472 is set and
    /// types is not 0, those having one of the types. The rows are kept at the offset.
    /// </summary>
    private static unsafe void CNegativeFilterDlg_FillList(CNegativeFilterDlg* this_, CListCtrl* ctrlList, int rows, int types)
    {
        byte* filterList = (byte*)*(int*)((byte*)this_ + 2584);
        ItemBuffer* rowFilters = (ItemBuffer*)(filterList + rows);
        HWND__* hWnd = (HWND__*)*(int*)((byte*)ctrlList + 32);
        SendMessageW(hWnd, 4105u, 0u, 0);
        SetItemBufferSize(rowFilters, 0, -1);
        // LVITEMW with LVIF_TEXT: the row at +4, the text at +20.
        byte* item = stackalloc byte[60];
        for (int i = 0; i < 60; i++)
        {
            item[i] = 0;
        }
        for (int i = 0; i < *(int*)(filterList + 40); i++)
        {
            CNegativeFilterItem* filter = (*(CNegativeFilterItem***)(filterList + 36))[i];
            if (types != 0 && *(int*)((byte*)this_ + 2472) != 0 && (*(int*)filter >> 16 & types) == 0)
            {
                continue;
            }
            int row = *(int*)((byte*)rowFilters + 8);
            *(uint*)item = 1u;
            *(int*)(item + 4) = row;
            *(char**)(item + 20) = GetStringBuffer((NameBuffer*)((byte*)filter + 4));
            SendMessageW(hWnd, 4173u, 0u, (int)item);
            SetItemBufferSize(rowFilters, row + 1, -1);
            (*(CNegativeFilterItem***)((byte*)rowFilters + 4))[row] = filter;
        }
    }

    internal static unsafe void CNegativeFilterDlg_FillAutomaticList(CNegativeFilterDlg* this_)
    {
        CNegativeFilterDlg_FillList(this_, (CListCtrl*)((byte*)this_ + 2080), 52, (int)CNegativeFilterItem.eNegatifeFilterType.nftAutomatic);
    }

    internal static unsafe void CNegativeFilterDlg_FillManualList(CNegativeFilterDlg* this_)
    {
        CNegativeFilterDlg_FillList(this_, (CListCtrl*)((byte*)this_ + 1440), 72, 0);
    }

    /// <summary>The result list shows the filters in use, automatic or manual.</summary>
    internal static unsafe void CNegativeFilterDlg_FillResultList(CNegativeFilterDlg* this_)
    {
        CNegativeFilterDlg_FillList(this_, (CListCtrl*)((byte*)this_ + 544), 92, (int)(CNegativeFilterItem.eNegatifeFilterType.nftAutomatic | CNegativeFilterItem.eNegatifeFilterType.nftManual));
    }

    /// <summary>Stretches the list's column over its width (LVSCW_AUTOSIZE_USEHEADER).</summary>
    internal static unsafe void CNegativeFilterDlg_AdjustColumns(CNegativeFilterDlg* this_, CListCtrl* ctrlList)
    {
        SendMessageW((HWND__*)*(int*)((byte*)ctrlList + 32), 4126u, 0u, -2);
    }

    /// <summary>
    /// A check box applies to the current filter's row in its list: it is enabled only while that
    /// row exists and shows whether the filter has the type.
    /// </summary>
    private static unsafe void CNegativeFilterDlg_UpdateCheckBox(CNegativeFilterDlg* this_, int checkBox, int row, CNegativeFilterItem.eNegatifeFilterType nft)
    {
        int current = FilterList_GetCurrent(*(int*)((byte*)this_ + 2584));
        bool listed = current != 0 && row != -1;
        CWnd_EnableWindow((CWnd*)((byte*)this_ + checkBox), listed ? 1 : 0);
        SendMessageW((HWND__*)*(int*)((byte*)this_ + checkBox + 32), 241u, listed && HasFilterType((CNegativeFilterItem*)current, nft) ? 1u : 0u, 0);
    }

    internal static unsafe void CNegativeFilterDlg_UpdateAutomaticControls(CNegativeFilterDlg* this_)
    {
        int filterList = *(int*)((byte*)this_ + 2584);
        int row = FilterList_GetAutomaticIndex(filterList, FilterList_GetCurrent(filterList));
        CNegativeFilterDlg_UpdateCheckBox(this_, 2208, row, CNegativeFilterItem.eNegatifeFilterType.nftAutomatic);
    }

    internal static unsafe void CNegativeFilterDlg_UpdateManualControls(CNegativeFilterDlg* this_)
    {
        int filterList = *(int*)((byte*)this_ + 2584);
        int row = FilterList_GetManualIndex(filterList, FilterList_GetCurrent(filterList));
        CNegativeFilterDlg_UpdateCheckBox(this_, 2336, row, CNegativeFilterItem.eNegatifeFilterType.nftManual);
    }

    /// <summary>
    /// WindowUpdateMessage from the filter list: refills the result list, reselects the current
    /// filter in the lists that show it and updates the check boxes.
    /// </summary>
    internal static unsafe int CNegativeFilterDlg_OnFilterUpdate(CNegativeFilterDlg* this_, uint wParam, int lParam)
    {
        int filterList = *(int*)((byte*)this_ + 2584);
        int current = FilterList_GetCurrent(filterList);
        CNegativeFilterDlg_FillResultList(this_);
        if (current != 0)
        {
            CNegativeFilterDlg_SelectCurrent(this_, FilterList_GetAutomaticIndex(filterList, current) != -1 ? 1 : 0, FilterList_GetManualIndex(filterList, current) != -1 ? 1 : 0);
        }
        CNegativeFilterDlg_UpdateAutomaticControls(this_);
        CNegativeFilterDlg_UpdateManualControls(this_);
        return 0;
    }

    internal static unsafe CRuntimeClass* CResizableDialogWithExceptionHandler_GetThisClass()
    {
        return AfxRuntimeClass(ref resizableDialogWithExceptionHandlerClass, 36, CResizableDialog_GetThisClass());
    }

    internal static unsafe CRuntimeClass* CNegativeFilterDlg_GetThisClass()
    {
        return AfxRuntimeClass(ref negativeFilterDlgClass, 2588, CNegativeFilterDlg_GetBaseClass());
    }

    internal static unsafe AFX_MSGMAP* CNegativeFilterDlg_GetThisMessageMap()
    {
        return AfxMessageMap(ref negativeFilterDlgMessageMap, CDialog_GetThisMessageMap(), new uint[] {
            5u, 0u, 0u, 0u, AfxSig_vwii, (uint)(void*)(delegate*<CNegativeFilterDlg*, uint, int, int, void>)&CNegativeFilterDlg_OnSize,
            273u, 0u, 36005u, 36005u, AfxSig_vv, (uint)(void*)(delegate*<CNegativeFilterDlg*, void>)&CNegativeFilterDlg_OnCheckAutomatic,
            273u, 0u, 36009u, 36009u, AfxSig_vv, (uint)(void*)(delegate*<CNegativeFilterDlg*, void>)&CNegativeFilterDlg_OnCheckManual,
            78u, unchecked((uint)-101), 36010u, 36010u, AfxSig_vNMHDRpl, (uint)(void*)(delegate*<CNegativeFilterDlg*, tagNMHDR*, int*, void>)&CNegativeFilterDlg_OnManualListItemChanged,
            78u, unchecked((uint)-101), 36016u, 36016u, AfxSig_vNMHDRpl, (uint)(void*)(delegate*<CNegativeFilterDlg*, tagNMHDR*, int*, void>)&CNegativeFilterDlg_OnResultListItemChanged,
            273u, 0u, 1u, 1u, AfxSig_vv, (uint)(void*)(delegate*<CNegativeFilterDlg*, void>)&CNegativeFilterDlg_OnOK,
            273u, 0u, 2u, 2u, AfxSig_vv, (uint)(void*)(delegate*<CNegativeFilterDlg*, void>)&CNegativeFilterDlg_OnCancel,
            WindowUpdateMessage, 0u, 0u, 0u, AfxSig_lwl, (uint)(void*)(delegate*<CNegativeFilterDlg*, uint, int, int>)&CNegativeFilterDlg_OnFilterUpdate });
    }

    /// <summary>
    /// Creates the dialog on the filter list (the template stands in for the dialog resource),
    /// binds its controls, fills its lists and loads the filter list into it.
    /// </summary>
    internal static unsafe CNegativeFilterDlg* CNegativeFilterDlg_Create(int filterList, HWND__* hWndParent)
    {
        byte* dialog = (byte*)calloc(1u, 2588u);
        *(int*)dialog = (int)CNegativeFilterDlg_GetThisClass();
        for (int offset = 544; offset <= 2336; offset += 128)
        {
            if (offset == 544 || offset == 1440 || offset == 2080)
            {
                CListCtrl_Construct((CListCtrl*)(dialog + offset));
            }
            else
            {
                CWnd_Construct((CWnd*)(dialog + offset));
            }
        }
        *(int*)(dialog + 2584) = filterList;
        CDialog_Create((CDialog*)dialog, hWndParent, CNegativeFilterDlg_GetThisMessageMap(), (IntPtr)(void*)(delegate*<CNegativeFilterDlg*, CDataExchange*, void>)&CNegativeFilterDlg_DoDataExchange, new (string, int, uint)[] {
            ("SysListView32", 36016, 0u), ("Static", 36025, 0u), ("Static", 36007, 0u), ("Static", 36023, 0u),
            ("Static", 36008, 0u), ("Static", 36013, 0u), ("Static", 36014, 0u), ("SysListView32", 36010, 0u),
            ("Static", 36026, 0u), ("Static", 36011, 0u), ("Button", 36024, 0x08000000u), ("Button", 36012, 0x08000000u),
            ("SysListView32", 36006, 0u), ("Button", 36005, 0x08000003u), ("Button", 36009, 0x08000003u) });
        CNegativeFilterDlg_InitLists((CNegativeFilterDlg*)dialog);
        *(int*)(dialog + 2464) = 1;
        CNegativeFilterDlg_AdjustColumns((CNegativeFilterDlg*)dialog, (CListCtrl*)(dialog + 2080));
        CNegativeFilterDlg_AdjustColumns((CNegativeFilterDlg*)dialog, (CListCtrl*)(dialog + 1440));
        CNegativeFilterDlg_AdjustColumns((CNegativeFilterDlg*)dialog, (CListCtrl*)(dialog + 544));
        return (CNegativeFilterDlg*)dialog;
    }

    internal static unsafe void CNegativeFilterDlg_Destroy(CNegativeFilterDlg* this_)
    {
        CNegativeFilterDlg_StopTimer1(this_);
        CNegativeFilterDlg_StopTimer2(this_);
        DestroyWindow((HWND__*)*(int*)((byte*)this_ + 32));
        for (int offset = 544; offset <= 2336; offset += 128)
        {
            DestroyWnd((CWnd*)((byte*)this_ + offset));
        }
        CResizableDialogWithExceptionHandler_Destruct((CResizableDialogWithExceptionHandler*)this_);
        free(this_);
    }

    internal static unsafe CRuntimeClass* CDialogWithExceptionHandler_GetThisClass()
    {
        return AfxRuntimeClass(ref dialogWithExceptionHandlerClass, 36, CDialog_GetThisClass());
    }

    internal static unsafe AFX_MSGMAP* CDialogWithExceptionHandler_GetThisMessageMap()
    {
        return AfxMessageMap(ref dialogWithExceptionHandlerMessageMap, CDialog_GetThisMessageMap(), new uint[] {
            2u, 0u, 0u, 0u, AfxSig_vv, (uint)(void*)(delegate*<CDialogWithExceptionHandler*, void>)&OnDialogDestroy });
    }

    /// <summary>CEditNegativeFilterDlg's own CRuntimeClass.</summary>
    internal static unsafe CRuntimeClass* GetDialogRuntimeClass()
    {
        return AfxRuntimeClass(ref editNegativeFilterDlgClass, 1476, CDialogWithExceptionHandler_GetThisClass());
    }

    /// <summary>CEditNegativeFilterDlg's own message map.</summary>
    internal static unsafe AFX_MSGMAP* GetThisMessageMap()
    {
        return AfxMessageMap(ref editNegativeFilterDlgMessageMap, CDialogWithExceptionHandler_GetThisMessageMap(), new uint[] {
            32801u, 0u, 0u, 0u, AfxSig_lwl, (uint)(void*)(delegate*<CEditNegativeFilterDlg*, uint, int, int>)&CommitDialogData,
            273u, 0u, 36018u, 36018u, AfxSig_vv, (uint)(void*)(delegate*<CEditNegativeFilterDlg*, void>)&UpdateFilterControls,
            273u, 0u, 36017u, 36017u, AfxSig_vv, (uint)(void*)(delegate*<CEditNegativeFilterDlg*, void>)&UpdateFilterControls });
    }

    /// <summary>Enables or disables a control of one of UpdateFilterControls' groups.</summary>
    internal static unsafe void SetWindowStyle(CWnd* pWnd, int bEnable)
    {
        CWnd_EnableWindow(pWnd, bEnable);
    }

    /// <summary>
    /// Creates the edit dialog on the filter: the first radio button stands for mftDefault, whose
    /// text is in the control at +816, the second for mftCustom, whose text is in the one at +1344.
    /// The dialog's listener (+168) then hears each text change of its prompt-filter controls.
    /// </summary>
    internal static unsafe CEditNegativeFilterDlg* CEditNegativeFilterDlg_Create(CNegativeFilterItem* filter, HWND__* hWndParent)
    {
        byte* dialog = (byte*)calloc(1u, 1476u);
        *(int*)dialog = (int)GetDialogRuntimeClass();
        int[] members = { 176, 304, 432, 560, 688, 816, 1080, 1344 };
        foreach (int offset in members)
        {
            CWnd_Construct((CWnd*)(dialog + offset));
        }
        *(CNegativeFilterItem**)(dialog + 1472) = filter;
        CDialog_Create((CDialog*)dialog, hWndParent, GetThisMessageMap(), (IntPtr)(void*)(delegate*<CEditNegativeFilterDlg*, CDataExchange*, void>)&DoEditNegativeFilterDataExchange, new (string, int, uint)[] {
            ("Button", 36018, 9u), ("Button", 36017, 9u), ("Static", 36021, 0u), ("Static", 36022, 0u),
            ("Button", 1, 0u), ("PromptFilterCtl", 36019, 0u), ("PromptFilterCtl", 36020, 0u), ("PromptFilterCtl", 36002, 0u) });
        bool custom = (*(int*)filter & 65535) == (int)CNegativeFilterItem.eManualFilterType.mftCustom;
        SendMessageW((HWND__*)*(int*)(dialog + 176 + 32), 241u, custom ? 0u : 1u, 0);
        SendMessageW((HWND__*)*(int*)(dialog + 304 + 32), 241u, custom ? 1u : 0u, 0);
        SendMessageW((HWND__*)*(int*)(dialog + (custom ? 1344 : 816) + 32), 12u, 0u, (int)GetStringBuffer((NameBuffer*)((byte*)filter + 4)));
        foreach (int offset in new[] { 816, 1080, 1344 })
        {
            CPromptFilterCtl_SetListener((CPromptFilterCtl*)(dialog + offset), (CEditNegativeFilterDlg*)(dialog + 168), &PostRefreshMessage);
        }
        UpdateFilterControls((CEditNegativeFilterDlg*)dialog);
        return (CEditNegativeFilterDlg*)dialog;
    }

    internal static unsafe void CEditNegativeFilterDlg_Destroy(CEditNegativeFilterDlg* this_)
    {
        DestroyWindow((HWND__*)*(int*)((byte*)this_ + 32));
        int[] members = { 176, 304, 432, 560, 688, 816, 1080, 1344 };
        foreach (int offset in members)
        {
            DestroyWnd((CWnd*)((byte*)this_ + offset));
        }
        DestroyWnd((CWnd*)this_);
        free(this_);
    }

    /// <summary>
    /// Writes the dialog into its filter: a manual filter of the type the radio buttons choose (as
    /// UpdateFilterControls reads them), named by the text of that type's control; OK is enabled
    /// only for a name.
    /// </summary>
    internal static unsafe void ApplyDialogData(CEditNegativeFilterDlg* dialog)
    {
        byte* d = (byte*)dialog;
        CNegativeFilterItem* filter = *(CNegativeFilterItem**)(d + 1472);
        bool custom = SendMessageW((HWND__*)*(int*)(d + 176 + 32), 240u, 0u, 0) != 1 && SendMessageW((HWND__*)*(int*)(d + 304 + 32), 240u, 0u, 0) == 1;
        SetFilterType(filter, CNegativeFilterItem.eNegatifeFilterType.nftManual, custom ? CNegativeFilterItem.eManualFilterType.mftCustom : CNegativeFilterItem.eManualFilterType.mftDefault);
        HWND__* textControl = (HWND__*)*(int*)(d + (custom ? 1344 : 816) + 32);
        int length = SendMessageW(textControl, 14u, 0u, 0);
        char* name = null;
        if (length > 0)
        {
            name = (char*)AllocateMemory((uint)(length + 1) * 2u);
            SendMessageW(textControl, 13u, (uint)(length + 1), (int)name);
        }
        CStringW_Destruct((CStringW*)((byte*)filter + 4));
        *(char**)((byte*)filter + 4) = name;
        CWnd_EnableWindow((CWnd*)(d + 688), length > 0 ? 1 : 0);
    }
}
