/*
 * Queue manager for Identify_Fingerprinting jobs. It holds a native fingerprint manager and allows
 * one free slot per pass.
 */
using System.Runtime.CompilerServices;
using TormeraItems;

internal partial class CFPUploadManager : CProcessingItemsManager
{
    private unsafe IFingerprintManager* m_pFPManager;

    public unsafe CFPUploadManager(CProcessingItemsManager pNext, IFingerprintManager* pFPManager)
        : base(PpqJobType.Identify_Fingerprinting, pNext)
    {
        m_pFPManager = pFPManager;
    }

    public override unsafe void ProcessItems(IReportCollector* reportCollector)
    {
        m_uiFreeSlots = 1u;
        base.ProcessItems(reportCollector);
    }
}
