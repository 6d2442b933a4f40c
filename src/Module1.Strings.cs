using System;
using ATL;

// The ATL wide string slot (CStringW, FixedSizeHandle, NameBuffer, CSimpleStringW): 4 bytes holding
// a NUL-terminated UTF-16 buffer from the C runtime heap, or null for the empty string.
internal partial class Module1
{
    private static readonly unsafe char* EmptyWideString = (char*)calloc(1u, 2u);

    /// <summary>The text of the slot; an empty slot gives "".</summary>
    internal static unsafe char* GetStringBuffer(NameBuffer* str)
    {
        char* data = *(char**)str;
        return data != null ? data : EmptyWideString;
    }

    internal static unsafe char* CSimpleString_GetString(CSimpleStringW* str)
    {
        return GetStringBuffer((NameBuffer*)str);
    }

    internal static unsafe void CStringW_Destruct(CStringW* str)
    {
        FreeStringBuffer((WideStringBuffer*)str);
    }

    /// <summary>Gives the target its own copy of the source's text; an empty source empties it.</summary>
    internal static unsafe void AssignString(FixedSizeHandle* target, FixedSizeHandle* source)
    {
        char* text = *(char**)source;
        if (target == source)
        {
            return;
        }
        char* copy = null;
        if (text != null && *text != 0)
        {
            uint length = 0;
            while (text[length] != 0)
            {
                length = length + 1;
            }
            copy = (char*)AllocateMemory((length + 1) * 2);
            memmove(copy, text, (length + 1) * 2);
        }
        FreeStringBuffer((WideStringBuffer*)target);
        *(char**)target = copy;
    }

    /// <summary>
    /// CStringW::Compare: an ordinal comparison of the UTF-16 units (wcscmp), case-sensitive.
    /// Returns -1, 0 or 1.
    /// </summary>
    internal static unsafe int CompareWideString(FixedSizeHandle* str, char* psz)
    {
        char* left = GetStringBuffer((NameBuffer*)str);
        while (*left == *psz && *left != 0)
        {
            left = left + 1;
            psz = psz + 1;
        }
        return *left < *psz ? -1 : (*left > *psz ? 1 : 0);
    }

    /// <summary>
    /// std::string's compare(const char*) >= 0: bytes compared as unsigned over the shorter length,
    /// then the shorter string orders first. The text sits inline below a capacity of 16, else
    /// offset 0 points to it; the length is at offset 16 and the capacity at offset 20.
    /// </summary>
    internal static unsafe bool IsGreaterOrEqual(std.NarrowString* left, sbyte* right)
    {
        byte* text = *(uint*)((byte*)left + 20) >= 16 ? *(byte**)left : (byte*)left;
        uint length = *(uint*)((byte*)left + 16);
        uint rightLength = 0;
        while (right[rightLength] != 0)
        {
            rightLength = rightLength + 1;
        }
        uint count = Math.Min(length, rightLength);
        for (uint i = 0; i < count; i++)
        {
            if (text[i] != ((byte*)right)[i])
            {
                return text[i] > ((byte*)right)[i];
            }
        }
        return length >= rightLength;
    }
}
