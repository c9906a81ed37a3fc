// Stand-in for the native side of the GARDETRA print engine, which can't be had here: the module's
// memory and string functions (Module1), which Print and std's pairs call. Print keeps the pointers it
// gets from AllocateMemory in 4-byte slots, so on a 64-bit process AllocateMemory hands out blocks
// mapped below 2 GB, where an address fits an int (Linux under Mono).
using System;
using System.Runtime.InteropServices;
using System.Text;

internal static unsafe class Module1
{
    private const int PROT_READ_WRITE = 3;
    private const int MAP_PRIVATE_ANONYMOUS = 0x22;
    private const long LOW = 0x10000000;
    private const long HIGH = 0x80000000;
    private const long STEP = 0x10000;

    private static readonly object s_lock = new object();
    private static long s_nNext = LOW;

    [DllImport("libc")]
    private static extern IntPtr mmap(IntPtr addr, UIntPtr length, int prot, int flags, int fd, IntPtr offset);

    [DllImport("libc")]
    private static extern int munmap(IntPtr addr, UIntPtr length);

    /// <summary>
    /// A zeroed block of the given size. Each block is mapped on its own at the next free address
    /// from 256 MB up (wrapping once to reuse freed ones), with its mapped length in the 16 bytes
    /// before it.
    /// </summary>
    public static void* AllocateMemory(uint size)
    {
        ulong length = (ulong)size + 16;
        bool bWrapped = false;
        lock (s_lock)
        {
            while (true)
            {
                if (s_nNext + (long)length > HIGH)
                {
                    if (bWrapped)
                        throw new OutOfMemoryException();
                    bWrapped = true;
                    s_nNext = LOW;
                }
                IntPtr hint = new IntPtr(s_nNext);
                IntPtr p = mmap(hint, new UIntPtr(length), PROT_READ_WRITE, MAP_PRIVATE_ANONYMOUS, -1, IntPtr.Zero);
                s_nNext += ((long)length + STEP - 1) / STEP * STEP;
                if (p == hint)
                {
                    *(ulong*)p = length;
                    return (byte*)p + 16;
                }
                if (p != new IntPtr(-1))
                    munmap(p, new UIntPtr(length));
            }
        }
    }

    public static void FreeMemory(void* block)
    {
        if (block == null)
            return;
        byte* p = (byte*)block - 16;
        munmap((IntPtr)p, new UIntPtr(*(ulong*)p));
    }

    /// <summary>
    /// A block whose address was kept in a 4-byte slot.
    /// </summary>
    public static void FreeMemory(int block)
    {
        FreeMemory((void*)(uint)block);
    }

    public static void @delete(void* block)
    {
        FreeMemory(block);
    }

    /// <summary>
    /// The engine's global handles are its blocks.
    /// </summary>
    public static uint GlobalFree(uint handle)
    {
        FreeMemory((void*)handle);
        return 0;
    }

    /// <summary>
    /// A null-terminated copy of s in the system's code page.
    /// </summary>
    public static sbyte* StringToCString(string s)
    {
        if (s == null)
            return null;
        byte[] bytes = Encoding.Default.GetBytes(s);
        byte* p = (byte*)AllocateMemory((uint)bytes.Length + 1);
        Marshal.Copy(bytes, 0, (IntPtr)p, bytes.Length);
        return (sbyte*)p;
    }

    /// <summary>
    /// The native assignment of std's pairs: a copy of their native size.
    /// </summary>
    public static void AssignPairA(std.NativePtrPairA* target, std.NativePtrPairA* source)
    {
        Buffer.MemoryCopy(source, target, 0x130, 0x130);
    }

    public static void AssignPairB(std.NativePtrPairB* target, std.NativePtrPairB* source)
    {
        Buffer.MemoryCopy(source, target, 0x58, 0x58);
    }
}
