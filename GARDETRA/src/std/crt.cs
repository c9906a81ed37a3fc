/*
 * Three structs that stand for native objects whose sizes in bytes are given beside each. Each has
 * a static helper that takes target and source pointers.
 */
using Microsoft.VisualC;
using System.Runtime.CompilerServices;
using System.Security;

namespace std
{
    [NativeCppClass]
    [DebugInfoInPDB]
    [MiscellaneousBits(64)]
    unsafe internal struct NativePtrPairA // sizeof() = 0x130
    {
        [SpecialName]
        unsafe public static void ForwardPairA(NativePtrPairA* target, NativePtrPairA* source)
        {
            // Copies source into target through Module1.AssignPairA; both pointers must address
            // valid 0x130-byte objects.
            Module1.AssignPairA(target, source);
        }
    }

    [NativeCppClass]
    [MiscellaneousBits(64)]
    [DebugInfoInPDB]
    internal struct NativePtrPairB // sizeof() = 0x58
    {
        [SpecialName]
        unsafe public static void ForwardPairB(NativePtrPairB* target, NativePtrPairB* source)
        {
            // Copies source into target through Module1.AssignPairB; both pointers must address
            // valid 0x58-byte objects.
            Module1.AssignPairB(target, source);
        }
    }

    [MiscellaneousBits(64)]
    [NativeCppClass]
    [DebugInfoInPDB]
    unsafe internal struct NativePtrPairC // sizeof() = 0x1C8
    {
        [SpecialName]
        unsafe public static void ForwardPairC(NativePtrPairC* target, NativePtrPairC* source) { }
    }
}
