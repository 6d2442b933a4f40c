/*
 * Exercises the module runtime's exit-callback list and its unhandled-exception handler. Callbacks
 * are registered through _atexit_helper against the module's own list fields and are run by
 * ShutdownRuntime, while the static Calls log records the order they fire in. The exception theory
 * sets one registry flag at a time, calls the handler, checks that it returns 0 and files no crash
 * report, and deletes both values afterwards.
 */
using System.Collections.Generic;
using Xunit;

public unsafe class ModuleRuntimeTests
{
    private static readonly List<string> Calls = new List<string>();
    private static void First() { Calls.Add("first"); }
    private static void Middle() { Calls.Add("middle"); }
    private static void Last() { Calls.Add("last"); }

    /// <summary>
    /// Pins the module's size, end and begin fields so _atexit_helper can update them in place; it
    /// answers 0 on success and -1 for a null callback.
    /// </summary>
    private static int Register(delegate*<void> func)
    {
        fixed (uint* size = &Module1.__exit_list_size_m)
        fixed (void*** end = &Module1.__onexitend_m)
        fixed (void*** begin = &Module1.__onexitbegin_m)
        {
            return Module1._atexit_helper(func, size, end, begin);
        }
    }

    [Fact]
    public void ThirtyThreeCallbacksGrowTheListAndRunLastFirstOnRelease()
    {
        Calls.Clear();
        Module1.StartModule();
        try
        {
            // The list starts with room for 32 entries, so the 33rd registration has to grow it,
            // here to 64.
            Assert.Equal(32u, Module1.__exit_list_size_m);
            Assert.Equal(0, Register(&First));
            for (int i = 0; i < 31; i++)
            {
                Assert.Equal(0, Register(&Middle));
            }
            Assert.Equal(0, Register(&Last));
            Assert.Equal(64u, Module1.__exit_list_size_m);
            Assert.Empty(Calls);
        }
        finally
        {
            // Shutdown runs the callbacks last-registered first, which gives last, then the 31
            // middle, then first.
            Module1.ShutdownRuntime();
        }
        var expected = new List<string> { "last" };
        for (int i = 0; i < 31; i++)
        {
            expected.Add("middle");
        }
        expected.Add("first");
        Assert.Equal(expected, Calls);
    }

    [Fact]
    public void NullCallbackIsRefused()
    {
        Assert.Equal(-1, Register(null));
    }

    // With both flags set the handler reports and ends the process (read, not run here).
    [Theory]
    [InlineData(true, false)]
    [InlineData(false, true)]
    public void UnhandledExceptionIsLeftAloneUnlessBothFlagsAreSet(bool primary, bool secondary)
    {
        string key = new string(Module1.ConfigKeyName);
        string primaryName = new string(Module1.PrimaryFlagValueName);
        string secondaryName = new string(Module1.SecondaryFlagValueName);
        if (primary) Module1.SetRegistryValue(key, primaryName, 1);
        if (secondary) Module1.SetRegistryValue(key, secondaryName, 1);
        int reports = Module1.CrashReportCount;
        try
        {
            // 0xC0000005 is the Windows access-violation code.
            Assert.Equal(0, Module1.HandleUnhandledException(0xC0000005, null));
            Assert.Equal(reports, Module1.CrashReportCount);
        }
        finally
        {
            Module1.DeleteRegistryValue(key, primaryName);
            Module1.DeleteRegistryValue(key, secondaryName);
        }
    }
}
