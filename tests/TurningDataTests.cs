/*
 * Checks that TurningData.ReadParaTune reads the tuning parameters of both axes into
 * TuningConfiguration.DefaultParaTune, writing the indirect address register 0x2E04 once per
 * parameter.
 */
using System.Collections.Generic;
using Utility;
using Xunit;

namespace ServoGainAdjustment.Tests
{
    public class TurningDataTests
    {
        [Fact]
        public void ReadParaTuneReadsEveryAxisThroughTheIndirectAddress()
        {
            var drive = TestDrive.Connect(0x366D, 1, 2);
            drive.WriteSingleRegister(2, 0x0121, 0xC350); // P1-33, unsigned
            drive.WriteSingleRegister(2, 0x0200, 0x4321); // P2-00.0…P2-00.3
            var addressWrites = 0;
            var write = InteractiveInterface.WriteSingleRegister;
            InteractiveInterface.WriteSingleRegister = (slaveAdd, address, value) =>
            {
                // Counts writes to 0x2E04 while still passing every write on to the drive.
                addressWrites += address == 0x2E04 ? 1 : 0;
                write(slaveAdd, address, value);
            };
            var progress = 0;

            TurningData.ReadParaTune(new List<byte> {1, 2}, n => progress += n);

            // 61 parameters on each of two axes make 122 address writes, and the progress steps
            // add up to the same 122.
            Assert.Equal(122, addressWrites);
            Assert.Equal(122, progress);
            Assert.Equal(61, TuningConfiguration.DefaultParaTune[1].Count);
            var axis2 = TuningConfiguration.DefaultParaTune[2];
            Assert.Equal(61, axis2.Count);
            Assert.Equal(400, TuningConfiguration.DefaultParaTune[1].Find(p => p.SerialNumber == "P1-00").Value);
            Assert.Equal(50000, axis2.Find(p => p.SerialNumber == "P1-33").Value);
            // 0xC350 reads as 50000 for the unsigned P1-33, and digit .2 of 0x4321 is 3.
            Assert.Equal(3, axis2.Find(p => p.SerialNumber == "P2-00.2").Value);
        }
    }
}
