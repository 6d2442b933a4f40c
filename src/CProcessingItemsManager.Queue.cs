using System;
using System.Runtime.InteropServices;

internal abstract partial class CProcessingItemsManager
{
    public virtual unsafe void ProcessItems(IReportCollector* reportCollector)
    {
        throw new NotImplementedException();
    }
}
