/*
 * Drives the quick-adjust window with two axes, slaves 1 and 5. It checks that the monitor polls
 * only the selected tab's slave, and that the monitor checkbox fills the P1-00 box. It also checks
 * that changing numP249 while adjusting writes P2-49 at once, and that the tab cannot change until
 * adjusting is switched off again.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ServoGainAdjustment.QuickAdjusting;
using Utility;
using Xunit;

namespace ServoGainAdjustment.Tests
{
    public class QuickAdjustingFormTests
    {
        [Fact]
        public void AdjustsP249WhileThePanelAndTheMonitorFollowTheSelectedAxis()
        {
            var drive = TestDrive.Connect(0x366D, 1, 5);
            var monitorSlaves = new List<byte>();
            var read = InteractiveInterface.ReadHoldingRegisters;
            // Wraps the read hook to record the slave of each monitor read at 0x1000. The list is
            // locked on every use because these reads and the test's checks can overlap.
            InteractiveInterface.ReadHoldingRegisters = (slaveAdd, address, count) =>
            {
                if (address == 0x1000)
                {
                    lock (monitorSlaves)
                    {
                        monitorSlaves.Add(slaveAdd);
                    }
                }
                return read(slaveAdd, address, count);
            };
            var form = QuickAdjustingForm.Instance;
            form.Show();
            try
            {
                var tabs = TestDrive.Find<TableLayoutPanel>(form, "tableLayoutPanel1").Controls.OfType<TabControl>().Single();
                var axis1 = tabs.TabPages[0];
                TestDrive.WaitFor(() => monitorSlaves.Count > 0);
                lock (monitorSlaves)
                {
                    // Before any tab change, only the first tab's slave 1 is polled.
                    Assert.Equal(new byte[] {1}, monitorSlaves.Distinct());
                }

                drive.WriteSingleRegister(1, 0x0100, 777); // P1-00
                TestDrive.Find<CheckBox>(axis1, "chkMonitor").Checked = true;
                TestDrive.WaitFor(() => TestDrive.Find<TextBox>(axis1, "txtP100").Text == "777");

                TestDrive.Find<Button>(axis1, "btnAdjust").PerformClick();
                TestDrive.Find<NumericUpDown>(axis1, "numP249").Value = 12;
                // The new value reaches register 0x0231 without any further step.
                Assert.Equal(12, drive.Register(1, 0x0231));
                tabs.SelectedIndex = 1;
                // While adjusting, the tab change is refused and the first axis stays selected.
                Assert.Equal(0, tabs.SelectedIndex);

                // A second click takes the form out of adjusting, so the switch to the slave 5 tab
                // goes through.
                TestDrive.Find<Button>(axis1, "btnAdjust").PerformClick();
                tabs.SelectedIndex = 1;
                lock (monitorSlaves)
                {
                    // Earlier reads of slave 1 are cleared, so only polling after the switch is
                    // checked.
                    monitorSlaves.Clear();
                }
                TestDrive.WaitFor(() => monitorSlaves.Count > 0);
                lock (monitorSlaves)
                {
                    Assert.Equal(new byte[] {5}, monitorSlaves.Distinct());
                }
            }
            finally
            {
                // The form is the shared Instance, so it is closed even when an assertion fails.
                form.Close();
            }
        }
    }
}
