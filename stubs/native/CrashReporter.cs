// Stands in for the crash reporter library (CrashRpt's crExceptionFilter) linked into the original
// image: instead of writing and sending a report it records the call.
internal partial class Module1
{
    internal static int CrashReportCount;

    /// <summary>Records the exception as reported and returns 1 (EXCEPTION_EXECUTE_HANDLER).</summary>
    internal unsafe static int crExceptionFilter(uint code, _EXCEPTION_POINTERS* ep)
    {
        CrashReportCount++;
        return 1;
    }
}
