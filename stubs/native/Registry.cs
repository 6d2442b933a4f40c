// Stands in for the Windows registry that the crash-report policy reads (QueryConfigValue in
// d/Module1.cs): a plain store of DWORD values by key and value name, filled by the host or a test.
using System;
using System.Collections.Generic;

internal partial class Module1
{
    private static readonly Dictionary<string, uint> RegistryValues = new Dictionary<string, uint>(StringComparer.OrdinalIgnoreCase);

    internal static void SetRegistryValue(string keyName, string valueName, uint value)
    {
        lock (RegistryValues)
        {
            RegistryValues[keyName + "\\" + valueName] = value;
        }
    }

    internal static void DeleteRegistryValue(string keyName, string valueName)
    {
        lock (RegistryValues)
        {
            RegistryValues.Remove(keyName + "\\" + valueName);
        }
    }

    /// <summary>
    /// Reads the DWORD valueName under keyName into data. Returns 0 (ERROR_SUCCESS) when the value
    /// exists, 2 (ERROR_FILE_NOT_FOUND) when not; a null data only checks that it exists.
    /// </summary>
    internal unsafe static int QueryConfigValue(string keyName, string valueName, uint* data)
    {
        uint value;
        lock (RegistryValues)
        {
            if (!RegistryValues.TryGetValue(keyName + "\\" + valueName, out value))
            {
                return 2;
            }
        }
        if (data != null)
        {
            *data = value;
        }
        return 0;
    }
}
