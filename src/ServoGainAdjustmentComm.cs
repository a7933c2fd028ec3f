using System.Collections.Generic;
using Utility;
using Utility.ServoDataStructure;

namespace ServoGainAdjustment
{
    /// <summary>
    /// Drive reads shared by the tuning windows.
    /// </summary>
    internal static class ServoGainAdjustmentComm
    {
        /// <summary>
        /// UF-16: bit 2 enabled, 4 alarm, 7 POT, 8 NOT, 9 at rest.
        /// </summary>
        public static short GetServoStatusWord(byte slaveAdd)
        {
            return InteractiveInterface.ReadHoldingRegisters(slaveAdd, 0x1F10, 1)[0];
        }

        public static bool IsIdle(byte slaveAdd)
        {
            return !ReadwriteOperation.BitsRead(GetServoStatusWord(slaveAdd), 2, 1);
        }

        /// <summary>
        /// Encoder resolution, UF-02/03, low word first.
        /// </summary>
        public static string GetMotorFeedprecision(byte slaveAdd)
        {
            var words = InteractiveInterface.ReadHoldingRegisters(slaveAdd, 0x1F02, 2);
            return ((uint) (ushort) words[1] << 16 | (ushort) words[0]).ToString();
        }

        /// <summary>
        /// Rated speed, UF-04.
        /// </summary>
        public static string GetMotorRatedspeed(byte slaveAdd)
        {
            return InteractiveInterface.ReadHoldingRegisters(slaveAdd, 0x1F04, 1)[0].ToString();
        }

        public static void SetCrcCheck(bool isCheck)
        {
            InteractiveInterface.SetCrcCheck(isCheck);
        }

        /// <summary>
        /// Re-reads every table parameter whose number starts with group into the program's
        /// parameter table.
        /// </summary>
        public static void UpDataGroupParams(byte slaveAdd, string group)
        {
            var items = InteractiveInterface.ParamTable.FindAll(info => info.SerialNumber.StartsWith(group))
                .ConvertAll(info => new ServoParaVal(info.SerialNumber, 0));
            items = InteractiveInterface.ReadMultParam(slaveAdd, items);
            if (items != null)
            {
                items.ForEach(item => InteractiveInterface.UpdataSingleParams(slaveAdd, item));
            }
        }

        /// <summary>
        /// Called when quick adjusting closes: brings the parameter table up to date for every axis.
        /// </summary>
        public static void SetFormState()
        {
            InteractiveInterface.GetAxisCount().ForEach(slaveAdd => UpDataGroupParams(slaveAdd, "P"));
            InteractiveInterface.Notify();
        }
    }
}
