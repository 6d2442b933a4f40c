using System;
using Xunit;

// The queue's settings and the module runtime are process-wide, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class RuntimeTests
{
    [Fact]
    public void TestsRunInA32BitProcess()
    {
        Assert.Equal(4, IntPtr.Size);
    }
}
