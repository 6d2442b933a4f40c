using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace CrtImplementationDetails
{
    /// <summary>Marks the component's own module: GetModuleHandle resolves method tokens against it.</summary>
    internal static class ThisModule
    {
    }
}

internal partial class Module1
{
    // Runtime state and the lock every read and write of the exit lists happens under.
    private static bool RuntimeInitialized;
    private static readonly object ExitListLock = new object();

    // The two exit-callback lists: begin and end are stored encoded (EncodePointer), size counts entries.
    // Entries are delegate*<void> kept as void*: Mono 6.8 aborts on any pointer-to-function-pointer type.
    internal unsafe static void** __onexitbegin_m;
    internal unsafe static void** __onexitend_m;
    internal static uint __exit_list_size_m;
    internal unsafe static void** __onexitbegin_app_domain;
    internal unsafe static void** __onexitend_app_domain;
    internal static uint __exit_list_size_app_domain;

    // Where the crash-report policy (HandleUnhandledException) reads its two flags in the registry.
    internal static readonly char[] ConfigKeyName = @"Software\PostProcessing\CrashReporting".ToCharArray();
    internal static readonly char[] PrimaryFlagValueName = "SendCrashReports".ToCharArray();
    internal static readonly char[] SecondaryFlagValueName = "CatchUnhandledExceptions".ToCharArray();

    internal static void InitializeRuntime()
    {
        RuntimeInitialized = true;
    }

    internal static bool IsRuntimeInitialized()
    {
        return RuntimeInitialized;
    }

    /// <summary>Takes the exit-list lock; fails while the runtime is not initialized.</summary>
    internal static bool TryLockExitList()
    {
        bool taken = false;
        Monitor.Enter(ExitListLock, ref taken);
        if (taken && !RuntimeInitialized)
        {
            Monitor.Exit(ExitListLock);
            taken = false;
        }
        return taken;
    }

    internal static void UnlockExitList()
    {
        Monitor.Exit(ExitListLock);
    }

    /// <summary>
    /// Starts the module's runtime and sets up both exit lists. Does nothing when it already runs;
    /// ShutdownRuntime releases it again. A failed start throws CrtImplementationDetails.ModuleLoadException.
    /// </summary>
    internal static void StartModule()
    {
        if (IsRuntimeInitialized())
        {
            return;
        }
        Exception failure = null;
        try
        {
            if (_initatexit_m() == 1 && _initatexit_app_domain() == 1)
            {
                return;
            }
        }
        catch (Exception ex)
        {
            failure = ex;
        }
        try
        {
            ShutdownRuntime();
        }
        catch (Exception nested)
        {
            throw new CrtImplementationDetails.ModuleLoadException(CrtImplementationDetails.ModuleLoadException.Nested, nested);
        }
        throw new CrtImplementationDetails.ModuleLoadException("The module's runtime failed to start.", failure);
    }

    /// <summary>
    /// Ends the runtime: takes both exit lists away, then runs the app-domain list and the module
    /// list, each last registered first, and frees them.
    /// </summary>
    internal unsafe static void ReleaseRuntime()
    {
        void** appBegin, appEnd, mBegin, mEnd;
        if (!TryLockExitList())
        {
            return;
        }
        try
        {
            TakeExitList(ref __onexitbegin_app_domain, ref __onexitend_app_domain, ref __exit_list_size_app_domain, out appBegin, out appEnd);
            TakeExitList(ref __onexitbegin_m, ref __onexitend_m, ref __exit_list_size_m, out mBegin, out mEnd);
            RuntimeInitialized = false;
        }
        finally
        {
            UnlockExitList();
        }
        RunExitList(appBegin, appEnd);
        RunExitList(mBegin, mEnd);
    }

    private unsafe static void TakeExitList(ref void** begin_e, ref void** end_e, ref uint size, out void** begin, out void** end)
    {
        begin = begin_e == null ? null : (void**)DecodePointer(begin_e);
        end = end_e == null ? null : (void**)DecodePointer(end_e);
        begin_e = null;
        end_e = null;
        size = 0;
    }

    private unsafe static void RunExitList(void** begin, void** end)
    {
        if (begin == null)
        {
            return;
        }
        while (end > begin)
        {
            end--;
            ((delegate*<void>)*end)();
        }
        Marshal.FreeHGlobal(new IntPtr(begin));
    }
}
