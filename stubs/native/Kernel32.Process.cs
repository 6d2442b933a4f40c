// Stands in for kernel32's process functions that were linked into the original image:
// EncodePointer/DecodePointer (a per-process cookie) and TerminateProcess/GetCurrentProcess.
using System;
using System.Runtime.InteropServices;

internal partial class Module1
{
    // Chosen once per process; EncodePointer mixes it into a pointer and DecodePointer takes it out.
    private static readonly uint PointerCookie = (uint)Guid.NewGuid().GetHashCode() | 1;

    internal unsafe static void* EncodePointer(void* ptr)
    {
        uint value = (uint)ptr ^ PointerCookie;
        int shift = (int)(PointerCookie & 31);
        return (void*)((value >> shift) | (value << (32 - shift)));
    }

    internal unsafe static void* DecodePointer(void* ptr)
    {
        int shift = (int)(PointerCookie & 31);
        uint value = ((uint)ptr << shift) | ((uint)ptr >> (32 - shift));
        return (void*)(value ^ PointerCookie);
    }

    /// <summary>The pseudo handle (-1) that stands for the calling process.</summary>
    internal unsafe static void* GetCurrentProcess()
    {
        return (void*)-1;
    }

    /// <summary>
    /// Ends the calling process at once with uExitCode (no managed shutdown runs). Only the
    /// current process has a handle here: any other handle fails with 0.
    /// </summary>
    internal unsafe static int TerminateProcess(void* hProcess, uint uExitCode)
    {
        if (hProcess != GetCurrentProcess())
        {
            return 0;
        }
        _exit((int)uExitCode);
        return 1;
    }

    [DllImport("msvcrt", CallingConvention = CallingConvention.Cdecl)]
    private static extern void _exit(int status);
}
