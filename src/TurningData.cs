/*
 * Reads a fixed set of tuning parameters from each servo axis and stores them per axis address in
 * TuningConfiguration.DefaultParaTune, reporting progress once for each parameter read.
 */
using System;
using System.Collections.Generic;
using Utility;
using Utility.ServoDataStructure;

namespace ServoGainAdjustment
{
    public class TurningData
    {
        public static void ReadParaTune(List<byte> slaveAdds, System.Action<int> processNotify)
        {
            // The dictionary is replaced on every call, so afterwards it holds only the axes in
            // slaveAdds.
            TuningConfiguration.DefaultParaTune =
                new Dictionary<byte, List<ServoParaVal>>();
            // Builds a fresh list for each axis and ignores the address passed in: 22 named
            // parameters plus P2-47 to P2-85, 61 entries in all.
            Utility.Func<byte, List<ServoParaVal>> paraList = delegate
            {
                var servoParaVals = new List<ServoParaVal>();
                #region 32bit_P1-00/01/02,P2-35/36/37, P1-10/11/12, P2-38/39, P2-42, P1-33, P2-41, P2-00.0~P2-00.3, P2-03.0~P2-03.3
                string[] paraNum =
                {
                    "P1-00", "P1-01", "P1-02", "P1-10", "P1-11","P1-12", "P1-33",
                    "P2-00.0", "P2-00.1", "P2-00.2", "P2-00.3",
                    "P2-03.0", "P2-03.1", "P2-03.2", "P2-03.3",
                    "P2-35", "P2-36", "P2-37", "P2-38", "P2-39", "P2-41", "P2-42"
                };
                foreach (var t in paraNum)
                {
                    servoParaVals.Add(new ServoParaVal(t, 0));
                }
                #endregion
                #region 16bit_P2-47~85
                for (var i = 47; i < 86; ++i)
                {
                    servoParaVals.Add(new ServoParaVal("P2-" + i, 0));
                }
                #endregion
                return servoParaVals;
            };
            Utility.Action<byte, int, List<ServoParaVal>> readParaTune = delegate(
                byte slaveAdd, int paraCount, List<ServoParaVal> paraVals)
            {
                foreach (var servoParaVal in paraVals)
                {
                    var paraInfo = InteractiveInterface.GetParamInfo(servoParaVal.SerialNumber);
                    // Each parameter is read indirectly: its Modbus address is written to register
                    // 0x2E04, then one register is read back from 0x1F09.
                    InteractiveInterface.WriteSingleRegister(slaveAdd, 0x2E04, paraInfo.ModbusAddress);
                    var buf = InteractiveInterface.ReadHoldingRegisters(slaveAdd, 0x1F09, 1);
                    // A nonzero BitLength marks a bit field, whose bits are taken out of the raw
                    // register before the value is stored.
                    if (paraInfo.BitLength != 0)
                    {
                        buf[0] = ReadwriteOperation.BitRead(buf[0], paraInfo.StartBit, paraInfo.BitLength);
                    }
                    servoParaVal.Value = paraInfo.IsUnsigned ? ((ushort) buf[0]) : (int) buf[0];
                    if (processNotify != null)
                    {
                        // Called with 1 for each parameter, so a run over two axes reports 2 × 61
                        // = 122 steps.
                        processNotify(1);
                    }
                }
                // If an address appears twice in slaveAdds, the list read for its first occurrence
                // is kept.
                if (!TuningConfiguration.DefaultParaTune.ContainsKey(slaveAdd))
                {
                    TuningConfiguration.DefaultParaTune.Add(slaveAdd, paraVals);
                }
            };
            slaveAdds.ForEach(s => readParaTune(s,slaveAdds.Count,paraList(s)));
        }
    }
}
