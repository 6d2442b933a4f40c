using System;
using Xunit;

public class RuntimeTests
{
    [Fact]
    public void TestsRunInA32BitProcess()
    {
        Assert.Equal(4, IntPtr.Size);
    }
}
