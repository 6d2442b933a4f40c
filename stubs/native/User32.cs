// Stands in for user32, linked into the original image: a plain window system. A window is a record
// behind an integer handle holding just what the component asks of it: class, parent, control id,
// text, style (WS_DISABLED, WS_VISIBLE), check state, list rows and their states, column widths,
// timers and repaint requests. Sending calls the window procedure a framework installed (MFC's, see
// Mfc.cs) or else the built-in control behaviour; posted messages wait until DispatchPostedMessages,
// which stands in for the message loop. The key state follows keybd_event, the focus SetFocus.
// CreateWindowExW takes just the class, style, parent and control id.
using System;
using System.Collections.Generic;

internal sealed class StandInWindow
{
    internal int Handle;
    internal int Parent;
    internal int Id;
    internal string ClassName;
    internal string Text = "";
    internal uint Style;
    internal int Check;
    internal bool Zoomed;
    internal int InvalidateCount;
    internal readonly List<string> RowTexts = new List<string>();
    internal readonly List<uint> RowStates = new List<uint>();
    internal readonly Dictionary<int, int> ColumnWidths = new Dictionary<int, int>();
    internal readonly Dictionary<uint, uint> Timers = new Dictionary<uint, uint>();
    internal Func<uint, uint, int, int> WindowProc;
}

internal partial class Module1
{
    internal static readonly Dictionary<int, StandInWindow> StandInWindows = new Dictionary<int, StandInWindow>();
    internal static readonly List<int[]> PostedMessages = new List<int[]>();
    private static readonly HashSet<int> keysDown = new HashSet<int>();
    private static int nextWindowHandle = 0x10000;
    private static int focusWindow;

    internal static unsafe StandInWindow FindStandInWindow(HWND__* hWnd)
    {
        StandInWindow window;
        StandInWindows.TryGetValue((int)hWnd, out window);
        return window;
    }

    internal static unsafe HWND__* CreateWindowExW(uint dwExStyle, string lpClassName, uint dwStyle, HWND__* hWndParent, int id)
    {
        nextWindowHandle += 4;
        StandInWindow window = new StandInWindow { Handle = nextWindowHandle, Parent = (int)hWndParent, Id = id, ClassName = lpClassName, Style = dwStyle };
        StandInWindows.Add(window.Handle, window);
        return (HWND__*)window.Handle;
    }

    /// <summary>Sends WM_DESTROY, destroys the children, sends WM_NCDESTROY and drops the record.</summary>
    internal static unsafe int DestroyWindow(HWND__* hWnd)
    {
        StandInWindow window = FindStandInWindow(hWnd);
        if (window == null)
        {
            SetLastError(1400);
            return 0;
        }
        SendMessageW(hWnd, 2u, 0u, 0);
        foreach (StandInWindow child in new List<StandInWindow>(StandInWindows.Values))
        {
            if (child.Parent == window.Handle)
            {
                DestroyWindow((HWND__*)child.Handle);
            }
        }
        SendMessageW(hWnd, 130u, 0u, 0);
        StandInWindows.Remove(window.Handle);
        PostedMessages.RemoveAll(m => m[0] == window.Handle);
        if (focusWindow == window.Handle)
        {
            focusWindow = 0;
        }
        return 1;
    }

    internal static unsafe int IsWindow(HWND__* hWnd)
    {
        return FindStandInWindow(hWnd) != null ? 1 : 0;
    }

    internal static unsafe HWND__* GetDlgItem(HWND__* hDlg, int nIDDlgItem)
    {
        foreach (StandInWindow window in StandInWindows.Values)
        {
            if (window.Parent == (int)hDlg && window.Id == nIDDlgItem)
            {
                return (HWND__*)window.Handle;
            }
        }
        SetLastError(1421);
        return null;
    }

    internal static unsafe int SendMessageW(HWND__* hWnd, uint Msg, uint wParam, int lParam)
    {
        StandInWindow window = FindStandInWindow(hWnd);
        if (window == null)
        {
            return 0;
        }
        if (window.WindowProc != null)
        {
            return window.WindowProc(Msg, wParam, lParam);
        }
        return DefWindowProcW(hWnd, Msg, wParam, lParam);
    }

    internal static unsafe int PostMessageW(HWND__* hWnd, uint Msg, uint wParam, int lParam)
    {
        if (FindStandInWindow(hWnd) == null)
        {
            SetLastError(1400);
            return 0;
        }
        PostedMessages.Add(new int[] { (int)hWnd, (int)Msg, (int)wParam, lParam });
        return 1;
    }

    /// <summary>The message loop's part: sends each waiting posted message in order.</summary>
    internal static unsafe void DispatchPostedMessages()
    {
        while (PostedMessages.Count > 0)
        {
            int[] message = PostedMessages[0];
            PostedMessages.RemoveAt(0);
            SendMessageW((HWND__*)message[0], (uint)message[1], (uint)message[2], message[3]);
        }
    }

    /// <summary>
    /// The built-in controls: text for every window, check state and BM_CLICK for a "Button" (an
    /// auto check box, style 3, toggles; an auto radio button, style 9, is checked and unchecks the
    /// parent's other auto radio buttons, the one group its dialogs have; each notifies its parent
    /// with BN_CLICKED), rows, row states, LVN_ITEMCHANGED notifications and column widths for a
    /// "SysListView32".
    /// </summary>
    internal static unsafe int DefWindowProcW(HWND__* hWnd, uint Msg, uint wParam, int lParam)
    {
        StandInWindow window = FindStandInWindow(hWnd);
        if (window == null)
        {
            return 0;
        }
        switch (Msg)
        {
            case 12u:
                window.Text = new string((char*)lParam);
                return 1;
            case 13u:
            {
                if (wParam == 0)
                {
                    return 0;
                }
                int count = Math.Min(window.Text.Length, (int)wParam - 1);
                for (int i = 0; i < count; i++)
                {
                    ((char*)lParam)[i] = window.Text[i];
                }
                ((char*)lParam)[count] = '\0';
                return count;
            }
            case 14u:
                return window.Text.Length;
        }
        if (window.ClassName == "Button")
        {
            switch (Msg)
            {
                case 240u:
                    return window.Check;
                case 241u:
                    window.Check = (int)wParam;
                    return 0;
                case 245u:
                    if ((window.Style & 0x08000000u) != 0)
                    {
                        return 0;
                    }
                    if ((window.Style & 15u) == 3u)
                    {
                        window.Check = window.Check == 1 ? 0 : 1;
                    }
                    if ((window.Style & 15u) == 9u)
                    {
                        foreach (StandInWindow sibling in StandInWindows.Values)
                        {
                            if (sibling.Parent == window.Parent && sibling.ClassName == "Button" && (sibling.Style & 15u) == 9u)
                            {
                                sibling.Check = sibling == window ? 1 : 0;
                            }
                        }
                    }
                    SendMessageW((HWND__*)window.Parent, 273u, (uint)window.Id, window.Handle);
                    return 0;
            }
        }
        if (window.ClassName == "SysListView32")
        {
            List<uint> states = window.RowStates;
            switch (Msg)
            {
                case 4100u:
                    return states.Count;
                case 4105u:
                    states.Clear();
                    window.RowTexts.Clear();
                    return 1;
                case 4108u:
                    for (int i = (int)wParam + 1; i < states.Count; i++)
                    {
                        if ((states[i] & (uint)lParam & 3u) == ((uint)lParam & 3u))
                        {
                            return i;
                        }
                    }
                    return -1;
                case 4126u:
                    window.ColumnWidths[(int)wParam] = lParam;
                    return 1;
                case 4139u:
                {
                    // LVITEM: state at +12 under the mask at +16; item -1 means every row.
                    uint state = *(uint*)((byte*)lParam + 12);
                    uint mask = *(uint*)((byte*)lParam + 16);
                    int first = (int)wParam == -1 ? 0 : (int)wParam;
                    int last = (int)wParam == -1 ? states.Count - 1 : (int)wParam;
                    if (first >= states.Count)
                    {
                        return 0;
                    }
                    for (int i = first; i <= last && i < states.Count; i++)
                    {
                        uint oldState = states[i];
                        uint newState = oldState & ~mask | state & mask;
                        if (newState != oldState)
                        {
                            states[i] = newState;
                            NotifyItemChanged(window, i, newState, oldState);
                        }
                    }
                    return 1;
                }
                case 4140u:
                    return (int)(states[(int)wParam] & (uint)lParam);
                case 4146u:
                    return states.FindAll(s => (s & 2u) != 0).Count;
                case 4173u:
                {
                    // LVITEMW: mask +0, iItem +4, state +12, stateMask +16, pszText +20.
                    byte* item = (byte*)lParam;
                    int index = Math.Min(Math.Max(*(int*)(item + 4), 0), states.Count);
                    uint mask = *(uint*)item;
                    window.RowTexts.Insert(index, (mask & 1u) != 0 ? new string(*(char**)(item + 20)) : "");
                    states.Insert(index, (mask & 8u) != 0 ? *(uint*)(item + 12) & *(uint*)(item + 16) : 0u);
                    return index;
                }
            }
        }
        return 0;
    }

    private static unsafe void NotifyItemChanged(StandInWindow list, int item, uint newState, uint oldState)
    {
        byte* notify = stackalloc byte[44];
        for (int i = 0; i < 44; i++)
        {
            notify[i] = 0;
        }
        *(int*)notify = list.Handle;
        *(int*)(notify + 4) = list.Id;
        *(int*)(notify + 8) = -101;
        *(int*)(notify + 12) = item;
        *(uint*)(notify + 20) = newState;
        *(uint*)(notify + 24) = oldState;
        *(uint*)(notify + 28) = 8u;
        SendMessageW((HWND__*)list.Parent, 78u, (uint)list.Id, (int)notify);
    }

    /// <summary>Ends a dialog by hiding it.</summary>
    internal static unsafe int EndDialog(HWND__* hDlg, int nResult)
    {
        if (IsWindow(hDlg) == 0)
        {
            return 0;
        }
        ShowWindow(hDlg, 0);
        return 1;
    }

    /// <summary>
    /// Takes a message for the dialog or one of its children: Enter sends IDOK and Escape IDCANCEL
    /// to the dialog, any other message goes to its window.
    /// </summary>
    internal static unsafe int IsDialogMessageW(HWND__* hDlg, tagMSG* lpMsg)
    {
        StandInWindow target = FindStandInWindow(*(HWND__**)lpMsg);
        if (target == null || target.Handle != (int)hDlg && target.Parent != (int)hDlg)
        {
            return 0;
        }
        uint message = *(uint*)((byte*)lpMsg + 4);
        uint wParam = *(uint*)((byte*)lpMsg + 8);
        if (message == 256u && (wParam == 13u || wParam == 27u))
        {
            SendMessageW(hDlg, 273u, wParam == 13u ? 1u : 2u, 0);
            return 1;
        }
        SendMessageW((HWND__*)target.Handle, message, wParam, *(int*)((byte*)lpMsg + 12));
        return 1;
    }

    internal static unsafe int InvalidateRect(HWND__* hWnd, void* lpRect, int bErase)
    {
        StandInWindow window = FindStandInWindow(hWnd);
        if (window == null)
        {
            return 0;
        }
        window.InvalidateCount++;
        return 1;
    }

    /// <summary>Returns nonzero when the window was disabled before.</summary>
    internal static unsafe int EnableWindow(HWND__* hWnd, int bEnable)
    {
        StandInWindow window = FindStandInWindow(hWnd);
        if (window == null)
        {
            return 0;
        }
        int wasDisabled = (window.Style & 0x08000000u) != 0 ? 1 : 0;
        window.Style = bEnable != 0 ? window.Style & ~0x08000000u : window.Style | 0x08000000u;
        return wasDisabled;
    }

    internal static unsafe int IsWindowEnabled(HWND__* hWnd)
    {
        StandInWindow window = FindStandInWindow(hWnd);
        return window != null && (window.Style & 0x08000000u) == 0 ? 1 : 0;
    }

    /// <summary>SW_HIDE (0) hides, any other command shows; SW_MAXIMIZE (3) zooms, SW_SHOWNORMAL (1),
    /// SW_MINIMIZE (6) and SW_RESTORE (9) unzoom. Returns nonzero when the window was visible.</summary>
    internal static unsafe int ShowWindow(HWND__* hWnd, int nCmdShow)
    {
        StandInWindow window = FindStandInWindow(hWnd);
        if (window == null)
        {
            return 0;
        }
        int wasVisible = (window.Style & 0x10000000u) != 0 ? 1 : 0;
        window.Style = nCmdShow == 0 ? window.Style & ~0x10000000u : window.Style | 0x10000000u;
        if (nCmdShow == 3 || nCmdShow == 1 || nCmdShow == 6 || nCmdShow == 9)
        {
            window.Zoomed = nCmdShow == 3;
        }
        return wasVisible;
    }

    internal static unsafe int IsWindowVisible(HWND__* hWnd)
    {
        StandInWindow window = FindStandInWindow(hWnd);
        return window != null && (window.Style & 0x10000000u) != 0 ? 1 : 0;
    }

    internal static unsafe int IsZoomed(HWND__* hWnd)
    {
        StandInWindow window = FindStandInWindow(hWnd);
        return window != null && window.Zoomed ? 1 : 0;
    }

    internal static unsafe HWND__* GetFocus()
    {
        return (HWND__*)focusWindow;
    }

    internal static unsafe HWND__* SetFocus(HWND__* hWnd)
    {
        int previous = focusWindow;
        focusWindow = FindStandInWindow(hWnd) != null ? (int)hWnd : 0;
        return (HWND__*)previous;
    }

    /// <summary>KEYEVENTF_KEYUP (2) in dwFlags releases the key, otherwise it is held.</summary>
    internal static void keybd_event(byte bVk, byte bScan, uint dwFlags, uint dwExtraInfo)
    {
        if ((dwFlags & 2u) != 0)
        {
            keysDown.Remove(bVk);
        }
        else
        {
            keysDown.Add(bVk);
        }
    }

    internal static short GetAsyncKeyState(int vKey)
    {
        return keysDown.Contains(vKey) ? unchecked((short)0x8000) : (short)0;
    }

    /// <summary>A window's timer: the id comes back, or 0 for a window that does not exist.</summary>
    internal static unsafe uint SetTimer(HWND__* hWnd, uint nIDEvent, uint uElapse, void* lpTimerFunc)
    {
        StandInWindow window = FindStandInWindow(hWnd);
        if (window == null)
        {
            SetLastError(1400);
            return 0;
        }
        window.Timers[nIDEvent] = uElapse;
        return nIDEvent;
    }

    internal static unsafe int KillTimer(HWND__* hWnd, uint uIDEvent)
    {
        StandInWindow window = FindStandInWindow(hWnd);
        return window != null && window.Timers.Remove(uIDEvent) ? 1 : 0;
    }
}
