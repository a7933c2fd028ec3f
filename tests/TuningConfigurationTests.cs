using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using Utility;
using Xunit;

namespace ServoGainAdjustment.Tests
{
    public class TuningConfigurationTests
    {
        [Fact]
        public void PositionFeedbackBeforeAndFrom366D()
        {
            TestDrive.Connect(0x364F, 1);
            Assert.Equal(51234, TuningConfiguration.PositionFeedback(1));
            var drive = TestDrive.Connect(0x366D, 1);
            drive.WriteMultipleRegisters(1, 0x1039, new ushort[] {0x0000, 0x0000, 0x0001, 0x0000});
            // The four words at 0x1039 make a 64-bit value, low word first: only the third word is
            // 1, giving 1 << 32.
            Assert.Equal(1L << 32, TuningConfiguration.PositionFeedback(1));
        }

        [Fact]
        public void ReadGearRatioBranches()
        {
            // The pulse count in P0-11/P0-12: from 366D the encoder resolution stands for it.
            TestDrive.Connect(0x366D, 1);
            Assert.Equal(512, TuningConfiguration.ReadGearRatio(1));
            var drive = TestDrive.Connect(0x364F, 1);
            // At 0x364F the image's pulse count gives 2^26 / 10000, about 6710.89.
            Assert.Equal(Math.Pow(2, 26) / 10000, TuningConfiguration.ReadGearRatio(1));
            // No pulse count: the gear P0-13/P0-14.
            drive.WriteMultipleRegisters(1, 0x000B, new ushort[] {0, 0, 2, 1});
            // P0-11/P0-12 zeroed with P0-13 = 2 and P0-14 = 1 gives 1024; below, 100000 over 25000
            // = 4 gives 2048, each 512 times the ratio.
            Assert.Equal(1024, TuningConfiguration.ReadGearRatio(1));
            // No gear either: P0-92～P0-93 over P0-94～P0-95.
            drive.WriteMultipleRegisters(1, 0x000D, new ushort[] {0, 0});
            drive.WriteMultipleRegisters(1, 0x005C, new ushort[] {0x86A0, 0x0001, 25000, 0});
            Assert.Equal(2048, TuningConfiguration.ReadGearRatio(1));
            drive.WriteMultipleRegisters(1, 0x005C, new ushort[] {0, 0});
            Assert.Equal(0, TuningConfiguration.ReadGearRatio(1));
        }

        [Fact]
        public void ConfigCircleIsAtLeastOneHundredth()
        {
            TestDrive.Connect(0x366D, 1);
            // A move from 5 to 5 has no length, yet the answer is held at 0.01.
            Assert.Equal(0.01, TuningConfiguration.ConfigCircle(1, new TextBox {Text = "5"}, new TextBox {Text = "5"}));
        }

        [Fact]
        public void SetLimitWritesANegativeTravelSignedAndItsMagnitude()
        {
            var drive = TestDrive.Connect(0x366D, 1);
            // gearRatio is a static field set directly so the written travel does not depend on
            // the image.
            TuningConfiguration.gearRatio = 1;
            int pn = 0, pp = 100000;

            TuningConfiguration.SetLimit(1, ref pn, ref pp);

            // -90000
            Assert.Equal(0xA070, drive.Register(1, 0x2109));
            // -90000 is 0xFFFEA070 in two's complement, split low word first into 0x2109 and
            // 0x210A; P2-87/P2-88 at 0x0257 and 0x0258 get the magnitude 90000 = 0x00015F90.
            Assert.Equal(0xFFFE, drive.Register(1, 0x210A));
            Assert.Equal(0x5F90, drive.Register(1, 0x0257));
            Assert.Equal(0x0001, drive.Register(1, 0x0258));
        }

        [Fact]
        public void JudgeLimitRangeAgainstTheStrokeLimit()
        {
            // The image's stroke limit P2-87/P2-88 is 0x100000.
            TestDrive.Connect(0x366D, 1);
            var positionA = new TextBox {Text = "0"};
            // 0 to 100000 lies inside 0x100000 (1048576) and answers false; 0 to 2000000 goes past
            // it and answers true.
            Assert.False(TuningConfiguration.JudgeLimitRange(1, positionA, new TextBox {Text = "100000"}));
            Assert.True(TuningConfiguration.JudgeLimitRange(1, positionA, new TextBox {Text = "2000000"}));
        }

        [Fact]
        public void ReadStatusAndSetServoEnableAnswerTrueOnFailure()
        {
            var drive = TestDrive.Connect(0x366D, 1);
            Assert.True(TuningConfiguration.ReadStatus(1));
            TuningConfiguration.ConfigurationSettingMode(1, 0x100);
            Assert.False(TuningConfiguration.ReadStatus(1));

            Assert.False(TuningConfiguration.SetServoEnable(1));
            // A successful enable answers false and leaves 0x0204 in 0x1F10.
            Assert.Equal(0x0204, drive.Register(1, 0x1F10));
            // A drive that does not take the enable.
            var write = InteractiveInterface.WriteSingleRegister;
            // Drops each nonzero write to 0x2105 but passes every other write, a zero there
            // included, so the enable never takes and SetServoEnable answers true.
            InteractiveInterface.WriteSingleRegister = (slaveAdd, address, value) =>
            {
                if (address != 0x2105 || value == 0)
                {
                    write(slaveAdd, address, value);
                }
            };
            Assert.True(TuningConfiguration.SetServoEnable(1));
        }

        [Fact]
        public async Task SetSelftuningModeGivesUpWhenTheServoIsNotEnabled()
        {
            var drive = TestDrive.Connect(0x366D, 1);
            // Runs on a pool thread so a hang cannot block the test; with the servo never enabled,
            // the call must answer false and leave 0x2107 at 0.
            var setting = Task.Run(() => TuningConfiguration.SetSelftuningMode(1, 0, 0, true));

            // A wait without end fails here after 15 s.
            Assert.Same(setting, await Task.WhenAny(setting, Task.Delay(15000)));
            Assert.False(await setting);
            Assert.Equal(0, drive.Register(1, 0x2107));
        }

        [Fact]
        public void GetErrorStateAnswersMinusFiveWithTheIidError()
        {
            var drive = TestDrive.Connect(0x366D, 1);
            TuningConfiguration.InitStatusInfo();
            // Code 2 at 0x1F1B is paired with -5, for which the inertia message is expected.
            drive.WriteSingleRegister(1, 0x1F1B, 2);

            Assert.Equal("Servo not enabled", TuningConfiguration.GetErrorState(1, -2));
            Assert.Equal("Identified inertia out of range", TuningConfiguration.GetErrorState(1, -5));
        }

        [Fact]
        public void ReadSpeedAccSpeedFallsBackToDefaultsTogether()
        {
            var drive = TestDrive.Connect(0x366D, 1);
            // Maximum is raised from the NumericUpDown default of 100, which would not accept 500
            // or 800.
            var speed = new NumericUpDown {Maximum = 65535};
            var acceleration = new NumericUpDown {Maximum = 65535};
            drive.WriteMultipleRegisters(1, 0x0259, new ushort[] {0, 50});
            TuningConfiguration.ReadSpeedAccSpeed(1, speed, acceleration);
            // A zero speed at 0x0259 brings both defaults, 500 and 100, even though the
            // acceleration word holds 50.
            Assert.Equal(new[] {500m, 100m}, new[] {speed.Value, acceleration.Value});

            drive.WriteMultipleRegisters(1, 0x0259, new ushort[] {800, 50});
            TuningConfiguration.ReadSpeedAccSpeed(1, speed, acceleration);
            // With a nonzero speed, both words are taken as read.
            Assert.Equal(new[] {800m, 50m}, new[] {speed.Value, acceleration.Value});
        }

        [Fact]
        public void MaxSpeedFallsBackToTwoThirdsOfTheRatedSpeed()
        {
            var drive = TestDrive.Connect(0x366D, 1);
            Assert.Equal("2000", TuningConfiguration.MaxSpeed(1));
            drive.WriteSingleRegister(1, 0x0211, 1500);
            // With the image's values the answer is 2000; once P2-17 at 0x0211 holds 1500, that
            // value comes back as text.
            Assert.Equal("1500", TuningConfiguration.MaxSpeed(1));
        }
    }
}
