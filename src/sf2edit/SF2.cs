/*
 * Fixed-layout structs that Form1 casts over 4-byte generator records copied into unmanaged
 * memory.
 */
using System.Runtime.InteropServices;

namespace sf2edit
{
    [StructLayout(LayoutKind.Explicit)]
    struct genAmountType
    {
        /// <summary>
        /// All three fields sit at offset 0, so the same two bytes read as a byte pair, a signed
        /// value or an unsigned value.
        /// </summary>
        [FieldOffset(0)] public rangesType ranges;
        [FieldOffset(0)] public short shAmount;
        [FieldOffset(0)] public ushort wAmount;
    }

    struct rangesType
    {
        public byte byLo;
        public byte byHi;
    }


    struct sfGenList
    {
        public ushort sfGenOper;
        public genAmountType genAmount;
    }

    struct sfInstGenList
    {
        public ushort sfGenOper;
        public genAmountType genAmount;
    }
}
