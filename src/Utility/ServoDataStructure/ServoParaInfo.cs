namespace Utility.ServoDataStructure
{
    /// <summary>
    /// One entry of the parameter table: where a parameter lives on the drive and its limits.
    /// </summary>
    public class ServoParaInfo
    {
        public string SerialNumber { get; set; }
        public ushort ModbusAddress { get; set; }
        /// <summary>
        /// First bit of a bit field such as "P2-02.2"; BitLength 0 means the whole word.
        /// </summary>
        public int StartBit { get; set; }
        public int BitLength { get; set; }
        public bool IsUnsigned { get; set; }
        public int Max { get; set; }
        public int DefaultValue { get; set; }
        /// <summary>
        /// 2 for the parameters that span two words, named like "P0-92～P0-93"; low word first.
        /// </summary>
        public int WordCount { get; set; }
    }
}
