/*
 * Holds the native library name used by the P/Invoke declarations, plus small interop helpers: an
 * identity string delegate and pointer arithmetic. IntPtrOffset adds a byte offset using 32-bit or
 * 64-bit arithmetic to match the process pointer size, so base 0x1000 plus 16 gives 0x1010.
 */
using System;
using UnityEngine;

namespace welvabex
{
    public class LyUtils
    {
        public const string WELVABEX_LIB = "welvabex";

        internal delegate string CreateStringDelegate(string str);

        internal static CreateStringDelegate createStringDelegate = new CreateStringDelegate(CreateString);

        private static string CreateString(string cString)
        {
            return cString;
        }

        [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.MayFail)]
        internal static IntPtr IntPtrOffset(IntPtr pbase, int offset)
        {
            if (IntPtr.Size == 4)
            {
                return (IntPtr) (pbase.ToInt32() + offset);
            }
            else
            {
                return (IntPtr) (pbase.ToInt64() + offset);
            }
        }

    }

}
