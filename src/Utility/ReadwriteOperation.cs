namespace Utility
{
    /// <summary>
    /// Reads and writes bit fields of a 16-bit register value.
    /// </summary>
    public static class ReadwriteOperation
    {
        public static short BitRead(short value, int startBit, int bitLength)
        {
            return (short) ((value >> startBit) & ((1 << bitLength) - 1));
        }

        public static bool BitsRead(short value, int startBit, int bitLength)
        {
            return BitRead(value, startBit, bitLength) != 0;
        }

        /// <summary>
        /// Returns value with the field at startBit replaced by the low bitLength bits of field.
        /// </summary>
        public static short BitWrite(short field, short value, int startBit, int bitLength)
        {
            var mask = ((1 << bitLength) - 1) << startBit;
            return (short) ((value & ~mask) | ((field << startBit) & mask));
        }
    }
}
