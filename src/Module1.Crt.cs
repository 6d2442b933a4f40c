using System;
using System.Runtime.InteropServices;

// The C runtime heap and the operator new/delete family on top of it. Mono maps msvcrt to libc.
internal partial class Module1
{
    [DllImport("msvcrt", CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void* malloc(uint size);

    [DllImport("msvcrt", CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void* calloc(uint count, uint size);

    [DllImport("msvcrt", CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void* realloc(void* block, uint size);

    [DllImport("msvcrt", CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void free(void* block);

    [DllImport("msvcrt", CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void* memmove(void* destination, void* source, uint count);

    // libc's counterpart of _msize: the usable size of a heap block.
    [DllImport("msvcrt", CallingConvention = CallingConvention.Cdecl, EntryPoint = "malloc_usable_size")]
    private static extern unsafe uint BlockSize(void* block);

    /// <summary>
    /// realloc to count * size bytes; every byte past the old block is zeroed. Blocks from calloc and
    /// from here keep their slack behind the requested size zeroed, so only the old usable size is
    /// needed. An overflowing request returns null and leaves the block alone.
    /// </summary>
    internal static unsafe void* _recalloc(void* block, uint count, uint size)
    {
        if (block == null)
        {
            return calloc(count, size);
        }
        ulong total = (ulong)count * size;
        if (total > uint.MaxValue)
        {
            return null;
        }
        uint oldSize = BlockSize(block);
        byte* resized = (byte*)realloc(block, (uint)total);
        if (resized != null)
        {
            uint kept = Math.Min(oldSize, (uint)total);
            uint newSize = BlockSize(resized);
            for (uint i = kept; i < newSize; i++)
            {
                resized[i] = 0;
            }
        }
        return resized;
    }

    /// <summary>operator new: never returns null, a failed allocation throws.</summary>
    internal static unsafe void* AllocateMemory(uint size)
    {
        void* block = malloc(size == 0 ? 1u : size);
        if (block == null)
        {
            throw new OutOfMemoryException();
        }
        return block;
    }

    /// <summary>The 32-byte aligned path for blocks of 4096 bytes or more (see AllocateAligned).</summary>
    internal static unsafe void* AllocateLargeBlock(uint size)
    {
        return AllocateAligned(size);
    }

    /// <summary>operator new[]: the callers saturate an overflowing count to 4294967295, which throws.</summary>
    internal static unsafe void* AllocateRawBlock(uint size)
    {
        return AllocateMemory(size);
    }

    internal static unsafe void @delete(void* block)
    {
        free(block);
    }

    internal static unsafe void @delete(void* block, uint size)
    {
        free(block);
    }

    internal static unsafe void FreeMemory(void* block)
    {
        free(block);
    }

    /// <summary>operator delete[].</summary>
    internal static unsafe void ReleaseMemory(void* block)
    {
        free(block);
    }

    /// <summary>
    /// Frees a block from one of the Allocate*Nodes/Array helpers: one of 4096 bytes or more came
    /// from AllocateAligned and is first turned back into its raw pointer.
    /// </summary>
    internal static unsafe void FreeAllocatorBlock(void* block, uint byteCount)
    {
        if (byteCount >= 4096)
        {
            AdjustAlignedPointer(&block, &byteCount);
        }
        @delete(block, byteCount);
    }

    /// <summary>std::_Xlength_error: a container asked for more elements than fit in 32 bits.</summary>
    internal static void ThrowLengthError()
    {
        throw new ArgumentOutOfRangeException("_Count", "length error: too many elements");
    }

    /// <summary>The CRT's invalid parameter report, which does not return.</summary>
    internal static void _invalid_parameter_noinfo_noreturn()
    {
        throw new ArgumentException("invalid parameter");
    }

    /// <summary>AtlThrow: the same mapping as ThrowForHResult, E_OUTOFMEMORY as a memory exception.</summary>
    internal static void ThrowHResult(int hr)
    {
        ThrowForHResult(hr);
    }
}
