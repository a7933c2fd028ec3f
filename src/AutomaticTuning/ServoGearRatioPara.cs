/*
 * Pairs a Modbus serial number with an array of short values, set through the public fields or the
 * two-argument constructor.
 */
namespace ServoGainAdjustment.AutomaticTuning
{
    internal class ServoGearRatioPara
    {
        public ushort SerialNumberModbus;
        public short[] Value;

        public ServoGearRatioPara()
        {
        }

        public ServoGearRatioPara(ushort serialNumber, short[] val)
        {
            SerialNumberModbus = serialNumber;
            Value = val;
        }
    }
}
