/*
 * Runtime start-up, shutdown and exit-list support for a C++ module. TryInitializeRuntime and
 * ShutdownRuntime wrap the runtime calls. _initatexit_m and _initatexit_app_domain each allocate a
 * 128-byte exit list of 32 entries and store its begin and end pointers encoded. _atexit_helper
 * appends a function pointer to such a list under a lock, growing the list when it is full.
 * ResolveFunctionPointer turns method tokens into entry points through this module's handle, and
 * HandleUnhandledException checks two config flags to decide whether to run crExceptionFilter and
 * end the process.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

namespace CrtImplementationDetails
{
    /// <summary>
    /// Exception for a module that failed to load, with a constructor that rebuilds it from
    /// serialization data.
    /// </summary>
    [Serializable]
    internal class ModuleLoadException : Exception
    {
        /// <summary>
        /// Message text for a failure that followed the primary failure to load.
        /// </summary>
        public const string Nested = "A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n";

        protected ModuleLoadException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }

        public ModuleLoadException(string message, Exception innerException) : base(message, innerException)
        {
        }

        public ModuleLoadException(string message) : base(message)
        {
        }
    }
}

internal partial class Module1
{
    [SecurityCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    [DebuggerStepThrough]
    internal static bool TryInitializeRuntime()
    {
        // Success is judged by IsRuntimeInitialized after the call, not by anything
        // InitializeRuntime returns.
        InitializeRuntime();
        return IsRuntimeInitialized();
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void ShutdownRuntime()
    {
        ReleaseRuntime();
    }

    [SecurityCritical]
    internal unsafe static int _atexit_helper(delegate*<void> func, uint* __pexit_list_size, void*** __ponexitend_e, void*** __ponexitbegin_e)
    {
        delegate*<void> result = null;
        // A null function is refused with -1 before the lock is taken.
        if (func == null)
        {
            return -1;
        }
        // If the lock cannot be taken, nothing is added and -1 is returned.
        if (TryLockExitList() == true)
        {
            try
            {
                try
                {
                    // Begin and end are stored encoded, so they are decoded here and re-encoded
                    // when written back.
                    void** ponexitbegin_e = (void**)DecodePointer(*__ponexitbegin_e);
                    void** ponexitend_e = (void**)DecodePointer(*__ponexitend_e);
                    // Pointer difference in bytes between the end and the start of the list.
                    int usedBytes = (int)((nint)ponexitend_e - (nint)ponexitbegin_e);
                    // The entry count is taken as used bytes divided by 4. The list grows once it
                    // holds more than size - 1 entries, i.e. when it is full.
                    if (*__pexit_list_size - 1 < (uint)(usedBytes >> 2))
                    {
                        try
                        {
                            // The new byte size adds the current byte size, capped at 2048: 32
                            // entries grow from 128 to 256 bytes, and 1024 entries grow from 4096
                            // to 6144 bytes.
                            uint exit_list_size = *__pexit_list_size * 4;
                            uint list_size_to_increase;
                            if (exit_list_size < 2048)
                            {
                                list_size_to_increase = exit_list_size;
                            }
                            else
                            {
                                list_size_to_increase = 2048;
                            }
                            IntPtr new_ptr = new IntPtr((int)(exit_list_size + list_size_to_increase));
                            IntPtr ponexitbegin_e_ptr = new IntPtr(ponexitbegin_e);
                            IntPtr val = Marshal.ReAllocHGlobal(ponexitbegin_e_ptr, new_ptr);
                            // The end pointer is rebuilt from the saved byte offset because
                            // ReAllocHGlobal may move the block.
                            ponexitend_e = (void**)((nint)val.ToPointer() + usedBytes);
                            ponexitbegin_e = (void**)val.ToPointer();
                            // The entry count grows by itself, capped at 512, to match the byte
                            // growth: 32 becomes 64, and 1024 becomes 1536.
                            uint pexit_list_size_org = *__pexit_list_size;
                            uint size_to_add;
                            if (512 < pexit_list_size_org)
                            {
                                size_to_add = 512;
                            }
                            else
                            {
                                size_to_add = pexit_list_size_org;
                            }
                            *__pexit_list_size = pexit_list_size_org + size_to_add;
                        }
                        catch (OutOfMemoryException)
                        {
                            // If the larger allocation fails, the list is retried with room for
                            // just 4 more entries: 32 entries ask for 144 bytes and the size
                            // becomes 36.
                            IntPtr new_ptr2 = new IntPtr((int)(*__pexit_list_size * 4 + 16));
                            IntPtr ponexitbegin_e_ptr2 = new IntPtr(ponexitbegin_e);
                            IntPtr val2 = Marshal.ReAllocHGlobal(ponexitbegin_e_ptr2, new_ptr2);
                            // End is moved by the same distance the block moved.
                            ponexitend_e = (void**)((nint)val2.ToPointer() - (nint)ponexitbegin_e + (nint)ponexitend_e);
                            ponexitbegin_e = (void**)val2.ToPointer();
                            *__pexit_list_size = *__pexit_list_size + 4;
                        }
                    }
                    *ponexitend_e = func;
                    // After the function is written at the old end, the end advances one entry.
                    ponexitend_e = ponexitend_e + 1;
                    // result marks success; it stays null if an OutOfMemoryException skipped the
                    // append.
                    result = func;
                    *__ponexitbegin_e = (void**)EncodePointer(ponexitbegin_e);
                    *__ponexitend_e = (void**)EncodePointer(ponexitend_e);
                }
                catch (OutOfMemoryException)
                {
                }
            }
            finally
            {
                // The lock is released on every path, including when an exception other than
                // OutOfMemoryException escapes.
                UnlockExitList();
            }

            // 0 means the function was appended; -1 covers a null function, a lock that could not
            // be taken and a failed allocation.
            if (result != null)
            {
                return 0;
            }
        }
        return -1;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal unsafe static int _initatexit_m()
    {
        bool flag = true;
        int result = 0;
        // Returns 1 only when the runtime initialized and the list was set up, and 0 otherwise.
        if (TryInitializeRuntime() == flag)
        {
            // 128 bytes hold 32 four-byte entries; begin and end start equal, which marks an empty
            // list.
            IntPtr val = Marshal.AllocHGlobal(128);
            __onexitbegin_m = (void**)EncodePointer(val.ToPointer());
            __onexitend_m = __onexitbegin_m;
            __exit_list_size_m = 32;
            result = 1;
        }
        return result;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal unsafe static int _initatexit_app_domain()
    {
        bool flag = true;
        // Unlike _initatexit_m, this returns 1 even when the runtime did not initialize and no
        // list was allocated.
        if (TryInitializeRuntime() == flag)
        {
            IntPtr val = Marshal.AllocHGlobal(128);
            __onexitbegin_app_domain = (void**)EncodePointer(val.ToPointer());
            __onexitend_app_domain = __onexitbegin_app_domain;
            __exit_list_size_app_domain = 32;
        }
        return 1;
    }

    [DebuggerStepThrough]
    internal static ModuleHandle GetModuleHandle()
    {
        // Method tokens passed to ResolveFunctionPointer are resolved against the module that
        // contains CrtImplementationDetails.ThisModule.
        ModuleHandle moduleHandle = typeof(CrtImplementationDetails.ThisModule).Module.ModuleHandle;
        return moduleHandle;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static delegate*<void*> ResolveFunctionPointer(delegate*<void*> methodToken)
    {
        ModuleHandle moduleHandle = GetModuleHandle();
        // The pointer value is used as a metadata token, resolved to a method in this module, and
        // its native entry point is returned.
        RuntimeMethodHandle runtimeMethodHandle = moduleHandle.ResolveMethodHandle((int)methodToken);
        IntPtr val = runtimeMethodHandle.GetFunctionPointer();
        return (delegate*<void*>)val.ToPointer();
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsPrimaryFlagSet()
    {
        bool result = false;
        string text = new string(PrimaryFlagValueName);
        // QueryConfigValue is called with a null output buffer, so only its return code counts,
        // and 0 means the flag is set.
        int iResult = QueryConfigValue(new string(ConfigKeyName), text, null);
        if (iResult == 0)
        {
            result = true;
        }
        return result;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsSecondaryFlagSet()
    {
        bool result = false;
        string text = new string(SecondaryFlagValueName);
        // Same check as IsPrimaryFlagSet, using the secondary value name.
        int iResult = QueryConfigValue(new string(ConfigKeyName), text, null);
        if (iResult == 0)
        {
            result = true;
        }
        return result;
    }

    internal unsafe static int HandleUnhandledException(uint exceptionCode, _EXCEPTION_POINTERS* pep)
    {
        int result;
        // With the secondary flag off, 0 is returned and the exception is left alone; only when
        // both flags are set are crExceptionFilter and TerminateProcess, with exit code 1, called.
        if (IsSecondaryFlagSet() == false)
        {
            result = 0;
        }
        else if (IsPrimaryFlagSet() != false)
        {
            crExceptionFilter(exceptionCode, pep);
            TerminateProcess(GetCurrentProcess(), 1);
            result = 1;
        }
        else
        {
            result = 0;
        }
        return result;
    }
}
