// Stands in for the host UI library's prompt-filter control (CPromptFilterCtl), linked into the
// original image: a text control that calls its listener with the new text (a CStringW) whenever
// its text changes. The listener is kept in the control's window record as its window procedure.
internal partial class Module1
{
    internal static unsafe void CPromptFilterCtl_SetListener(CPromptFilterCtl* pCtl, CEditNegativeFilterDlg* pListener, delegate*<CEditNegativeFilterDlg*, ATL.FixedSizeHandle*, CPromptFilterCtl*, void> onChanged)
    {
        int hWnd = *(int*)((byte*)pCtl + 32);
        int ctl = (int)pCtl;
        int listener = (int)pListener;
        int callback = (int)onChanged;
        FindStandInWindow((HWND__*)hWnd).WindowProc = (message, wParam, lParam) =>
        {
            int result = DefWindowProcW((HWND__*)hWnd, message, wParam, lParam);
            if (message == 12u)
            {
                char* text = (char*)lParam;
                ((delegate*<CEditNegativeFilterDlg*, ATL.FixedSizeHandle*, CPromptFilterCtl*, void>)callback)((CEditNegativeFilterDlg*)listener, (ATL.FixedSizeHandle*)&text, (CPromptFilterCtl*)ctl);
            }
            return result;
        };
    }
}
