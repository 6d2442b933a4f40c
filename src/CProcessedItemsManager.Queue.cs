using System.Collections.Generic;
using TormeraItems;

internal partial class CProcessedItemsManager
{
    public CProcessedItemsManager(ManagedInterfaces.IMoInterfaceForPPQ moInterface)
        : base(PpqJobType.None, null)
    {
        moInterfaceForPPQ = moInterface;
        mapWishlistUIDToSessionId = new Dictionary<string, int>();
    }

    /// <summary>
    /// A processed item has done all its stages and leaves the queue.
    /// </summary>
    private unsafe void OnItemFinished(CPostProcessingItem* item)
    {
        Module1.RemoveItem(item);
    }

    /// <summary>
    /// Items that a filter took out are deleted instead of finished.
    /// </summary>
    private unsafe bool CheckIfRunningItemMustBeDeleted(CPostProcessingItem* item)
    {
        return Module1.isFilteredOut(item);
    }
}
