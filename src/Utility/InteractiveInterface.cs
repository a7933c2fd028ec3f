using System;
using System.Collections.Generic;
using System.IO;
using Utility.ServoDataStructure;

namespace Utility
{
    /// <summary>
    /// The bridge to the drive and to the program around this module. The hooks are set by the
    /// start; the parameter reads and writes below are built on them and on the parameter table.
    /// </summary>
    public static class InteractiveInterface
    {
        #region Hooks

        public static Func<List<byte>> GetAxisCount;
        /// <summary>
        /// True when the drive's firmware is at least the given hex version, such as "365C".
        /// </summary>
        public static Func<string, bool> IsLaterVersion;
        public static Func<bool> IsDs5C;
        public static Func<bool> IsSerialPortOpen;
        public static Func<byte, ushort, ushort, short[]> ReadHoldingRegisters;
        public static Action<byte, ushort, ushort> WriteSingleRegister;
        public static Action<byte, ushort, ushort[]> WriteMultipleRegisters;
        public static Action CloseTimer;
        public static Action OpenTimer;
        public static Action<bool> SetCrcCheck;
        public static Action<string> LogPringting;
        /// <summary>
        /// Tells the program that its parameter table has changed.
        /// </summary>
        public static Action Notify;

        #endregion

        /// <summary>
        /// The parameter table shipped beside the program.
        /// </summary>
        public static readonly List<ServoParaInfo> ParamTable = ReadParamTable();

        /// <summary>
        /// The parameter values that the program holds for each axis.
        /// </summary>
        private static readonly Dictionary<byte, Dictionary<string, int>> ParamVals =
            new Dictionary<byte, Dictionary<string, int>>();

        private static List<ServoParaInfo> ReadParamTable()
        {
            var table = new List<ServoParaInfo>();
            var file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                "ParamTable.txt");
            foreach (var line in File.ReadAllLines(file))
            {
                // number, Modbus address, start bit, bit length, unsigned, max, default
                var fields = line.Split((char[]) null, StringSplitOptions.RemoveEmptyEntries);
                if (fields.Length != 7 || fields[0].StartsWith("#"))
                {
                    continue;
                }
                table.Add(new ServoParaInfo
                {
                    SerialNumber = fields[0],
                    ModbusAddress = Convert.ToUInt16(fields[1], 16),
                    StartBit = int.Parse(fields[2]),
                    BitLength = int.Parse(fields[3]),
                    IsUnsigned = fields[4] == "1",
                    Max = int.Parse(fields[5]),
                    DefaultValue = int.Parse(fields[6]),
                    WordCount = fields[0].Contains("～") ? 2 : 1
                });
            }
            return table;
        }

        public static ServoParaInfo GetParamInfo(string serialNumber)
        {
            return ParamTable.Find(info => info.SerialNumber == serialNumber);
        }

        public static bool IsExistParam(string serialNumber)
        {
            return GetParamInfo(serialNumber) != null;
        }

        /// <summary>
        /// A ServoParaVal for the first table entry whose number starts with serialNumber.
        /// </summary>
        public static ServoParaVal GetFirstParamInfo(byte slaveAdd, string serialNumber)
        {
            var info = ParamTable.Find(item => item.SerialNumber.StartsWith(serialNumber));
            return new ServoParaVal(info.SerialNumber, 0);
        }

        public static ServoParaVal ReadSingleParam(byte slaveAdd, ServoParaVal item)
        {
            var info = GetParamInfo(item.SerialNumber);
            var words = ReadHoldingRegisters(slaveAdd, info.ModbusAddress, (ushort) info.WordCount);
            if (info.WordCount == 2)
            {
                item.Value = (ushort) words[0] | (words[1] << 16);
            }
            else if (info.BitLength != 0)
            {
                item.Value = ReadwriteOperation.BitRead(words[0], info.StartBit, info.BitLength);
            }
            else
            {
                item.Value = info.IsUnsigned ? (ushort) words[0] : (int) words[0];
            }
            return item;
        }

        /// <summary>
        /// Reads every item; null when the port is closed.
        /// </summary>
        public static List<ServoParaVal> ReadMultParam(byte slaveAdd, List<ServoParaVal> items)
        {
            if (!IsSerialPortOpen())
            {
                return null;
            }
            items.ForEach(item => ReadSingleParam(slaveAdd, item));
            return items;
        }

        public static void WriteSingleParam(byte slaveAdd, ServoParaVal item)
        {
            var info = GetParamInfo(item.SerialNumber);
            if (info.WordCount == 2)
            {
                WriteMultipleRegisters(slaveAdd, info.ModbusAddress,
                    new[] {(ushort) (item.Value & 0xFFFF), (ushort) (item.Value >> 16)});
            }
            else if (info.BitLength != 0)
            {
                // A bit field is read, changed and written back, so the other fields stay.
                var word = ReadHoldingRegisters(slaveAdd, info.ModbusAddress, 1)[0];
                WriteSingleRegister(slaveAdd, info.ModbusAddress,
                    (ushort) ReadwriteOperation.BitWrite((short) item.Value, word, info.StartBit, info.BitLength));
            }
            else
            {
                WriteSingleRegister(slaveAdd, info.ModbusAddress, (ushort) item.Value);
            }
        }

        public static void WriteMultParam(byte slaveAdd, List<ServoParaVal> items)
        {
            items.ForEach(item => WriteSingleParam(slaveAdd, item));
        }

        /// <summary>
        /// Stores a value in the program's parameter table.
        /// </summary>
        public static void UpdataSingleParams(byte slaveAdd, ServoParaVal item)
        {
            lock (ParamVals)
            {
                if (!ParamVals.ContainsKey(slaveAdd))
                {
                    ParamVals.Add(slaveAdd, new Dictionary<string, int>());
                }
                ParamVals[slaveAdd][item.SerialNumber] = item.Value;
            }
        }

        /// <summary>
        /// Answers from the program's parameter table; the drive is read only for a number not yet
        /// held.
        /// </summary>
        public static ServoParaVal GetParamVal(byte slaveAdd, string serialNumber)
        {
            int value;
            lock (ParamVals)
            {
                if (ParamVals.ContainsKey(slaveAdd) && ParamVals[slaveAdd].TryGetValue(serialNumber, out value))
                {
                    return new ServoParaVal(serialNumber, value);
                }
            }
            var item = ReadSingleParam(slaveAdd, new ServoParaVal(serialNumber, 0));
            UpdataSingleParams(slaveAdd, item);
            return item;
        }
    }
}
