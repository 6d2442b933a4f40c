// Stands in for kernel32's thread error code, string conversion and critical section set-up that
// were linked into the original image. The conversions do the work on System.Text.Encoding.
using System;
using System.Text;

internal partial class Module1
{
    [ThreadStatic]
    private static uint lastError;

    internal static uint GetLastError()
    {
        return lastError;
    }

    internal static void SetLastError(uint dwErrCode)
    {
        lastError = dwErrCode;
    }

    /// <summary>65001 is UTF-8; 0 (CP_ACP), 1 (CP_OEMCP) and 3 (CP_THREAD_ACP) are the system default.</summary>
    private static Encoding GetCodePageEncoding(uint codePage)
    {
        if (codePage == 65001)
        {
            return new UTF8Encoding(false);
        }
        if (codePage <= 3 && codePage != 2)
        {
            return Encoding.Default;
        }
        try
        {
            return Encoding.GetEncoding((int)codePage);
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// A length of -1 means the source is NUL-terminated and the terminator is converted too. A
    /// target size of 0 returns the size needed; a target too small returns 0 with error 122.
    /// </summary>
    internal static unsafe int MultiByteToWideChar(uint CodePage, uint dwFlags, sbyte* lpMultiByteStr, int cbMultiByte, char* lpWideCharStr, int cchWideChar)
    {
        Encoding encoding = GetCodePageEncoding(CodePage);
        if (encoding == null || lpMultiByteStr == null || cbMultiByte == 0 || cbMultiByte < -1 || cchWideChar < 0 || (lpWideCharStr == null && cchWideChar != 0))
        {
            SetLastError(87);
            return 0;
        }
        if (cbMultiByte == -1)
        {
            cbMultiByte = 1;
            while (lpMultiByteStr[cbMultiByte - 1] != 0)
            {
                cbMultiByte = cbMultiByte + 1;
            }
        }
        int needed = encoding.GetCharCount((byte*)lpMultiByteStr, cbMultiByte);
        if (cchWideChar == 0)
        {
            return needed;
        }
        if (needed > cchWideChar)
        {
            SetLastError(122);
            return 0;
        }
        return encoding.GetChars((byte*)lpMultiByteStr, cbMultiByte, lpWideCharStr, cchWideChar);
    }

    /// <summary>The same contract as MultiByteToWideChar in the other direction; the default-char arguments are not used.</summary>
    internal static unsafe int WideCharToMultiByte(uint CodePage, uint dwFlags, char* lpWideCharStr, int cchWideChar, sbyte* lpMultiByteStr, int cbMultiByte, sbyte* lpDefaultChar, int* lpUsedDefaultChar)
    {
        Encoding encoding = GetCodePageEncoding(CodePage);
        if (encoding == null || lpWideCharStr == null || cchWideChar == 0 || cchWideChar < -1 || cbMultiByte < 0 || (lpMultiByteStr == null && cbMultiByte != 0))
        {
            SetLastError(87);
            return 0;
        }
        if (cchWideChar == -1)
        {
            cchWideChar = 1;
            while (lpWideCharStr[cchWideChar - 1] != 0)
            {
                cchWideChar = cchWideChar + 1;
            }
        }
        int needed = encoding.GetByteCount(lpWideCharStr, cchWideChar);
        if (cbMultiByte == 0)
        {
            return needed;
        }
        if (needed > cbMultiByte)
        {
            SetLastError(122);
            return 0;
        }
        return encoding.GetBytes(lpWideCharStr, cchWideChar, (byte*)lpMultiByteStr, cbMultiByte);
    }

    /// <summary>
    /// Sets up a fresh, unowned critical section: all 24 bytes zeroed, LockCount -1 at offset 4 and
    /// the spin count at offset 20. It cannot fail.
    /// </summary>
    internal static unsafe int InitializeCriticalSectionAndSpinCount(_RTL_CRITICAL_SECTION* lpCriticalSection, uint dwSpinCount)
    {
        for (int i = 0; i < 24; i++)
        {
            ((byte*)lpCriticalSection)[i] = 0;
        }
        *(int*)((byte*)lpCriticalSection + 4) = -1;
        *(uint*)((byte*)lpCriticalSection + 20) = dwSpinCount;
        return 1;
    }
}
