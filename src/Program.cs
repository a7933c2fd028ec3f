/*
 * Parses the command line, points every InteractiveInterface hook at a ServoDriveStub loaded from
 * an image file, and opens one of two forms. It opens the quick adjusting form, or reads the
 * default tuning parameters for all axes and then opens the auto tune form.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using ServoGainAdjustment.AutomaticTuning;
using ServoGainAdjustment.QuickAdjusting;
using Stubs;
using Utility;

namespace ServoGainAdjustment
{
    internal static class Program
    {
        /// <summary>
        /// ServoGainAdjustment.exe autotune|quick [slave addresses…] [image file], on the stand-in drive.
        /// </summary>
        [STAThread]
        private static void Main(string[] args)
        {
            var window = "autotune";
            var slaveAdds = new List<byte>();
            var imageFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ServoDriveImage.txt");
            // Arguments may come in any order, and later ones override earlier ones. For example,
            // "quick 3 drive.txt" gives the quick window, axis 3 and image drive.txt. "300" fails
            // byte.TryParse and becomes the image file.
            foreach (var arg in args)
            {
                byte slaveAdd;
                if (arg == "autotune" || arg == "quick")
                {
                    window = arg;
                }
                else if (byte.TryParse(arg, out slaveAdd))
                {
                    slaveAdds.Add(slaveAdd);
                }
                else
                {
                    imageFile = arg;
                }
            }
            // With no address given, axis 1 is used.
            if (slaveAdds.Count == 0)
            {
                slaveAdds.Add(1);
            }
            // Must run before any form opens, because the forms reach the drive only through these
            // hooks.
            ConnectDrive(new ServoDriveStub(imageFile), slaveAdds);
            Application.EnableVisualStyles();
            if (window == "quick")
            {
                Application.Run(QuickAdjustingForm.Instance);
                return;
            }
            var count = 0;
            // count adds up each reported n, and the carriage return rewrites the same console
            // line with the running total.
            TurningData.ReadParaTune(slaveAdds, n => Console.Write("\r{0} {1}", Lang.Tr("读取默认整定参数"), count += n));
            Console.WriteLine();
            foreach (var pair in TuningConfiguration.DefaultParaTune)
            {
                Console.WriteLine("Axis {0}: {1}", pair.Key, pair.Value.Count);
            }
            Application.Run(AutotuneForm.Instance);
        }

        /// <summary>
        /// Connects every InteractiveInterface hook to the drive and reads its firmware version and
        /// series.
        /// </summary>
        public static void ConnectDrive(ServoDriveStub drive, List<byte> slaveAdds)
        {
            // Each call returns a new copy of the list.
            InteractiveInterface.GetAxisCount = () => new List<byte>(slaveAdds);
            InteractiveInterface.IsSerialPortOpen = () => true;
            InteractiveInterface.ReadHoldingRegisters = drive.ReadHoldingRegisters;
            InteractiveInterface.WriteSingleRegister = drive.WriteSingleRegister;
            InteractiveInterface.WriteMultipleRegisters = drive.WriteMultipleRegisters;
            InteractiveInterface.CloseTimer = drive.CloseTimer;
            InteractiveInterface.OpenTimer = drive.OpenTimer;
            InteractiveInterface.SetCrcCheck = drive.SetCrcCheck;
            InteractiveInterface.LogPringting = Console.Write;
            InteractiveInterface.Notify = () => Console.WriteLine(Lang.Tr("参数表已更新"));
            // Firmware and series are read once from the first slave, and these values serve every
            // axis.
            var firmware = (ushort) drive.ReadHoldingRegisters(slaveAdds[0], 0x1F00, 1)[0];
            var series = drive.ReadHoldingRegisters(slaveAdds[0], 0x1F01, 1)[0];
            // The version text is parsed as hex, so "365C" becomes 13916. The comparison is >=, so
            // equal firmware counts as later.
            InteractiveInterface.IsLaterVersion = version => firmware >= Convert.ToUInt16(version, 16);
            InteractiveInterface.IsDs5C = () => series == 0x5C;
        }
    }
}
