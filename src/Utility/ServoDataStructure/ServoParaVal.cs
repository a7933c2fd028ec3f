namespace Utility.ServoDataStructure
{
    /// <summary>
    /// A parameter number, such as "P2-02.2", with its value.
    /// </summary>
    public class ServoParaVal
    {
        public string SerialNumber { get; set; }
        public int Value { get; set; }

        public ServoParaVal()
        {
        }

        public ServoParaVal(string serialNumber, int value)
        {
            SerialNumber = serialNumber;
            Value = value;
        }
    }
}
