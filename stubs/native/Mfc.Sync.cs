// Stands in for MFC's CSingleLock destructor (afxmt) over a CCriticalSection, and for kernel32's
// LeaveCriticalSection that it ends in; both were linked into the original image.
internal partial class Module1
{
    /// <summary>
    /// ~CSingleLock: a lock still held (m_bAcquired at offset 8) is released on its object
    /// (m_pObject at offset 0, a CCriticalSection whose CRITICAL_SECTION sits at offset 8).
    /// </summary>
    internal static unsafe void CSingleLock_Destruct(CSingleLock* singleLock)
    {
        if (*(int*)((byte*)singleLock + 8) != 0)
        {
            byte* section = *(byte**)singleLock;
            LeaveCriticalSection((_RTL_CRITICAL_SECTION*)(section + 8));
            *(int*)((byte*)singleLock + 8) = 0;
        }
    }

    /// <summary>
    /// One level of ownership is given up (RecursionCount at offset 8); the last one clears the
    /// owning thread (offset 12). LockCount (offset 4) counts back towards -1, unowned.
    /// </summary>
    internal static unsafe void LeaveCriticalSection(_RTL_CRITICAL_SECTION* lpCriticalSection)
    {
        byte* cs = (byte*)lpCriticalSection;
        *(int*)(cs + 8) = *(int*)(cs + 8) - 1;
        if (*(int*)(cs + 8) == 0)
        {
            *(int*)(cs + 12) = 0;
        }
        *(int*)(cs + 4) = *(int*)(cs + 4) - 1;
    }
}
