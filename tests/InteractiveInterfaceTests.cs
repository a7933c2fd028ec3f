using System.Linq;
using Utility;
using Utility.ServoDataStructure;
using Xunit;

namespace ServoGainAdjustment.Tests
{
    public class InteractiveInterfaceTests
    {
        [Fact]
        public void BitFieldWriteKeepsTheOtherFields()
        {
            var drive = TestDrive.Connect(0x366D, 1);
            drive.WriteSingleRegister(1, 0x0202, 0x0F05);

            // Digit .2 is bits 8 to 11, so 0x0F05 with 3 there becomes 0x0305 and digits .0, .1
            // and .3 keep their values.
            InteractiveInterface.WriteSingleParam(1, new ServoParaVal("P2-02.2", 3));

            Assert.Equal(0x0305, drive.Register(1, 0x0202));
            Assert.Equal(5, InteractiveInterface.ReadSingleParam(1, new ServoParaVal("P2-02.0", 0)).Value);
        }

        [Fact]
        public void TwoWordSignedAndUnsignedValues()
        {
            var drive = TestDrive.Connect(0x366D, 1);
            drive.WriteSingleRegister(1, 0x0100, 0xC350); // P1-00, unsigned
            drive.WriteSingleRegister(1, 0x0231, 0xFFFF); // P2-49, signed

            InteractiveInterface.WriteSingleParam(1, new ServoParaVal("P0-92～P0-93", 100000));
            InteractiveInterface.WriteSingleParam(1, new ServoParaVal("P0-94～P0-95", -2));

            // 100000 is 0x000186A0, so the low word 0x86A0 goes to 0x5C and the high word 1 to
            // 0x5D; -2 is 0xFFFFFFFE, whose high word 0xFFFF sits at 0x5F.
            Assert.Equal(0x86A0, drive.Register(1, 0x005C));
            Assert.Equal(0x0001, drive.Register(1, 0x005D));
            Assert.Equal(0xFFFF, drive.Register(1, 0x005F));
            var items = InteractiveInterface.ReadMultParam(1, new[]
            {
                new ServoParaVal("P0-92～P0-93", 0), new ServoParaVal("P0-94～P0-95", 0),
                new ServoParaVal("P1-00", 0), new ServoParaVal("P2-49", 0)
            }.ToList());
            // The same 0xFFFF reads as -1 for the signed P2-49, while 0xC350 reads as 50000 for
            // the unsigned P1-00.
            Assert.Equal(new[] {100000, -2, 50000, -1}, items.ConvertAll(item => item.Value));
        }

        [Fact]
        public void GetParamValAnswersFromTheParameterTable()
        {
            var drive = TestDrive.Connect(0x366D, 9);
            drive.WriteSingleRegister(9, 0x0232, 11); // P2-50

            Assert.Equal(11, InteractiveInterface.GetParamVal(9, "P2-50").Value);
            drive.WriteSingleRegister(9, 0x0232, 12);
            // The drive's change to 12 does not show up here; the table value changes only through
            // UpdataSingleParams.
            Assert.Equal(11, InteractiveInterface.GetParamVal(9, "P2-50").Value);
            InteractiveInterface.UpdataSingleParams(9, new ServoParaVal("P2-50", 13));
            Assert.Equal(13, InteractiveInterface.GetParamVal(9, "P2-50").Value);
        }
    }
}
