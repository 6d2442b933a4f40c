// Stands in for MFC, with ResizableLib's CResizableDialog on top of it, linked into the original
// image. Objects keep MFC's layout where the component reads it: m_hWnd at +32 of a CWnd,
// m_bSaveAndValidate at +0 and m_pDlgWnd at +4 of a CDataExchange, the mode at +24 of a CArchive
// (bit 0 set: loading) whose file, a System.IO.Stream, is rooted at +28. In place of a vtable, +0
// of a CObject holds its CRuntimeClass (m_nObjectSize at +4, m_pBaseClass at +16). A CWnd is bound
// to its window in the handle map; a dialog's window runs its message map (AFX_MSGMAP: the base map
// at +0, the entries at +4, each nMessage, nCode, nID, nLastID, nSig, pfn, ending with nSig 0).
// The MFC exceptions are managed ones; CArchiveException keeps its cause (3: endOfFile).
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

internal sealed class CArchiveException : Exception
{
    internal readonly int m_cause;
    internal readonly string m_strFileName;

    internal CArchiveException(int cause, string fileName) : base("CArchiveException, cause " + cause)
    {
        m_cause = cause;
        m_strFileName = fileName;
    }
}

internal partial class Module1
{
    // The handler signatures of the message map entries: void(), void(UINT, int, int),
    // void(NMHDR*, LRESULT*) and LRESULT(WPARAM, LPARAM).
    internal const uint AfxSig_vv = 1u;
    internal const uint AfxSig_vwii = 2u;
    internal const uint AfxSig_vNMHDRpl = 3u;
    internal const uint AfxSig_lwl = 4u;

    private static readonly Dictionary<int, int> permanentHandleMap = new Dictionary<int, int>();
    private static readonly Dictionary<int, int> temporaryHandleMap = new Dictionary<int, int>();
    private static readonly Dictionary<int, IntPtr> dataExchangeFunctions = new Dictionary<int, IntPtr>();
    private static int objectClass;
    private static int wndClass;
    private static int dialogClass;
    private static int listCtrlClass;
    private static int resizableDialogClass;
    private static int dialogMessageMap;

    internal static void AfxThrowMemoryException()
    {
        throw new OutOfMemoryException();
    }

    internal static void AfxThrowOleException(int sc)
    {
        throw new COMException("OLE exception", sc);
    }

    internal static void AfxThrowInvalidArgException()
    {
        throw new ArgumentException("invalid argument");
    }

    internal static void AfxThrowNotSupportedException()
    {
        throw new NotSupportedException();
    }

    internal static unsafe void AfxThrowArchiveException(int cause, char* lpszArchiveName)
    {
        throw new CArchiveException(cause, lpszArchiveName == null ? null : new string(lpszArchiveName));
    }

    internal static unsafe CArchive* CArchive_Construct(CArchive* ar, Stream file, uint nMode)
    {
        for (int i = 0; i < 32; i++)
        {
            ((byte*)ar)[i] = 0;
        }
        *(uint*)((byte*)ar + 24) = nMode;
        *(int*)((byte*)ar + 28) = GCHandle.ToIntPtr(GCHandle.Alloc(file)).ToInt32();
        return ar;
    }

    internal static unsafe void CArchive_Destruct(CArchive* ar)
    {
        GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)ar + 28))).Free();
        *(int*)((byte*)ar + 28) = 0;
    }

    private static unsafe Stream GetArchiveFile(CArchive* ar)
    {
        return (Stream)GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)ar + 28))).Target;
    }

    /// <summary>CArchive::Write. A loading archive throws readOnly (2).</summary>
    internal static unsafe void WriteArchiveBytes(CArchive* ar, void* lpBuf, uint nMax)
    {
        if (nMax == 0)
        {
            return;
        }
        if ((*(int*)((byte*)ar + 24) & 1) != 0)
        {
            AfxThrowArchiveException(2, null);
        }
        byte[] bytes = new byte[nMax];
        Marshal.Copy((IntPtr)lpBuf, bytes, 0, (int)nMax);
        GetArchiveFile(ar).Write(bytes, 0, (int)nMax);
    }

    /// <summary>CArchive::Read: the number of bytes read, fewer at the end of the file. A storing
    /// archive throws writeOnly (4).</summary>
    internal static unsafe uint ReadArchiveBytes(CArchive* ar, void* lpBuf, uint nMax)
    {
        if ((*(int*)((byte*)ar + 24) & 1) == 0)
        {
            AfxThrowArchiveException(4, null);
        }
        byte[] bytes = new byte[nMax];
        Stream file = GetArchiveFile(ar);
        int total = 0;
        int read;
        while (total < (int)nMax && (read = file.Read(bytes, total, (int)nMax - total)) > 0)
        {
            total += read;
        }
        Marshal.Copy(bytes, 0, (IntPtr)lpBuf, total);
        return (uint)total;
    }

    /// <summary>CArchive::WriteCount: a WORD below 0xFFFF, else 0xFFFF and the DWORD.</summary>
    internal static unsafe void SetArchivePosition(CArchive* ar, uint dwCount)
    {
        ushort word = dwCount < 0xFFFFu ? (ushort)dwCount : (ushort)0xFFFF;
        WriteArchiveBytes(ar, &word, 2u);
        if (word == 0xFFFF)
        {
            WriteArchiveBytes(ar, &dwCount, 4u);
        }
    }

    /// <summary>CArchive::ReadCount, the other side of SetArchivePosition. A short read throws
    /// endOfFile (3).</summary>
    internal static unsafe uint GetArchivePosition(CArchive* ar)
    {
        ushort word;
        if (ReadArchiveBytes(ar, &word, 2u) != 2u)
        {
            AfxThrowArchiveException(3, null);
        }
        if (word != 0xFFFF)
        {
            return word;
        }
        uint count;
        if (ReadArchiveBytes(ar, &count, 4u) != 4u)
        {
            AfxThrowArchiveException(3, null);
        }
        return count;
    }

    /// <summary>CPlex::FreeDataChain: frees the block and every block chained after it.</summary>
    internal static unsafe void FreePlexBlock(CPlex* block)
    {
        while (block != null)
        {
            CPlex* next = *(CPlex**)block;
            ReleaseMemory(block);
            block = next;
        }
    }

    /// <summary>The class's CRuntimeClass, made once into the slot.</summary>
    internal static unsafe CRuntimeClass* AfxRuntimeClass(ref int slot, int objectSize, CRuntimeClass* baseClass)
    {
        if (slot == 0)
        {
            byte* runtimeClass = (byte*)calloc(1u, 28u);
            *(int*)(runtimeClass + 4) = objectSize;
            *(int*)(runtimeClass + 8) = 0xFFFF;
            *(int*)(runtimeClass + 16) = (int)baseClass;
            slot = (int)runtimeClass;
        }
        return (CRuntimeClass*)slot;
    }

    internal static unsafe CRuntimeClass* CObject_GetThisClass()
    {
        return AfxRuntimeClass(ref objectClass, 4, null);
    }

    internal static unsafe CRuntimeClass* CWnd_GetThisClass()
    {
        return AfxRuntimeClass(ref wndClass, 36, CObject_GetThisClass());
    }

    internal static unsafe CRuntimeClass* CDialog_GetThisClass()
    {
        return AfxRuntimeClass(ref dialogClass, 36, CWnd_GetThisClass());
    }

    internal static unsafe CRuntimeClass* CListCtrl_GetThisClass()
    {
        return AfxRuntimeClass(ref listCtrlClass, 36, CWnd_GetThisClass());
    }

    internal static unsafe CRuntimeClass* CResizableDialog_GetThisClass()
    {
        return AfxRuntimeClass(ref resizableDialogClass, 36, CDialog_GetThisClass());
    }

    internal static unsafe int CObject_IsKindOf(CObject* pObject, CRuntimeClass* pClass)
    {
        for (byte* runtimeClass = *(byte**)pObject; runtimeClass != null; runtimeClass = *(byte**)(runtimeClass + 16))
        {
            if (runtimeClass == pClass)
            {
                return 1;
            }
        }
        return 0;
    }

    /// <summary>A message map, made once into the slot from six words an entry.</summary>
    internal static unsafe AFX_MSGMAP* AfxMessageMap(ref int slot, AFX_MSGMAP* baseMap, uint[] entries)
    {
        if (slot == 0)
        {
            uint* block = (uint*)calloc((uint)entries.Length + 6u, 4u);
            for (int i = 0; i < entries.Length; i++)
            {
                block[i] = entries[i];
            }
            int* map = (int*)calloc(2u, 4u);
            map[0] = (int)baseMap;
            map[1] = (int)block;
            slot = (int)map;
        }
        return (AFX_MSGMAP*)slot;
    }

    internal static unsafe AFX_MSGMAP* CDialog_GetThisMessageMap()
    {
        return AfxMessageMap(ref dialogMessageMap, null, new uint[] {
            273u, 0u, 1u, 1u, AfxSig_vv, (uint)(void*)(delegate*<CDialog*, void>)&CDialog_OnOK,
            273u, 0u, 2u, 2u, AfxSig_vv, (uint)(void*)(delegate*<CDialog*, void>)&CDialog_OnCancel });
    }

    /// <summary>
    /// AfxWndProc: finds the entry for the message in the map and its base maps (WM_COMMAND by
    /// notification code and id, WM_NOTIFY by the NMHDR's code and id) and calls its handler;
    /// without one the window's default procedure answers. WM_NCDESTROY unbinds the CWnd.
    /// </summary>
    internal static unsafe int AfxWndProc(CWnd* pWnd, AFX_MSGMAP* map, uint message, uint wParam, int lParam)
    {
        uint code = 0;
        uint id = 0;
        if (message == 273u)
        {
            code = wParam >> 16;
            id = wParam & 0xFFFFu;
        }
        else if (message == 78u)
        {
            id = *(uint*)((byte*)lParam + 4);
            code = *(uint*)((byte*)lParam + 8);
        }
        for (AFX_MSGMAP* messageMap = map; messageMap != null; messageMap = *(AFX_MSGMAP**)messageMap)
        {
            for (uint* entry = *(uint**)((byte*)messageMap + 4); entry[4] != 0; entry += 6)
            {
                if (entry[0] != message || entry[1] != code || id < entry[2] || id > entry[3])
                {
                    continue;
                }
                void* handler = (void*)entry[5];
                switch (entry[4])
                {
                    case AfxSig_vv:
                        ((delegate*<CWnd*, void>)handler)(pWnd);
                        return 0;
                    case AfxSig_vwii:
                        ((delegate*<CWnd*, uint, int, int, void>)handler)(pWnd, wParam, (short)lParam, (short)(lParam >> 16));
                        return 0;
                    case AfxSig_vNMHDRpl:
                        int result = 0;
                        ((delegate*<CWnd*, tagNMHDR*, int*, void>)handler)(pWnd, (tagNMHDR*)lParam, &result);
                        return result;
                    default:
                        return ((delegate*<CWnd*, uint, int, int>)handler)(pWnd, wParam, lParam);
                }
            }
        }
        HWND__* hWnd = (HWND__*)*(int*)((byte*)pWnd + 32);
        int answer = DefWindowProcW(hWnd, message, wParam, lParam);
        if (message == 130u)
        {
            permanentHandleMap.Remove((int)hWnd);
            *(int*)((byte*)pWnd + 32) = 0;
        }
        return answer;
    }

    internal static unsafe CWnd* CWnd_Construct(CWnd* pWnd)
    {
        *(int*)pWnd = (int)CWnd_GetThisClass();
        *(int*)((byte*)pWnd + 32) = 0;
        return pWnd;
    }

    internal static unsafe CListCtrl* CListCtrl_Construct(CListCtrl* pList)
    {
        CWnd_Construct((CWnd*)pList);
        *(int*)pList = (int)CListCtrl_GetThisClass();
        return pList;
    }

    internal static unsafe int CWnd_SubclassWindow(CWnd* pWnd, HWND__* hWnd)
    {
        if (IsWindow(hWnd) == 0)
        {
            return 0;
        }
        *(int*)((byte*)pWnd + 32) = (int)hWnd;
        permanentHandleMap[(int)hWnd] = (int)pWnd;
        return 1;
    }

    /// <summary>The CWnd bound to the window, else a temporary one kept for it.</summary>
    internal static unsafe CWnd* CWnd_FromHandle(HWND__* hWnd)
    {
        if (hWnd == null)
        {
            return null;
        }
        int pWnd;
        if (!permanentHandleMap.TryGetValue((int)hWnd, out pWnd) && !temporaryHandleMap.TryGetValue((int)hWnd, out pWnd))
        {
            pWnd = (int)CWnd_Construct((CWnd*)calloc(1u, 36u));
            *(int*)((byte*)pWnd + 32) = (int)hWnd;
            temporaryHandleMap[(int)hWnd] = pWnd;
        }
        return (CWnd*)pWnd;
    }

    /// <summary>~CWnd: a window still bound is unbound and destroyed without the derived handlers.</summary>
    internal static unsafe void CWnd_Destructor(CWnd* pWnd)
    {
        HWND__* hWnd = (HWND__*)*(int*)((byte*)pWnd + 32);
        if (hWnd != null)
        {
            permanentHandleMap.Remove((int)hWnd);
            StandInWindow window = FindStandInWindow(hWnd);
            if (window != null)
            {
                window.WindowProc = null;
            }
            DestroyWindow(hWnd);
            *(int*)((byte*)pWnd + 32) = 0;
        }
        dataExchangeFunctions.Remove((int)pWnd);
    }

    internal static unsafe int CWnd_EnableWindow(CWnd* pWnd, int bEnable)
    {
        return EnableWindow((HWND__*)*(int*)((byte*)pWnd + 32), bEnable);
    }

    internal static unsafe int CWnd_ShowWindow(CWnd* pWnd, int nCmdShow)
    {
        return ShowWindow((HWND__*)*(int*)((byte*)pWnd + 32), nCmdShow);
    }

    internal static unsafe void CWnd_Invalidate(CWnd* pWnd)
    {
        InvalidateRect((HWND__*)*(int*)((byte*)pWnd + 32), null, 1);
    }

    /// <summary>CWnd::UpdateData: runs the window's DoDataExchange in the given direction.</summary>
    internal static unsafe int CWnd_UpdateData(CWnd* pWnd, int bSaveAndValidate)
    {
        IntPtr doDataExchange;
        if (dataExchangeFunctions.TryGetValue((int)pWnd, out doDataExchange))
        {
            int* exchange = stackalloc int[4];
            exchange[0] = bSaveAndValidate;
            exchange[1] = (int)pWnd;
            exchange[2] = 0;
            exchange[3] = 0;
            ((delegate*<CWnd*, CDataExchange*, void>)(void*)doDataExchange)(pWnd, (CDataExchange*)exchange);
        }
        return 1;
    }

    /// <summary>UpdateData(TRUE) on the dialog: its controls' data saved as it goes.</summary>
    internal static unsafe void UpdateDialogData(CDialog* pDialog)
    {
        CWnd_UpdateData((CWnd*)pDialog, 1);
    }

    /// <summary>Binds an unbound control to the dialog's child window with the id.</summary>
    internal static unsafe void DDX_Control(CDataExchange* pDX, int nIDC, CWnd* rControl)
    {
        if (*(int*)((byte*)rControl + 32) == 0)
        {
            CWnd* dialog = *(CWnd**)((byte*)pDX + 4);
            HWND__* hWndCtrl = GetDlgItem((HWND__*)*(int*)((byte*)dialog + 32), nIDC);
            if (hWndCtrl == null || CWnd_SubclassWindow(rControl, hWndCtrl) == 0)
            {
                AfxThrowNotSupportedException();
            }
        }
    }

    /// <summary>
    /// Sets the given state bits of a row, the bits serving as their own mask.
    /// </summary>
    internal static unsafe int CListCtrl_SetItemState(CListCtrl* pList, int nItem, uint nState)
    {
        return CListCtrl_SetItemState(pList, nItem, nState, nState);
    }

    internal static unsafe int CListCtrl_SetItemState(CListCtrl* pList, int nItem, uint nState, uint nMask)
    {
        byte* item = stackalloc byte[60];
        for (int i = 0; i < 60; i++)
        {
            item[i] = 0;
        }
        *(uint*)(item + 12) = nState;
        *(uint*)(item + 16) = nMask;
        return SendMessageW((HWND__*)*(int*)((byte*)pList + 32), 4139u, (uint)nItem, (int)item);
    }

    /// <summary>
    /// Creates the dialog's window from its template (class, control id and style of each child,
    /// in place of the dialog resource), binds it to the dialog with its message map and
    /// DoDataExchange, and runs OnInitDialog's UpdateData(FALSE).
    /// </summary>
    internal static unsafe int CDialog_Create(CDialog* pDialog, HWND__* hWndParent, AFX_MSGMAP* messageMap, IntPtr doDataExchange, (string className, int id, uint style)[] template)
    {
        HWND__* hWnd = CreateWindowExW(0u, "#32770", 0x80000000u, hWndParent, 0);
        foreach ((string className, int id, uint style) control in template)
        {
            CreateWindowExW(0u, control.className, 0x50000000u | control.style, hWnd, control.id);
        }
        CWnd_SubclassWindow((CWnd*)pDialog, hWnd);
        int dialog = (int)pDialog;
        int map = (int)messageMap;
        FindStandInWindow(hWnd).WindowProc = (message, wParam, lParam) => AfxWndProc((CWnd*)dialog, (AFX_MSGMAP*)map, message, wParam, lParam);
        dataExchangeFunctions[dialog] = doDataExchange;
        return CWnd_UpdateData((CWnd*)pDialog, 0);
    }

    internal static unsafe void CDialog_OnOK(CDialog* pDialog)
    {
        if (CWnd_UpdateData((CWnd*)pDialog, 1) != 0)
        {
            EndDialog((HWND__*)*(int*)((byte*)pDialog + 32), 1);
        }
    }

    internal static unsafe void CDialog_OnCancel(CDialog* pDialog)
    {
        EndDialog((HWND__*)*(int*)((byte*)pDialog + 32), 2);
    }

    /// <summary>Keyboard messages go through IsDialogMessage, so Enter presses IDOK and Escape
    /// IDCANCEL.</summary>
    internal static unsafe int CDialog_PreTranslateMessage(CDialog* pDialog, tagMSG* pMsg)
    {
        uint message = *(uint*)((byte*)pMsg + 4);
        if (message < 256u || message > 265u)
        {
            return 0;
        }
        return IsDialogMessageW((HWND__*)*(int*)((byte*)pDialog + 32), pMsg);
    }

    /// <summary>CResizableDialog::OnSize: the grip follows the state (no anchored controls here).</summary>
    internal static unsafe void CResizableDialog_OnSize(CResizableDialog* pDialog, uint nType, int cx, int cy)
    {
        if (nType == 3u || nType == 4u)
        {
            return;
        }
        CResizableDialog_UpdateSizeGrip(pDialog);
    }

    /// <summary>The size grip (child AFX_IDW_SIZE_BOX) shows unless the dialog is maximized.</summary>
    internal static unsafe void CResizableDialog_UpdateSizeGrip(CResizableDialog* pDialog)
    {
        HWND__* hWnd = (HWND__*)*(int*)((byte*)pDialog + 32);
        HWND__* grip = GetDlgItem(hWnd, 59393);
        if (grip == null)
        {
            grip = CreateWindowExW(0u, "ScrollBar", 0x40000010u, hWnd, 59393);
        }
        ShowWindow(grip, IsZoomed(hWnd) != 0 ? 0 : 5);
    }

    internal static unsafe void CResizableDialog_Destruct(CResizableDialog* pDialog)
    {
        CWnd_Destructor((CWnd*)pDialog);
    }
}
