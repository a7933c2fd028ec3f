using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Stubs;
using Xunit;

// The tests share the program's static hooks and windows, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ServoGainAdjustment.Tests
{
    /// <summary>
    /// Connects the program to a new stand-in drive through the start's own wiring.
    /// </summary>
    internal static class TestDrive
    {
        public static ServoDriveStub Connect(ushort firmware, params byte[] slaveAdds)
        {
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
            var drive = new ServoDriveStub(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ServoDriveImage.txt"));
            foreach (var slaveAdd in slaveAdds)
            {
                drive.WriteSingleRegister(slaveAdd, 0x1F00, firmware);
            }
            Program.ConnectDrive(drive, new List<byte>(slaveAdds));
            return drive;
        }

        public static ushort Register(this ServoDriveStub drive, byte slaveAdd, ushort address)
        {
            return (ushort) drive.ReadHoldingRegisters(slaveAdd, address, 1)[0];
        }

        /// <summary>
        /// Pumps the window messages until the condition holds, for at most ten seconds.
        /// </summary>
        public static void WaitFor(Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(watch.ElapsedMilliseconds < 10000, "timed out");
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T) parent.Controls.Find(name, true)[0];
        }
    }
}
