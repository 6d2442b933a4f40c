/*
 * Implements a resizable dialog with three list controls, two check boxes and two timers, and
 * fills managed item records from raw native objects. The dialog handlers reach every control and
 * flag by byte offset from the dialog pointer and keep a filter-list object, stored as an int at
 * offset 2584, in step with the lists. That object's current item is read first, changed, then
 * written back so the same entry stays selected. Other helpers copy pointer ranges, compare a std
 * string to a C string, manage GC handle slots and release shared counts. UpdateItemData and its
 * helpers copy native item fields and meta-file tags into a managed item record.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security;

internal partial class Module1
{
    /// <summary>
    /// Copies the pointers in [First, Last) to Dest with memmove, so overlapping ranges are
    /// allowed. For example, if Last is three elements after First, the byte count covers three
    /// pointers and the return value is Dest plus three elements.
    /// </summary>
    internal static unsafe CNegativeFolderItem** CopyFolderItems(CNegativeFolderItem** _First, CNegativeFolderItem** _Last, CNegativeFolderItem** _Dest)
    {
        // The byte distance becomes the memmove length; an empty range gives 0, copies nothing and
        // returns Dest unchanged.
        uint size = (uint)(int)((byte*)_Last - (byte*)_First);
        memmove((void*)_Dest, (void*)_First, size);
        return (CNegativeFolderItem**)((byte*)_Dest + (int)size);
    }

    /// <summary>
    /// Does the same as CopyFolderItems for filter-item pointers: a memmove over the byte distance,
    /// returning the end of the written range.
    /// </summary>
    internal static unsafe CNegativeFilterItem** CopyFilterItems(CNegativeFilterItem** _First, CNegativeFilterItem** _Last, CNegativeFilterItem** _Dest)
    {
        uint size = (uint)(int)((byte*)_Last - (byte*)_First);
        memmove((void*)_Dest, (void*)_First, size);
        return (CNegativeFilterItem**)((byte*)_Dest + (int)size);
    }

    /// <summary>
    /// Hands the same addresses, cast to another pointer type, to CopyStringRange. The returned end
    /// is computed from the element count, not from anything CopyStringRange gives back.
    /// </summary>
    internal static unsafe ATL.CStringW** UninitializedCopyStrings(ATL.CStringW** _First, ATL.CStringW** _Last, ATL.CStringW** _Dest, std.allocator_CStringW* _Al)
    {
        CopyStringRange((ATL.FixedSizeHandle**)_First, (ATL.FixedSizeHandle**)_Last, (ATL.FixedSizeHandle**)_Dest);
        return _Dest + (_Last - _First);
    }

    /// <summary>
    /// Forwards to CopyFolderItems and returns Dest plus the element count, which is the same
    /// address that call produces.
    /// </summary>
    internal static unsafe CNegativeFolderItem** UninitializedCopyFolderItems(CNegativeFolderItem** _First, CNegativeFolderItem** _Last, CNegativeFolderItem** _Dest, std.allocator_CNegativeFolderItem* _Al)
    {
        CopyFolderItems(_First, _Last, _Dest);
        return _Dest + (_Last - _First);
    }

    /// <summary>
    /// Forwards to CopyFilterItems and returns Dest plus the element count.
    /// </summary>
    internal static unsafe CNegativeFilterItem** UninitializedCopyFilterItems(CNegativeFilterItem** _First, CNegativeFilterItem** _Last, CNegativeFilterItem** _Dest, std.allocator_CNegativeFilterItem* _Al)
    {
        CopyFilterItems(_First, _Last, _Dest);
        return _Dest + (_Last - _First);
    }

    /// <summary>
    /// Returns true only when the stored string and the zero-terminated text have equal length and
    /// identical bytes. An empty stored string matches an empty text, because the compare loop
    /// never runs.
    /// </summary>
    internal static unsafe bool StringEquals(std.basic_string* this_, sbyte* _Ptr)
    {
        // Finds the text's length by scanning to its zero terminator.
        sbyte* end = _Ptr;
        while (*end != 0)
        {
            end++;
        }

        uint textLength = (uint)(int)(end - _Ptr);
        // The stored length is the int at offset 16 of the string object.
        uint length = (uint)(*(int*)((byte*)this_ + 16));
        byte* data = (byte*)this_;
        // When the int at offset 20 is 16 or more, the characters are reached through the pointer
        // stored at offset 0. Otherwise they sit inline at the start of the object.
        if (16u <= (uint)(*(int*)((byte*)this_ + 20)))
        {
            data = (byte*)(*(int*)this_);
        }

        // Checking lengths first means the byte loop never reads past either buffer. For example,
        // "abc" against a stored length of 4 returns false at once.
        if (length != textLength)
        {
            return false;
        }

        // Compares byte by byte, with each signed text byte reinterpreted as unsigned.
        for (uint i = 0; i < length; i++)
        {
            if (data[i] != (byte)_Ptr[i])
            {
                return false;
            }
        }

        return true;
    }

    internal static unsafe CRuntimeClass* CNegativeFilterDlg_GetBaseClass()
    {
        return CResizableDialogWithExceptionHandler_GetThisClass();
    }

    internal static unsafe void CResizableDialogWithExceptionHandler_Destruct(CResizableDialogWithExceptionHandler* this_)
    {
        CResizableDialog_Destruct((CResizableDialog*)this_);
    }

    /// <summary>
    /// Binds fifteen control IDs to member controls spaced 128 bytes apart, from offset 544 to
    /// 2336. The other handlers use these same offsets: 544 as the result list, 1440 and 2080 as
    /// list controls, and 2208 and 2336 as check boxes.
    /// </summary>
    internal static unsafe void CNegativeFilterDlg_DoDataExchange(CNegativeFilterDlg* this_, CDataExchange* pDX)
    {
        DDX_Control(pDX, 36016, (CWnd*)((byte*)this_ + 544));
        DDX_Control(pDX, 36025, (CWnd*)((byte*)this_ + 672));
        DDX_Control(pDX, 36007, (CWnd*)((byte*)this_ + 800));
        DDX_Control(pDX, 36023, (CWnd*)((byte*)this_ + 928));
        DDX_Control(pDX, 36008, (CWnd*)((byte*)this_ + 1056));
        DDX_Control(pDX, 36013, (CWnd*)((byte*)this_ + 1184));
        DDX_Control(pDX, 36014, (CWnd*)((byte*)this_ + 1312));
        DDX_Control(pDX, 36010, (CWnd*)((byte*)this_ + 1440));
        DDX_Control(pDX, 36026, (CWnd*)((byte*)this_ + 1568));
        DDX_Control(pDX, 36011, (CWnd*)((byte*)this_ + 1696));
        DDX_Control(pDX, 36024, (CWnd*)((byte*)this_ + 1824));
        DDX_Control(pDX, 36012, (CWnd*)((byte*)this_ + 1952));
        DDX_Control(pDX, 36006, (CWnd*)((byte*)this_ + 2080));
        DDX_Control(pDX, 36005, (CWnd*)((byte*)this_ + 2208));
        DDX_Control(pDX, 36009, (CWnd*)((byte*)this_ + 2336));
    }

    internal static unsafe AFX_MSGMAP* CNegativeFilterDlg_GetMessageMap(CNegativeFilterDlg* this_)
    {
        return CNegativeFilterDlg_GetThisMessageMap();
    }

    /// <summary>
    /// The base class lays out the controls first. Columns are refit only when the flag at offset
    /// 2464 is nonzero; while it is zero, only the base resize runs.
    /// </summary>
    internal static unsafe void CNegativeFilterDlg_OnSize(CNegativeFilterDlg* this_, uint nType, int cx, int cy)
    {
        CResizableDialog_OnSize((CResizableDialog*)this_, nType, cx, cy);
        if (*(int*)((byte*)this_ + 2464) != 0)
        {
            CNegativeFilterDlg_AdjustColumns(this_, (CListCtrl*)((byte*)this_ + 2080));
            CNegativeFilterDlg_AdjustColumns(this_, (CListCtrl*)((byte*)this_ + 1440));
            CNegativeFilterDlg_AdjustColumns(this_, (CListCtrl*)((byte*)this_ + 544));
        }
    }

    /// <summary>
    /// Applies the check box at offset 2208 to the current filter item and reselects that item in
    /// the list at 2080 and the result list. The filter list's current item is read before the
    /// change and written back afterwards, so the same item stays current.
    /// </summary>
    internal static unsafe void CNegativeFilterDlg_OnCheckAutomatic(CNegativeFilterDlg* this_)
    {
        int current = FilterList_GetCurrent(*(int*)((byte*)this_ + 2584));
        HWND__* checkBox = (HWND__*)(*(int*)((byte*)this_ + 2208 + 32));
        // The box counts as checked only when SendMessageW replies exactly 1; any other reply
        // counts as unchecked.
        int isChecked = (SendMessageW(checkBox, 240u, 0u, 0) == 1) ? 1 : 0;
        FilterList_SetAutomatic(*(int*)((byte*)this_ + 2584), current, isChecked);
        CListCtrl_SetItemState((CListCtrl*)((byte*)this_ + 2080), FilterList_GetAutomaticIndex(*(int*)((byte*)this_ + 2584), current), 3u);
        CListCtrl_SetItemState((CListCtrl*)((byte*)this_ + 544), FilterList_GetResultIndex(*(int*)((byte*)this_ + 2584), current), 3u);
        FilterList_SetCurrent(*(int*)((byte*)this_ + 2584), current);
        // Both lists are refilled only when the box was just cleared and the flag at offset 2472
        // is set. Checking the box never refills them here.
        if (*(int*)((byte*)this_ + 2472) != 0 && isChecked == 0)
        {
            CNegativeFilterDlg_FillAutomaticList(this_);
            CNegativeFilterDlg_FillResultList(this_);
        }

        CNegativeFilterDlg_UpdateAutomaticControls(this_);
        CNegativeFilterDlg_RedrawList(this_, (CListCtrl*)((byte*)this_ + 2080));
        CNegativeFilterDlg_RedrawList(this_, (CListCtrl*)((byte*)this_ + 544));
    }

    /// <summary>
    /// Mirrors OnCheckAutomatic for the check box at offset 2336 and the list at 1440, but has no
    /// refill step.
    /// </summary>
    internal static unsafe void CNegativeFilterDlg_OnCheckManual(CNegativeFilterDlg* this_)
    {
        int current = FilterList_GetCurrent(*(int*)((byte*)this_ + 2584));
        int filterList = *(int*)((byte*)this_ + 2584);
        HWND__* checkBox = (HWND__*)(*(int*)((byte*)this_ + 2336 + 32));
        int isChecked = (SendMessageW(checkBox, 240u, 0u, 0) == 1) ? 1 : 0;
        FilterList_SetManual(filterList, current, isChecked);
        CListCtrl_SetItemState((CListCtrl*)((byte*)this_ + 1440), FilterList_GetManualIndex(*(int*)((byte*)this_ + 2584), current), 3u);
        CListCtrl_SetItemState((CListCtrl*)((byte*)this_ + 544), FilterList_GetResultIndex(*(int*)((byte*)this_ + 2584), current), 3u);
        FilterList_SetCurrent(*(int*)((byte*)this_ + 2584), current);
        CNegativeFilterDlg_UpdateManualControls(this_);
        CNegativeFilterDlg_RedrawList(this_, (CListCtrl*)((byte*)this_ + 1440));
        CNegativeFilterDlg_RedrawList(this_, (CListCtrl*)((byte*)this_ + 544));
    }

    /// <summary>
    /// Keeps the controls at offsets 1824 and 1952 in step with the selection in the list at 1440.
    /// The notification's item field at offset 12 equal to -1 disables both controls.
    /// </summary>
    internal static unsafe void CNegativeFilterDlg_OnManualListItemChanged(CNegativeFilterDlg* this_, tagNMHDR* pNMHDR, int* pResult)
    {
        tagNMLISTVIEW* listView = (tagNMLISTVIEW*)pNMHDR;
        if (*(int*)((byte*)listView + 12) != -1)
        {
            // Reacts only when the low two state bits differ from zero in either of the state
            // fields at offsets 20 and 24.
            if ((*(int*)((byte*)listView + 20) & 3) != 0 || (*(int*)((byte*)listView + 24) & 3) != 0)
            {
                HWND__* manualList = (HWND__*)(*(int*)((byte*)this_ + 1440 + 32));
                uint selectedCount = (uint)SendMessageW(manualList, 4146u, 0u, 0);
                // The control at 1824 needs exactly one selected item, while the one at 1952 needs
                // at least one. For example, with two items selected, only 1952 is enabled.
                CWnd_EnableWindow((CWnd*)((byte*)this_ + 1824), (selectedCount == 1u) ? 1 : 0);
                CWnd_EnableWindow((CWnd*)((byte*)this_ + 1952), (selectedCount > 0u) ? 1 : 0);
            }
        }
        else
        {
            CWnd_EnableWindow((CWnd*)((byte*)this_ + 1824), 0);
            CWnd_EnableWindow((CWnd*)((byte*)this_ + 1952), 0);
        }

        *pResult = 0;
    }

    /// <summary>
    /// Attaches the filter list to the dialog's window handle, which is read from offset 32. It
    /// fills the lists at 2080 and 1440 before calling FilterList_Load, then refreshes the size
    /// grip.
    /// </summary>
    internal static unsafe void CNegativeFilterDlg_InitLists(CNegativeFilterDlg* this_)
    {
        int filterList = *(int*)((byte*)this_ + 2584);
        HWND__* hWnd;
        if (this_ == null)
        {
            hWnd = null;
        }
        else
        {
            hWnd = (HWND__*)(*(int*)((byte*)this_ + 32));
        }

        FilterList_Attach(filterList, hWnd);
        CNegativeFilterDlg_FillAutomaticList(this_);
        CNegativeFilterDlg_FillManualList(this_);
        FilterList_Load(*(int*)((byte*)this_ + 2584));
        CResizableDialog_UpdateSizeGrip((CResizableDialog*)this_);
    }

    /// <summary>
    /// Intercepts key-down messages (code 256) before the dialog sees them. Every other message
    /// goes to CDialog_PreTranslateMessage.
    /// </summary>
    internal static unsafe int CNegativeFilterDlg_PreTranslateMessage(CNegativeFilterDlg* this_, tagMSG* pMsg)
    {
        if (*(int*)((byte*)pMsg + 4) == 256)
        {
            // Applies when GetAsyncKeyState(17) reports the key and the pressed key code is 65.
            if (GetAsyncKeyState(17) != 0 && *(int*)((byte*)pMsg + 8) == 65)
            {
                CWnd* focus = CWnd_FromHandle(GetFocus());
                if (focus != null)
                {
                    int focusHandle = *(int*)((byte*)focus + 32);
                    // Select-all runs only when the focused window has a live handle and is a
                    // CListCtrl.
                    if (focusHandle != 0 && CObject_IsKindOf((CObject*)focus, CListCtrl_GetThisClass()) != 0)
                    {
                        CWnd* resultList = (CWnd*)((byte*)this_ + 544);
                        int resultHandle;
                        if (resultList == null)
                        {
                            resultHandle = 0;
                        }
                        else
                        {
                            resultHandle = *(int*)((byte*)resultList + 32);
                        }

                        // The result list is excluded, so select-all never marks items there.
                        if (focusHandle != resultHandle)
                        {
                            CNegativeFilterDlg_SelectAll(this_, (CListCtrl*)focus);
                        }
                    }
                }

                // Returns 1 even when no list has focus, so this key combination never reaches the
                // dialog's default handling.
                return 1;
            }

            // Key code 13 is also swallowed here, before CDialog_PreTranslateMessage can act on
            // it.
            if (*(int*)((byte*)pMsg + 8) == 13)
            {
                return 1;
            }
        }

        return CDialog_PreTranslateMessage((CDialog*)this_, pMsg);
    }

    /// <summary>
    /// Sets the state on every index from 0 to the item count that SendMessageW returns, then
    /// invalidates the control. An empty list is still invalidated.
    /// </summary>
    internal static unsafe void CNegativeFilterDlg_SelectAll(CNegativeFilterDlg* this_, CListCtrl* pListCtrl)
    {
        HWND__* hWnd = (HWND__*)(*(int*)((byte*)pListCtrl + 32));
        int count = SendMessageW(hWnd, 4100u, 0u, 0);
        for (int index = 0; index < count; index++)
        {
            CListCtrl_SetItemState(pListCtrl, index, 2u, 3u);
        }

        CWnd_Invalidate((CWnd*)pListCtrl);
    }

    /// <summary>
    /// Starts timer id 1 with a 100 ms interval, unless the id stored at offset 2484 is already
    /// nonzero, in which case it returns false. Returns true only if SetTimer gave back a nonzero
    /// id.
    /// </summary>
    internal static unsafe bool CNegativeFilterDlg_StartTimer1(CNegativeFilterDlg* this_)
    {
        if (*(int*)((byte*)this_ + 2484) != 0)
        {
            return false;
        }

        *(int*)((byte*)this_ + 2484) = (int)SetTimer((HWND__*)(*(int*)((byte*)this_ + 32)), 1u, 100u, null);
        return *(int*)((byte*)this_ + 2484) != 0;
    }

    /// <summary>
    /// Kills the timer under its stored id and zeroes the slot, so StartTimer1 can run again. If
    /// the slot is already zero, nothing happens.
    /// </summary>
    internal static unsafe void CNegativeFilterDlg_StopTimer1(CNegativeFilterDlg* this_)
    {
        if (*(int*)((byte*)this_ + 2484) != 0)
        {
            uint timerId = (uint)(*(int*)((byte*)this_ + 2484));
            KillTimer((HWND__*)(*(int*)((byte*)this_ + 32)), timerId);
            *(int*)((byte*)this_ + 2484) = 0;
        }
    }

    /// <summary>
    /// Works like StartTimer1, but uses timer id 2 and the slot at offset 2480.
    /// </summary>
    internal static unsafe bool CNegativeFilterDlg_StartTimer2(CNegativeFilterDlg* this_)
    {
        if (*(int*)((byte*)this_ + 2480) != 0)
        {
            return false;
        }

        *(int*)((byte*)this_ + 2480) = (int)SetTimer((HWND__*)(*(int*)((byte*)this_ + 32)), 2u, 100u, null);
        return *(int*)((byte*)this_ + 2480) != 0;
    }

    /// <summary>
    /// Works like StopTimer1 for the slot at offset 2480.
    /// </summary>
    internal static unsafe void CNegativeFilterDlg_StopTimer2(CNegativeFilterDlg* this_)
    {
        if (*(int*)((byte*)this_ + 2480) != 0)
        {
            uint timerId = (uint)(*(int*)((byte*)this_ + 2480));
            KillTimer((HWND__*)(*(int*)((byte*)this_ + 32)), timerId);
            *(int*)((byte*)this_ + 2480) = 0;
        }
    }

    /// <summary>
    /// Reselects the filter list's current item in the list at 2080 when bAutomatic is nonzero and
    /// in the list at 1440 when bManual is nonzero. It always reselects it in the result list, then
    /// writes the same current item back.
    /// </summary>
    internal static unsafe void CNegativeFilterDlg_SelectCurrent(CNegativeFilterDlg* this_, int bAutomatic, int bManual)
    {
        int current = FilterList_GetCurrent(*(int*)((byte*)this_ + 2584));
        if (bAutomatic != 0)
        {
            CListCtrl_SetItemState((CListCtrl*)((byte*)this_ + 2080), FilterList_GetAutomaticIndex(*(int*)((byte*)this_ + 2584), current), 3u);
            CNegativeFilterDlg_RedrawList(this_, (CListCtrl*)((byte*)this_ + 2080));
        }

        if (bManual != 0)
        {
            CListCtrl_SetItemState((CListCtrl*)((byte*)this_ + 1440), FilterList_GetManualIndex(*(int*)((byte*)this_ + 2584), current), 3u);
            CNegativeFilterDlg_RedrawList(this_, (CListCtrl*)((byte*)this_ + 1440));
        }

        CListCtrl_SetItemState((CListCtrl*)((byte*)this_ + 544), FilterList_GetResultIndex(*(int*)((byte*)this_ + 2584), current), 3u);
        CNegativeFilterDlg_RedrawList(this_, (CListCtrl*)((byte*)this_ + 544));
        FilterList_SetCurrent(*(int*)((byte*)this_ + 2584), current);
    }

    /// <summary>
    /// Invalidates the whole list with erase, then refits its columns through AdjustColumns.
    /// </summary>
    internal static unsafe void CNegativeFilterDlg_RedrawList(CNegativeFilterDlg* this_, CListCtrl* ctrlList)
    {
        InvalidateRect((HWND__*)(*(int*)((byte*)ctrlList + 32)), null, 1);
        CNegativeFilterDlg_AdjustColumns(this_, ctrlList);
    }

    /// <summary>
    /// When a real item in the result list gains either low state bit in its new state, those bits
    /// are cleared again at once. Together with the select-all exclusion, this keeps such states
    /// off the result list.
    /// </summary>
    internal static unsafe void CNegativeFilterDlg_OnResultListItemChanged(CNegativeFilterDlg* this_, tagNMHDR* pNMHDR, int* pResult)
    {
        tagNMLISTVIEW* listView = (tagNMLISTVIEW*)pNMHDR;
        if (*(int*)((byte*)listView + 12) != -1 && (*(int*)((byte*)listView + 20) & 3) != 0)
        {
            CListCtrl_SetItemState((CListCtrl*)((byte*)this_ + 544), *(int*)((byte*)listView + 12), 0u, 3u);
        }

        *pResult = 0;
    }

    /// <summary>
    /// OK and Cancel both do the same thing: they only call ShowWindow with 0 on the dialog.
    /// </summary>
    internal static unsafe void CNegativeFilterDlg_OnOK(CNegativeFilterDlg* this_)
    {
        CWnd_ShowWindow((CWnd*)this_, 0);
    }

    internal static unsafe void CNegativeFilterDlg_OnCancel(CNegativeFilterDlg* this_)
    {
        CWnd_ShowWindow((CWnd*)this_, 0);
    }

    /// <summary>
    /// The position holds the item index plus one, and 0 marks the end. For example, a position of
    /// 3 returns index 2 and stores the next matching index after 2, plus one. A reply of -1
    /// therefore stores 0.
    /// </summary>
    internal static unsafe int CListCtrl_GetNextSelectedItem(CListCtrl* this_, __POSITION** pos)
    {
        uint index = (uint)(*(int*)pos - 1);
        HWND__* hWnd = (HWND__*)(*(int*)((byte*)this_ + 32));
        *(int*)pos = SendMessageW(hWnd, 4108u, index, 2) + 1;
        return (int)index;
    }

    internal static unsafe void DestroyWnd(CWnd* this_)
    {
        CWnd_Destructor(this_);
    }

    internal static unsafe void CNormalizerJob_SetFileInfo(CNormalizerJob* this_, IPostProcessingQueue.PPInputFile* fileInfo)
    {
    }

    internal static unsafe void ConverterFileProperties_Destruct(ConverterDefs.ConverterFileProperties* this_)
    {
        CStringW_Destruct((ATL.CStringW*)this_);
    }

    /// <summary>
    /// The count pointer is at offset 4. It is released only when nonzero, so an empty pointer
    /// destructs without any call.
    /// </summary>
    internal static unsafe void SharedPtr_Destruct(boost.shared_ptr* this_)
    {
        boost.detail.shared_count* count = (boost.detail.shared_count*)((byte*)this_ + 4);
        if (*(int*)count != 0)
        {
            ReleaseCountedBase(*(int*)count);
        }
    }

    internal static unsafe void Container_Destruct(std.container* this_)
    {
        Container_Tidy(this_);
    }

    /// <summary>
    /// The slot holds a GCHandle value as an int. It is freed and then set to 0, so each slot must
    /// be destructed once for each GcRoot_Construct.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void GcRoot_Destruct(gcroot_Object* this_)
    {
        IntPtr handle = new IntPtr(*(int*)this_);
        GCHandle gcHandle = (GCHandle)handle;
        gcHandle.Free();
        *(int*)this_ = 0;
    }

    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal static unsafe gcroot_Object* GcRoot_Construct(gcroot_Object* this_)
    {
        // Allocates a handle with no target and stores its value in the slot's first int.
        IntPtr handle = (IntPtr)GCHandle.Alloc(null);
        *(int*)this_ = handle.ToInt32();
        return this_;
    }

    internal static unsafe void* SpCounted_GetUntypedDeleter(boost.detail.sp_counted_impl* this_)
    {
        return null;
    }

    internal static unsafe void* SpCounted_GetDeleter(boost.detail.sp_counted_impl* this_, type_info* type)
    {
        return null;
    }

    internal static unsafe void* SpCounted_GetLocalDeleter(boost.detail.sp_counted_impl* this_, type_info* type)
    {
        return null;
    }

    internal static int _AfxInitManaged()
    {
        return 0;
    }

    internal static unsafe bool IsBetterQuality(MediaOrganizer.MoAutomaticFileQualityInfo* item1, MediaOrganizer.MoAutomaticFileQualityInfo* item2)
    {
        // An autoload item1 beats any non-autoload item2, and another autoload item2 only with the
        // strictly higher rating, so equal ratings give false and keep the comparison a strict
        // ordering.
        if (*((byte*)item1 + 16) != 0)
        {
            // Autoload ratings are doubles at offset 8; the flag that selects this branch is the
            // byte at offset 16.
            return *((byte*)item2 + 16) == 0 || *(double*)((byte*)item1 + 8) > *(double*)((byte*)item2 + 8);
        }

        // A non-autoload item1 wins only against another non-autoload item, and only with a
        // strictly higher score at offset 0. For example, scores 5 against 3 give true, but any
        // score against an autoload item2 gives false.
        return *((byte*)item2 + 16) == 0 && *(long*)item1 > *(long*)item2;
    }

    /// <summary>
    /// Writes the layout that IsBetterQuality reads: the score at offset 0, the rating at offset 8
    /// and the autoload flag at offset 16.
    /// </summary>
    internal static unsafe MediaOrganizer.MoAutomaticFileQualityInfo* MoAutomaticFileQualityInfo_Construct(MediaOrganizer.MoAutomaticFileQualityInfo* this_, MediaManager.Model.MediaFile mediaFile)
    {
        double rating = mediaFile.AutoloadResultRating;
        long score = mediaFile.QualityScore;
        byte isAutoload = (byte)((mediaFile.SourceType == TormeraItems.SourceType.Autoload) ? 1 : 0);
        *(long*)this_ = score;
        *(double*)((byte*)this_ + 8) = rating;
        *((byte*)this_ + 16) = isAutoload;
        return this_;
    }

    /// <summary>
    /// Copies the native properties into the managed object field by field. The profile name string
    /// sits at offset 0, the two flag bytes at 4 and 5, ints from 8, the quality double at 24 and
    /// four capture error counts at 36 through 48. captureErrors must therefore have room for at
    /// least four entries.
    /// </summary>
    internal static unsafe void Set_ConvertData_From_ConverterFileProperties(TormeraItems.ConverterData data, ConverterDefs.ConverterFileProperties* props)
    {
        data.profileName = new string(CSimpleString_GetString((ATL.CSimpleStringW*)props));
        data.automaticQuality = *((byte*)props + 4) != 0;
        data.halveSizeUsed = *((byte*)props + 5) != 0;
        data.droppedFrames = *(int*)((byte*)props + 8);
        data.correctedFrames = *(int*)((byte*)props + 12);
        data.deliveredFrames = *(int*)((byte*)props + 16);
        data.recordingMethod = *(int*)((byte*)props + 20);
        data.conversionQualityPercent = *(double*)((byte*)props + 24);
        data.conversionResult = *(int*)((byte*)props + 32);
        data.captureErrors[0] = *(int*)((byte*)props + 36);
        data.captureErrors[1] = *(int*)((byte*)props + 40);
        data.captureErrors[2] = *(int*)((byte*)props + 44);
        data.captureErrors[3] = *(int*)((byte*)props + 48);
        data.playerType = *(int*)((byte*)props + 52);
    }

    /// <summary>
    /// Refreshes the item's managed record from its native fields and from the meta file held in
    /// the GC handle at offset 320. Most meta tags are copied only when non-empty or positive, so
    /// values already in the record survive when the meta file lacks them.
    /// </summary>
    internal static unsafe void UpdateItemData(CPostProcessingItem* this_)
    {
        byte* item = (byte*)this_;
        gcroot_MetaFile* metaFile = (gcroot_MetaFile*)(item + 320);
        TormeraItems.TormeraItemData itemData = GetItemData((ItemDataHandle*)(item + 8));

        itemData.currentFilePath = new string(CSimpleString_GetString((ATL.CSimpleStringW*)(item + 112)));
        Set_ConvertData_From_ConverterFileProperties(itemData.converterData, (ConverterDefs.ConverterFileProperties*)(item + 184));
        itemData.converterData.useCustomOutputFolder = *(item + 178) != 0;
        itemData.converterData.customOutputFolderPath = new string(CSimpleString_GetString((ATL.CSimpleStringW*)(item + 180)));
        itemData.converterData.isAudioBook = *(item + 168) != 0;
        itemData.originalFileData.filePath = new string(CSimpleString_GetString((ATL.CSimpleStringW*)(item + 172)));
        itemData.originalFileData.isProtected = *(item + 177) != 0;
        itemData.originalFileData.hasVideo = *(item + 176) != 0;
        itemData.originalFileData.filePath = new string(CSimpleString_GetString((ATL.CSimpleStringW*)(item + 172)));
        itemData.originalFileData.desiredFilename = new string(CSimpleString_GetString((ATL.CSimpleStringW*)(item + 288)));

        if (!string.IsNullOrEmpty(GetMetaFile(metaFile).Artist))
        {
            itemData.fileTagsData.artist = GetMetaFile(metaFile).Artist;
        }

        // For movie sources, album artist and genre are left untouched.
        if (itemData.sourceType != TormeraItems.SourceType.Movie)
        {
            if (!string.IsNullOrEmpty(GetMetaFile(metaFile).AlbumArtist))
            {
                itemData.fileTagsData.albumArtist = GetMetaFile(metaFile).AlbumArtist;
            }

            // If album artist is still empty, it falls back to Artist, which may itself be empty.
            if (string.IsNullOrEmpty(itemData.fileTagsData.albumArtist))
            {
                itemData.fileTagsData.albumArtist = GetMetaFile(metaFile).Artist;
            }

            if (!string.IsNullOrEmpty(GetMetaFile(metaFile).Genre))
            {
                itemData.fileTagsData.genre = GetMetaFile(metaFile).Genre;
            }
        }

        itemData.fileTagsData.FILETAGSDATA_pureTitle = new string(CSimpleString_GetString((ATL.CSimpleStringW*)(item + 128)));
        itemData.fileTagsData.FILETAGSDATA_titleSuffix = new string(CSimpleString_GetString((ATL.CSimpleStringW*)(item + 132)));

        if (!string.IsNullOrEmpty(GetMetaFile(metaFile).Album))
        {
            itemData.fileTagsData.album = GetMetaFile(metaFile).Album;
        }

        if (GetMetaFile(metaFile).TrackNumber > 0)
        {
            itemData.fileTagsData.trackNumber = GetMetaFile(metaFile).TrackNumber;
        }

        if (GetMetaFile(metaFile).Year > 0)
        {
            itemData.fileTagsData.year = GetMetaFile(metaFile).Year;
        }

        if (!string.IsNullOrEmpty(GetMetaFile(metaFile).Lyrics))
        {
            itemData.fileTagsData.lyrics = GetMetaFile(metaFile).Lyrics;
        }

        TimeSpan duration = GetMetaFile(metaFile).Duration;
        int durationMilliseconds;
        // A zero duration is stored as -1. Otherwise the milliseconds are truncated to int; for
        // example, 2.5 minutes becomes 150000.
        if (duration.Equals(TimeSpan.Zero))
        {
            durationMilliseconds = -1;
        }
        else
        {
            durationMilliseconds = (int)GetMetaFile(metaFile).Duration.TotalMilliseconds;
        }

        itemData.fileTagsData.duration = durationMilliseconds;
        itemData.fileTagsData.pictureFilePath = GetMetaFile(metaFile).getPrimaryPicturePath();
        itemData.sourceName = new string(CSimpleString_GetString((ATL.CSimpleStringW*)(item + 152)));
        itemData.sourceUrl = new string(CSimpleString_GetString((ATL.CSimpleStringW*)(item + 156)));
        itemData.captureData.isStreamRecordingContinuous = *(item + 304) != 0;
        itemData.TaggingRequired = *(item + 305) != 0;
        itemData.browserTitle = new string(CSimpleString_GetString((ATL.CSimpleStringW*)(item + 308)));
        itemData.movieNameQuality = new string(CMovieNameQuality_ToString((CMovieNameQuality.EType)(*(int*)(item + 312))));
        itemData.searchData.isSubjectToCopyrigth = *(item + 292) != 0;
        itemData.searchData.isCriticalCopyright = *(item + 293) != 0;
        itemData.searchData.clipUID = new string(CSimpleString_GetString((ATL.CSimpleStringW*)(item + 296)));
        itemData.searchData.resultXML = new string(CSimpleString_GetString((ATL.CSimpleStringW*)(item + 300)));
        itemData.hasVideo = *(item + 116) != 0;
        itemData.isMusic = *(item + 117) != 0;
        // The byte at offset 118 can only set isReviewed to true; a zero leaves whatever value the
        // record already held.
        if (*(item + 118) != 0)
        {
            itemData.isReviewed = true;
        }

        itemData.fileTagsData.movieType = *(int*)(item + 356);
        itemData.fileTagsData.serie = new string(CSimpleString_GetString((ATL.CSimpleStringW*)(item + 332)));
        itemData.fileTagsData.episode = new string(CSimpleString_GetString((ATL.CSimpleStringW*)(item + 336)));
        itemData.fileTagsData.episodeNr = *(int*)(item + 344);
        itemData.fileTagsData.seasonNr = *(int*)(item + 340);
        itemData.fileTagsData.tvNetworkName = new string(CSimpleString_GetString((ATL.CSimpleStringW*)(item + 352)));
        itemData.fileTagsData.directors = GetMetaFile(metaFile).MovieDirectors;
        itemData.fileTagsData.producers = GetMetaFile(metaFile).MovieProducers;
        itemData.fileTagsData.actors = GetMetaFile(metaFile).MovieActors;
        itemData.fileTagsData.writers = GetMetaFile(metaFile).MovieWriters;
        itemData.fileTagsData.productionCompany = GetMetaFile(metaFile).MovieStudio;
        itemData.fileTagsData.movieDescription = GetMetaFile(metaFile).getMovieTagDescription();
        // This overwrites the value copied from offset 352 a few lines earlier, so the meta file's
        // network name is the one kept.
        itemData.fileTagsData.tvNetworkName = GetMetaFile(metaFile).TvNetworkName;

        // The source URL held in the GC handle at offset 316 replaces the record's value only when
        // it is non-empty.
        if (!string.IsNullOrEmpty(GetManagedString((gcroot_String*)(item + 316))))
        {
            itemData.fileTagsData.sourceUrl = GetManagedString((gcroot_String*)(item + 316));
        }

        itemData.fileTagsData.subtitles = new string(CSimpleString_GetString((ATL.CSimpleStringW*)(item + 360)));
    }

    internal static unsafe void Set_FileInfo(CPostProcessingItem* this_, PostProcessing.PPQJob job)
    {
        // The meta file's file information is cleared before the new job is attached, so none from
        // the previous job carries over.
        ClearMetaFileInfo(this_);
        SetJob((gcroot_Job*)((byte*)this_ + 20), job);
    }

    internal static unsafe bool HasNoExtension(CPostProcessingItem* this_)
    {
        // Returns true only when no job is attached at offset 20 and the int at offset 24 is zero.
        return (object)GetJob((gcroot_Job*)((byte*)this_ + 20)) == null && *(int*)((byte*)this_ + 24) == 0;
    }

    internal static unsafe IPostProcessingQueue.eItemSource GetItemSource(CPostProcessingItem* this_)
    {
        return (IPostProcessingQueue.eItemSource)(*(int*)((byte*)this_ + 32));
    }

    internal static unsafe bool hasVideo(CPostProcessingItem* this_)
    {
        return *((byte*)this_ + 116) != 0;
    }

    /// <summary>
    /// Returns the address of the string at offset 112, not a copy, so callers' changes affect the
    /// item. UpdateItemData copies this same string into currentFilePath.
    /// </summary>
    internal static unsafe ATL.CStringW* getOutputFilePath(CPostProcessingItem* this_)
    {
        return (ATL.CStringW*)((byte*)this_ + 112);
    }

    internal static unsafe ATL.CStringW* getOutputFilePathOrg(CPostProcessingItem* this_)
    {
        return (ATL.CStringW*)((byte*)this_ + 124);
    }

    /// <summary>
    /// Returns the address of the string at offset 128, which is the one UpdateItemData copies into
    /// the pure title.
    /// </summary>
    internal static unsafe ATL.CStringW* getPureTitle(CPostProcessingItem* this_)
    {
        return (ATL.CStringW*)((byte*)this_ + 128);
    }

    internal static unsafe bool isFilteredOut(CPostProcessingItem* this_)
    {
        return GetManagedItemState((ItemSlot*)((byte*)this_ + 12)).isFilteredOut();
    }

    internal static unsafe bool hasNoBrowserStringLoaded(CPostProcessingItem* this_)
    {
        // Returns true when the byte at offset 384 is nonzero.
        return *((byte*)this_ + 384) != 0;
    }

    /// <summary>
    /// Clears the processing data and meta file info before setting the state to Waiting with no
    /// change cause.
    /// </summary>
    internal static unsafe void ResetState(CPostProcessingItem* this_)
    {
        ResetProcessingData(this_);
        ClearMetaFileInfo(this_);
        SetState(this_, IPostProcessingQueue.CJob.eStates.Waiting, CPostProcessingItem.EStateChangeCause.None);
    }
}
