/*
 * xUnit tests that operate the automatic-tuning form through its named controls against a drive
 * from TestDrive.Connect. One runs a tuning without command to the end and checks the written
 * registers and the parameter grid. The other gives an out-of-range stroke and checks that one
 * message appears and no register is written. Status texts are compared in English, which Lang.Tr
 * gives only under a non-Chinese UI culture.
 */
using System.Windows.Forms;
using ServoGainAdjustment.AutomaticTuning;
using Utility;
using Xunit;

namespace ServoGainAdjustment.Tests
{
    public class AutotuneFormTests
    {
        [Fact]
        public void TuningWithoutCommandRunsToComplete()
        {
            var drive = TestDrive.Connect(0x366D, 1);
            var form = AutotuneForm.Instance;
            form.Show();
            try
            {
                TestDrive.Find<TextBox>(form, "txtPositionA").Text = "0";
                TestDrive.Find<TextBox>(form, "txtPositionB").Text = "100000";
                TestDrive.Find<NumericUpDown>(form, "numRigidity").Value = 7;
                TestDrive.Find<Button>(form, "btnStart").PerformClick();

                var status = TestDrive.Find<DataGridView>(form, "dgStatus");
                TestDrive.WaitFor(() => Equals(status[1, 0].Value, "Tuning complete") &&
                                        !TestDrive.Find<Button>(form, "btnStop").Enabled);
                // (B - A) * 0.9 * 512 = 46080000
                Assert.Equal(0x2000, drive.Register(1, 0x2109));
                // 46080000 is 0x02BF2000, so the low word 0x2000 goes to 0x2109 and the high word
                // 0x02BF to 0x210A.
                Assert.Equal(0x02BF, drive.Register(1, 0x210A));
                // Bits 8 to 11 of this register must hold the rigidity level 7 set above.
                Assert.Equal(7, drive.Register(1, 0x0202) >> 8 & 0xF);
                // 0 in F1-07 means the form left the tuning configuration.
                Assert.Equal(0, drive.Register(1, 0x2107));
                var paras = TestDrive.Find<DataGridView>(form, "dgParas");
                TestDrive.WaitFor(() => Equals(paras[1, 0].Value, "400"));
                Assert.Equal("P1-00", paras[0, 0].Value);
            }
            finally
            {
                form.Close();
            }
        }

        [Fact]
        public void StrokeOutOfRangeStartsNothing()
        {
            var drive = TestDrive.Connect(0x366D, 1);
            var writes = 0;
            var write = InteractiveInterface.WriteSingleRegister;
            InteractiveInterface.WriteSingleRegister = (slaveAdd, address, value) =>
            {
                // Writes to 0x2E04 only select which register UF-09 answers, so they are not
                // counted.
                writes += address == 0x2E04 ? 0 : 1;
                write(slaveAdd, address, value);
            };
            var form = AutotuneForm.Instance;
            form.Show();
            // Closes the message that the stroke is out of range.
            var closer = new Timer {Interval = 200};
            var messages = 0;
            // PerformClick blocks in the modal message box, but this UI-thread timer still ticks
            // inside its loop and closes the first other open form.
            closer.Tick += delegate
            {
                foreach (Form open in Application.OpenForms)
                {
                    if (open != form)
                    {
                        messages++;
                        open.Close();
                        return;
                    }
                }
            };
            try
            {
                TestDrive.Find<TextBox>(form, "txtPositionA").Text = "0";
                TestDrive.Find<TextBox>(form, "txtPositionB").Text = "2000000";
                closer.Start();
                TestDrive.Find<Button>(form, "btnStart").PerformClick();

                Assert.Equal(1, messages);
                // No counted write means the stroke was rejected before the drive was touched.
                Assert.Equal(0, writes);
                Assert.True(TestDrive.Find<Button>(form, "btnStart").Enabled);
            }
            finally
            {
                closer.Stop();
                form.Close();
            }
        }
    }
}
