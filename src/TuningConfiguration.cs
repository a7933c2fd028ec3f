/*
 * Drives a servo through holding-register and parameter reads and writes on InteractiveInterface
 * to set up, start and monitor automatic gain tuning. It checks the start conditions (control
 * mode, enable mode, alarm and limit bits). It converts a user stroke into pulses with an
 * electronic gear ratio and writes travel distance, direction, speed and tuning mode. It polls the
 * tuning status registers and shows their labels in grids. All state is static and shared:
 * ConfigCircle or CalculatedCoin sets gearRatio, which InchStroke, SetLimit and OldSetLimit read.
 * InitStatusInfo must load MStatus before any label lookup, and ReadGearRatioLocaWidth must fill
 * GearRatioParas before CalculatedCoin or WritetoStatusRegister. Many steps branch on firmware
 * version checks such as "364F", "365C" and "366D".
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Threading;
using System.Windows.Forms;
using ServoGainAdjustment.AutomaticTuning;
using Utility;
using Utility.ServoDataStructure;

namespace ServoGainAdjustment
{
    /// <summary>
    /// AutomaticTuning的辅助类
    /// </summary>
    internal class TuningConfiguration
    {
        #region 变量

        /// <summary>
        /// Pulses per user unit used to scale strokes. ReadGearRatio (through ConfigCircle) and
        /// CalculatedCoin compute it with different formulas, and whichever ran last decides what
        /// the stroke writers use.
        /// </summary>
        public static double gearRatio;
        /// <summary>
        /// Register and status-value tables, plus the list of related parameter names. It stays
        /// empty until InitStatusInfo loads them, and every label lookup below depends on that.
        /// </summary>
        public static AutoTuneParas MStatus = new AutoTuneParas();
        /// <summary>
        /// Order matters: CalculatedCoin reads GearRatioParas by index, so 0 is 0x000B, 1 is
        /// 0x000C, 2 is 0x000D, 3 is 0x000E and 4 is 0x500.
        /// </summary>
        private static readonly UInt16[] GearRatioRegisters = { 0x000B, 0x000C, 0x000D, 0x000E, 0x500 };

        /// <summary>
        /// Snapshot of the five GearRatioRegisters values taken by ReadGearRatioLocaWidth.
        /// WritetoStatusRegister writes it back later to restore them.
        /// </summary>
        private static readonly List<ServoGearRatioPara> GearRatioParas =
            new List<ServoGearRatioPara>();

        /// <summary>
        /// Per-slave parameter lists that DefaultValWrite writes on firmware older than 365C. There
        /// the indexer throws if no entry exists for the slave address.
        /// </summary>
        public static Dictionary<byte, List<ServoParaVal>> DefaultParaTune =
            new Dictionary<byte, List<ServoParaVal>>();

        /// <summary>
        /// Latest related-parameter values read by ReadRelatedParas and shown by UpdataParaDg. It
        /// is replaced only with a non-null read result.
        /// </summary>
        private static List<ServoParaVal> _relParasData = new List<ServoParaVal>();
        /// <summary>
        /// Guards the replacement of _relParasData in ReadRelatedParas.
        /// </summary>
        private static readonly object Locker = new object();

        #endregion

        #region 初始化配置

        /// <summary>
        ///     初始化状态信息
        /// </summary>
        public static void InitStatusInfo()
        {
            // Must run before InitstatusRegDg, GetErrorState or UpDataStatusRegDg, since those
            // Find entries in MStatus.AllRegisterTypes and dereference the result.
            MStatus.ReadStatusRegisterTypeXml();
        }

        /// <summary>
        ///     初始化statusRegDg
        /// </summary>
        /// <param name="dg"></param>
        public static void InitstatusRegDg(DataGridView dg)
        {
            // Find returns null when no UF-24 entry was loaded, and the next use of value would
            // then throw.
            var value = MStatus.AllRegisterTypes.Find(it => it.SerialNumber == "UF-24");
            // Puts the UF-24 name in column 0 of row 0. UpDataStatusRegDg later fills column 1 of
            // the same row, so this call must come first.
            dg.Rows.Add();
            var dgVal = Lang.Nation == "zh-CHS" ? value.NumberInfo : value.NumberInfo_En;
            dg[0, 0].Value = dgVal;
        }

        /// <summary>
        ///     初始化updatedParaDg
        /// </summary>
        /// <param name="dg"></param>
        public static void InitupdatedParaDg(DataGridView dg)
        {
            // Adds one row per related parameter, so UpdataParaDg can index _relParasData by row
            // number.
            dg.Rows.Add(MStatus.RelatedParas.Count);
            for (var i = 0; i < MStatus.RelatedParas.Count; i++)
            {
                dg[0, i].Value = MStatus.RelatedParas[i];
            }
        }

        /// <summary>
        ///     查询惯量比
        /// </summary>
        /// <param name="slaveAdd"></param>
        /// <returns></returns>
        public static double GetInertiaRatio(byte slaveAdd)
        {
            // On firmware older than 364F, or when the version-check delegate is unset, the
            // neutral ratio 1 is returned without touching the drive.
            if (InteractiveInterface.IsLaterVersion == null || !InteractiveInterface.IsLaterVersion("364F"))
            {
                return 1;
            }

            var item = new ServoParaVal {SerialNumber = "P2-15"};
            item = InteractiveInterface.ReadSingleParam(slaveAdd, item);
            // P2-15 is stored in hundredths; a raw 250 gives 2.5.
            return item.Value / 100.0;
        }

        /// <summary>
        ///     最大惯量比
        /// </summary>
        /// <returns></returns>
        public static int GetMaxInertiaRatio()
        {
            if (InteractiveInterface.IsLaterVersion == null || !InteractiveInterface.IsLaterVersion("364F"))
            {
                // -1 marks that the maximum is not available on this firmware.
                return -1;
            }

            // Integer division drops the fraction; a Max of 3050 gives 30.
            return InteractiveInterface.GetParamInfo("P2-15").Max / 100;
        }

        /// <summary>
        ///     设置惯量比
        /// </summary>
        /// <param name="slaveAdd"></param>
        /// <param name="val"></param>
        public static void SetInertiaRatio(byte slaveAdd, decimal val)
        {
            // Scales to hundredths and truncates; 2.57 becomes 257.
            var item = new ServoParaVal {SerialNumber = "P2-15", Value = (int) (val*100)};
            // The drive is written first, then the local parameter copy is updated and listeners
            // are notified, so the UI shows the new value.
            InteractiveInterface.WriteSingleParam(slaveAdd, item);
            InteractiveInterface.UpdataSingleParams(slaveAdd, item);
            InteractiveInterface.Notify();
            // Writes 1 to 0x210B, the same register SetSelftuningMode uses for the tuning
            // direction value.
            InteractiveInterface.WriteSingleRegister(slaveAdd, 0x210B, 0x0001);
        }
        #endregion

        #region Common

        /// <summary>
        ///     设置点动速度
        /// </summary>
        /// <param name="slaveAdd"></param>
        /// <param name="a"></param>
        public static void InchingSpeed(byte slaveAdd, NumericUpDown a)
        {
            // Convert.ToUInt16 throws on text that is not a number in 0..65535. Nothing is written
            // then.
            InteractiveInterface.WriteSingleRegister(slaveAdd, 0x0312, Convert.ToUInt16(a.Text));
        }

        /// <summary>
        ///     F1-00写入
        /// </summary>
        /// <param name="slaveAdd"></param>
        /// <param name="val"></param>
        public static void OldInchModel(byte slaveAdd, Int16 val)
        {
            // Same register as MotorRotation; both write the given value to 0x2100 unchanged.
            InteractiveInterface.WriteSingleRegister(slaveAdd, 0x2100, (ushort) val);
        }

        /// <summary>
        ///     Enable F1-05写入
        /// </summary>
        /// <param name="slaveAdd"></param>
        /// <param name="val"></param>
        public static void EnableMode(byte slaveAdd, Int16 val)
        {
            InteractiveInterface.WriteSingleRegister(slaveAdd, 0x2105, (ushort) val);
            // The 50 ms pause spaces consecutive enable writes, such as the 0-then-1 pair in
            // SetServoEnable.
            Thread.Sleep(50);
        }

        /// <summary>
        ///     电机旋转
        /// </summary>
        /// <param name="slaveAdd"></param>
        /// <param name="val"></param>
        public static void MotorRotation(byte slaveAdd, Int16 val)
        {
            InteractiveInterface.WriteSingleRegister(slaveAdd, 0x2100, (ushort) val);
        }

        /// <summary>
        ///     反馈脉冲数
        /// </summary>
        /// <param name="slaveAdd"></param>
        /// <returns></returns>
        public static long PositionFeedback(byte slaveAdd)
        {
            // The firmware version picks the register block and the encoding of the feedback
            // count.
            var isLaterVersion = InteractiveInterface.IsLaterVersion("366D");
            var shorts =
                InteractiveInterface.ReadHoldingRegisters(slaveAdd,
                    !isLaterVersion ? (ushort) 0x100E : (ushort) 0x1039, !isLaterVersion ? (ushort) 2 : (ushort) 4);
            // Older firmware splits the count in base 10000: {1234, 5} gives 51234. Newer firmware
            // packs 64 bits low word first, with only the top word kept signed: {0, 1, 0, 0} gives
            // 65536.
            var pulse = !isLaterVersion
                ? shorts[0] + shorts[1]*(long) 10000
                : (long) (shorts[3]*Math.Pow(2, 48) + (ushort) shorts[2]*Math.Pow(2, 32) +
                          (ushort) shorts[1]*Math.Pow(2, 16) + (ushort) shorts[0]);
            return pulse;
        }

        /// <summary>
        ///     判断行程是否超出限位范围
        /// </summary>
        /// <param name="slaveAdd"></param>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool JudgeLimitRange(byte slaveAdd, TextBox a, TextBox b)
        {
            // Only 90% of the distance between the two limits is used; limits 10000 and 0 give a
            // stroke of 9000 before gear scaling.
            var stroke = Math.Abs(Convert.ToInt32(a.Text) - Convert.ToInt32(b.Text))*0.9;
            stroke = ElectronicGearRatio(slaveAdd, stroke);
            // Returns true when the scaled stroke is not below the P2-87/P2-88 limit, meaning the
            // stroke is out of range.
            return !JudgeInchStroke(slaveAdd, stroke);
        }

        /// <summary>
        ///     电子齿轮
        /// </summary>
        /// <param name="slaveAdd"></param>
        /// <param name="val"></param>
        /// <returns></returns>
        private static double ElectronicGearRatio(byte slaveAdd, double val)
        {
            var a = new Int16[2];
            // Reads 0x000B..0x000E. The first two are combined in base 10000, and the last two
            // form a numerator/denominator pair.
            var b = InteractiveInterface.ReadHoldingRegisters(slaveAdd, 0x000B, 4);
            var num = new[] {11, 12};
            for (var i = 0; i < num.Length; i++)
            {
                // Each pass writes a selector value to 0x2E04 and then reads 0x1F09. The read must
                // directly follow its own write, because both passes read the same register.
                InteractiveInterface.WriteSingleRegister(slaveAdd, 0x2E04, (ushort) num[i]);
                var shorts = InteractiveInterface.ReadHoldingRegisters(slaveAdd, 0x1F09, 1);
                a[i] = shorts[0];
            }
            // When b gives a nonzero base-10000 value, the stroke is scaled by a/b: b = {5000, 1}
            // is 15000 and a = {0, 2} is 20000, so val is multiplied by 4/3. Otherwise the ratio
            // is b[2]/b[3].
            var ratio = b[0] + b[1]*10000 != 0
                ? val*(a[0] + (a[1]*10000))/(b[0] + (b[1]*10000))
                : val*(b[2]/(double) b[3]);
            return ratio;
        }

        /// <summary>
        ///     判断点动行程是否在范围内
        /// </summary>
        /// <param name="slaveAdd"></param>
        /// <param name="val"></param>
        /// <returns></returns>
        private static bool JudgeInchStroke(byte slaveAdd, double val)
        {
            var a = new Int16[4];
            var num = new[] {"P2-87", "P2-88"};
            for (var i = 0; i < num.Length; i++)
            {
                // Same write-then-read pattern as ElectronicGearRatio, with each parameter's
                // Modbus address as the value written to 0x2E04.
                InteractiveInterface.WriteSingleRegister(slaveAdd, 0x2E04,
                    InteractiveInterface.GetParamInfo(num[i]).ModbusAddress);
                var shorts = InteractiveInterface.ReadHoldingRegisters(slaveAdd, 0x1F09, 1);
                a[i] = shorts[0];
            }
            // Low word unsigned plus high word shifted by 16: a[0] = 0x86A0 and a[1] = 1 give
            // 34464 + 65536 = 100000.
            double limitVal = (UInt16) a[0] + (Convert.ToInt32((UInt16) a[1]) << 16);
            return val < limitVal;
        }

        /// <summary>
        ///     循环次数
        /// </summary>
        /// <param name="slaveAdd"></param>
        public static void InchCycleTimes(byte slaveAdd)
        {
            // Writes 1 to 0x025C only when it does not already hold 1, which skips a redundant
            // write.
            var x = InteractiveInterface.ReadHoldingRegisters(slaveAdd, 0x025C, 1);
            if (x[0] == 1)
            {
                return;
            }
            InteractiveInterface.WriteSingleRegister(slaveAdd, 0x025C, 0x0001);
        }

        public static double ReadGearRatio(byte slaveAdd)
        {
            double ratio = 0;
            // 0x000B..0x000E: base-10000 value in val[0] and val[1], and a ratio pair in val[2]
            // and val[3].
            var val = InteractiveInterface.ReadHoldingRegisters(slaveAdd, 0x000B, 4);
            var mParams = new List<ServoParaVal>
            {
                new ServoParaVal("P0-92～P0-93", 0),
                new ServoParaVal("P0-94～P0-95", 0),
            };
            // Both range parameters must exist for this drive. Otherwise the list is cleared,
            // which disables the third branch below.
            if (mParams.TrueForAll(item => InteractiveInterface.IsExistParam(item.SerialNumber)))
            {
                mParams = InteractiveInterface.ReadMultParam(slaveAdd, mParams);
            }
            else
            {
                mParams.Clear();
            }
            var feedPulse = double.Parse(ServoGainAdjustmentComm.GetMotorFeedprecision(slaveAdd));
            // The first matching source wins. Firmware 366D and later uses 2^26 = 67108864 over
            // the feedback precision; older firmware divides by the base-10000 register value.
            // With val[2] = 4, val[3] = 1 and a feedback of 10000, the ratio is 67108864/(10000/4)
            // ≈ 26843.55.
            if ((val[0] + val[1]*10000) != 0)
            {
                ratio = InteractiveInterface.IsLaterVersion("366D")
                    ? Math.Pow(2, 26)/feedPulse
                    : Math.Pow(2, 26)/(val[0] + (val[1]*10000));
            }
            else if (val[2] != 0 && val[3] != 0)
            {
                ratio = Math.Pow(2, 26)/(feedPulse/(val[2]/(double) val[3]));
            }
            else if (mParams.Count != 0)
            {
                if (mParams.TrueForAll(item => item.Value != 0))
                {
                    // Same formula as the register-pair branch, but with the P0-92～P0-93 and
                    // P0-94～P0-95 values. If either is 0, ratio stays 0.
                    ratio = Math.Pow(2, 26)/(feedPulse/(mParams[0].Value/(double) mParams[1].Value));
                }
            }
            // Returns 0 when no source has usable nonzero values.
            return ratio;
        }

        /// <summary>
        ///     设置循环圈数
        /// </summary>
        /// <param name="slaveAdd"></param>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static double ConfigCircle(byte slaveAdd, TextBox a, TextBox b)
        {
            // Also stores the ratio in the shared gearRatio that InchStroke and SetLimit read
            // later.
            gearRatio = ReadGearRatio(slaveAdd);
            // Turns count, rounded to two decimals. On 366D and later, limits 10000 and 0 with a
            // feedback of 10000 give 9000/10000 = 0.9. Older firmware divides by 2^26/gearRatio
            // instead.
            var circle = InteractiveInterface.IsLaterVersion("366D")
                ? Math.Round(
                    Math.Abs(Convert.ToInt32(a.Text) - Convert.ToInt32(b.Text))*0.9/
                    int.Parse(ServoGainAdjustmentComm.GetMotorFeedprecision(slaveAdd)), 2)
                : Math.Round(
                    Math.Abs(Convert.ToInt32(a.Text) - Convert.ToInt32(b.Text))*0.9/(Math.Pow(2, 26)/gearRatio),
                    2);
            // Anything below 0.01, including a result rounded to 0.00, is raised to 0.01.
            if (circle < 0.01)
            {
                return 0.01;
            }
            return circle;
        }

        /// <summary>
        ///     5C版本新增整定循环圈数
        /// </summary>
        /// <param name="slaveAdd"></param>
        /// <param name="circle"></param>
        public static void WriteCircle(byte slaveAdd, double circle)
        {
            // Does nothing on firmware older than 365C.
            if (!InteractiveInterface.IsLaterVersion("365C"))
            {
                return;
            }
            // Hundredths, truncated, with a minimum of 1: 0.9 gives 90 and 0.004 gives 1. The
            // value is written to P2-15 and the cached copy updated as in SetInertiaRatio.
            var a = (int) (circle*100);
            a = a < 1 ? 1 : a;
            var item = new ServoParaVal("P2-15", a);
            InteractiveInterface.WriteSingleParam(slaveAdd, item);
            InteractiveInterface.UpdataSingleParams(slaveAdd, item);
            InteractiveInterface.Notify();
        }

        #endregion

        #region MotionDirection

        /// <summary>
        /// Converts a stroke to pulses with the shared gearRatio and writes it as a 32-bit value,
        /// low word first, to 0x0257/0x0258.
        /// </summary>
        public static void InchStroke(byte slaveAdd, double trip)
        {
            var x = trip;
            x *= gearRatio;
            var y = (long) x;
            // Clamps to the int range before splitting. 100000 becomes {0x86A0, 0x0001}, and -1
            // becomes {0xFFFF, 0xFFFF}.
            var z = y > Int32.MaxValue ? Int32.MaxValue : (y < Int32.MinValue ? Int32.MinValue : (int) x);
            InteractiveInterface.WriteMultipleRegisters(slaveAdd, 0x0257,
                new[] {(UInt16) (z & 0xFFFF), (UInt16) ((z & 0xFFFF0000) >> 0x10)});
        }

        public static void InchStroke(byte slaveAdd, TextBox a, TextBox b)
        {
            // Uses 5% of the limit distance, with no gear scaling. Limits 20000 and 0 give 1000,
            // which is written as {1000, 0}.
            var val = Math.Abs(Convert.ToInt32(a.Text) - Convert.ToInt32(b.Text))*0.05;
            var data = new Int16[2];
            data[0] = (Int16) (((int) val << 16) >> 16);
            data[1] = (Int16) ((int) val >> 16);
            InteractiveInterface.WriteMultipleRegisters(slaveAdd, 0x0257,
                Array.ConvertAll(data, o => (UInt16) o));
        }

        public static void MoveDirection(byte slaveAdd, bool dir)
        {
            // When P0-05 is 0 the direction flag is written as given (true → 1); for any other
            // P0-05 value it is inverted.
            var pos0 = InteractiveInterface.GetParamVal(slaveAdd, "P0-05").Value == 0;
            // The register is read first so BitWrite can combine the new direction value with its
            // current contents.
            var vals = InteractiveInterface.ReadHoldingRegisters(slaveAdd, 0x0256, 1);
            vals[0] = dir
                ? ReadwriteOperation.BitWrite(pos0 ? (Int16) 1 : (Int16) 0, vals[0], 0, 4)
                : ReadwriteOperation.BitWrite(pos0 ? (Int16) 0 : (Int16) 1, vals[0], 0, 4);
            InteractiveInterface.WriteSingleRegister(slaveAdd, 0x0256, (ushort) vals[0]);
        }

        public static void MoveDirection(byte slaveAdd, TextBox a, TextBox b)
        {
            var vals = InteractiveInterface.ReadHoldingRegisters(slaveAdd, 0x0256, 1);
            // The value 1 is chosen when the first limit is greater than the second, 0 otherwise.
            // Equal limits give 0.
            vals[0] = Convert.ToInt32(a.Text) > Convert.ToInt32(b.Text)
                ? ReadwriteOperation.BitWrite(1, vals[0], 0, 4)
                : ReadwriteOperation.BitWrite(0, vals[0], 0, 4);
            InteractiveInterface.WriteSingleRegister(slaveAdd, 0x0256, (ushort) vals[0]);
        }

        #endregion

        #region Configuration

        public static void ReadSpeedAccSpeed(byte slaveAdd, NumericUpDown a, NumericUpDown b)
        {
            // Reads speed at 0x0259 and acceleration at 0x025A.
            var x = InteractiveInterface.ReadHoldingRegisters(slaveAdd, 0x0259, 2);
            // Both registers must be nonzero for their values to be used. {800, 0} shows as 500
            // and 100.
            a.Value = x[0] != 0
                ? x[0] != 0 && x[1] != 0 ? x[0] : 500
                : 500;
            b.Value = x[1] != 0
                ? x[0] != 0 && x[1] != 0 ? x[1] : 100
                : 100;
        }

        /// <summary>
        ///     设置点动速度
        /// </summary>
        /// <param name="slaveAdd"></param>
        /// <param name="a"></param>
        /// <param name="b"></param>
        public static void SpeedSet(byte slaveAdd, string a, string b)
        {
            // The third word, written to 0x025B, is the P2-91 default when that parameter exists,
            // otherwise 100.
            var acctime = InteractiveInterface.IsExistParam("P2-91") ? InteractiveInterface.GetParamInfo("P2-91").DefaultValue : 100; // 默认的时间
            // Writes speed, acceleration and time as three consecutive registers in one call.
            // Non-numeric text throws in Convert.ToUInt16 before anything is written.
            InteractiveInterface.WriteMultipleRegisters(slaveAdd, 0x0259,
                new UInt16[] {Convert.ToUInt16(a), Convert.ToUInt16(b), (UInt16) acctime});
        }

        /// <summary>
        ///     点动
        /// </summary>
        /// <param name="slaveAdd"></param>
        /// <param name="val"></param>
        public static void InchMotion(byte slaveAdd, Int16 val)
        {
            InteractiveInterface.WriteSingleRegister(slaveAdd, 0x2108, (ushort) val);
        }

        #endregion

        #region Writeandread

        /// <summary>
        /// Polls for up to 10 s with no pause between reads. autostate is refreshed from 0x1F19 on
        /// every pass, so the caller sees the last value read.
        /// </summary>
        public static bool JudgeCycle(byte slaveAdd, ref int autostate)
        {
            var time = new Stopwatch();
            var flag = false;
            time.Start();
            while (time.ElapsedMilliseconds <= 10000)
            {
                var vals = ServoGainAdjustmentComm.GetServoStatusWord(slaveAdd);
                autostate = AATErrorState(slaveAdd);
                // Status bit 9 ends the wait early with a true result.
                if (ReadwriteOperation.BitsRead(vals, 9, 1))
                {
                    time.Stop();
                    InchMotion(slaveAdd, 0xA00);
                    flag = true;
                    break;
                }
            }
            if (!flag)
            {
                time.Stop();
                // 0xA00 is written to 0x2108 whether or not the bit was seen within 10 s.
                InchMotion(slaveAdd, 0xA00);
            }
            return flag;
        }

        public static void SetTuneParas(byte slaveAdd, int rigidityLevel, int tuneMode)
        {
            var list = new List<ServoParaVal>
            {
                new ServoParaVal("P2-02.2", rigidityLevel),
                new ServoParaVal("P2-02.0", tuneMode),
            };
            // Firmware 364F and later also gets P0-04 = 0 in the same batch.
            if (InteractiveInterface.IsLaterVersion("364F"))
            {
                list.Add(new ServoParaVal("P0-04", 0));
            }
            InteractiveInterface.WriteMultParam(slaveAdd, list);
        }

        public static void DefaultValWrite(byte slaveAdd, CheckBox a, bool isInstructed)
        {
            // Does nothing unless the box is checked.
            if (!a.Checked)
            {
                return;
            }
            InteractiveInterface.LogPringting("以默认参数进行整定");
            if (InteractiveInterface.IsLaterVersion("365C"))
            {
                // On 365C and later, fixed parameters are zeroed: P2-69 as a whole when it exists,
                // otherwise its two sub-fields .0 and .1.
                InteractiveInterface.WriteSingleParam(slaveAdd, new ServoParaVal("P2-60.0", 0));
                var rela = new List<ServoParaVal>();
                if (InteractiveInterface.IsExistParam("P2-69"))
                {
                    rela.Add(new ServoParaVal("P2-69", 0));
                }
                else
                {
                    rela.Add(new ServoParaVal("P2-69.0", 0));
                    rela.Add(new ServoParaVal("P2-69.1", 0));
                }
                InteractiveInterface.WriteMultParam(slaveAdd, rela);
                // When tuning with commands while the drive is not idle, the method returns here
                // and skips the P0-04 toggle and the soft restart.
                if (isInstructed && !ServoGainAdjustmentComm.IsIdle(slaveAdd))
                {
                    return;
                }
                var item = new ServoParaVal("P0-04", 0);
                item = InteractiveInterface.ReadSingleParam(slaveAdd, item);
                // Forces a transition: when P0-04 is already 0 it is set to 1 first, so a 0 is
                // always written after a 1.
                if (item.Value == 0)
                {
                    item.Value = 1;
                    InteractiveInterface.WriteSingleParam(slaveAdd, item);
                }
                item.Value = 0;
                InteractiveInterface.WriteSingleParam(slaveAdd, item);
            }
            else
            {
                // Older firmware writes the stored default list for this slave, which must exist
                // in DefaultParaTune.
                InteractiveInterface.WriteMultParam(slaveAdd, DefaultParaTune[slaveAdd]);
            }
            // On 365C and later this call returns immediately, so only older firmware restarts
            // here.
            SoftStartingServo(slaveAdd);
        }

        /// <summary>
        ///     写入配置状态的接口
        /// </summary>
        /// <param name="slaveAdd"></param>
        /// <param name="val"></param>
        public static void ConfigurationSettingMode(byte slaveAdd, Int16 val)
        {
            InteractiveInterface.LogPringting("配置整定模式到F1-07\n");
            InteractiveInterface.WriteSingleRegister(slaveAdd, 0x2107, (ushort) val);
        }

        /// <summary>
        ///     判断进入配置状态，进入这个状态的时候，将无法只能写操作
        /// </summary>
        /// <param name="slaveAdd"></param>
        /// <returns></returns>
        public static bool ReadStatus(byte slaveAdd)
        {
            InteractiveInterface.LogPringting("读取状态 判断成功进入整定模式，如果成功进入下一步，否则失败停止\n");
            // Only x[0] is checked. (b & 2) + (b & 1) equals 1 only when bit 0 is set and bit 1 is
            // clear.
            var x = InteractiveInterface.ReadHoldingRegisters(slaveAdd, 0x1F0E, 2);
            var b = x[0];
            InteractiveInterface.LogPringting((b & 2) + (b & 1) != 1 ? "失败" : "成功");
            // Inverted result: true means the state check failed. b = 1 returns false and b = 3
            // returns true.
            return !((b & 2) + (b & 1) == 1);
        }

        /// <summary>
        ///     设置servo使能条件
        /// </summary>
        /// <param name="slaveAdd"></param>
        /// <returns></returns>
        public static bool SetServoEnable(byte slaveAdd)
        {
            // Writes 0 then 1 to 0x2105, so the drive sees an enable transition even if it was
            // already enabled.
            EnableMode(slaveAdd, 0);
            EnableMode(slaveAdd, 1);
            InteractiveInterface.LogPringting("F1-05使能\n");
            var val = InteractiveInterface.ReadHoldingRegisters(slaveAdd, 0x052C, 1);
            // When 0x052C is nonzero the code waits for the brake. Polling is paused and CRC
            // checking turned off, 0x0509 is read, and the method sleeps twice that value in
            // milliseconds.
            if (val[0] != 0)
            {
                var makeTimes = new Int16[1];
                try
                {
                    // 断开定时器
                    InteractiveInterface.CloseTimer();
                    InteractiveInterface.LogPringting("抱闸\n");
                    ServoGainAdjustmentComm.SetCrcCheck(false);
                    makeTimes = InteractiveInterface.ReadHoldingRegisters(slaveAdd, 0x0509, 1);
                }
                finally
                {
                    // Runs even if the read throws; makeTimes[0] is then still 0, so there is no
                    // wait. CRC checking and the timer are restored either way.
                    Thread.Sleep(makeTimes[0]*2);
                    ServoGainAdjustmentComm.SetCrcCheck(true);
                    // 打开定时器
                    InteractiveInterface.OpenTimer();
                }
            }
            var vals = ServoGainAdjustmentComm.GetServoStatusWord(slaveAdd);
            // Inverted result: false means status bit 2 (enabled) is set. If it is not, one soft
            // restart is tried and the bit is checked again.
            if (ReadwriteOperation.BitsRead(vals, 2, 1))
            {
                InteractiveInterface.LogPringting("使能状态正常\n");
                return false;
            }
            SoftStartingServo(slaveAdd);
            vals = ServoGainAdjustmentComm.GetServoStatusWord(slaveAdd);
            if (ReadwriteOperation.BitsRead(vals, 2, 1))
            {
                InteractiveInterface.LogPringting("使能状态正常\n");
                return false;
            }
            else
            {
                InteractiveInterface.LogPringting("使能状态不正常\n");
                return true;
            }
        }

        /// <summary>
        ///     配置自整定模式
        /// </summary>
        /// <param name="slaveAdd"></param>
        /// <param name="pp"></param>
        /// <param name="pn"></param>
        /// <param name="isManualConfig"></param>
        /// <returns>false when the servo is not enabled within 10 s; nothing is started then</returns>
        public static bool SetSelftuningMode(byte slaveAdd, int pp, int pn, bool isManualConfig)
        {
            // P0-05 equal to 0 flips how the automatic direction is chosen below.
            var isCombPos = InteractiveInterface.GetParamVal(slaveAdd, "P0-05").Value == 0;
            var vals = ServoGainAdjustmentComm.GetServoStatusWord(slaveAdd);
            var result = ReadwriteOperation.BitsRead(vals, 2, 1); // 使能
            // Waits up to 10 s, polling every 100 ms, until status bit 2 (enable) is set.
            var time = Stopwatch.StartNew();
            while (!result)
            {
                if (time.ElapsedMilliseconds > 10000)
                {
                    return false;
                }
                Thread.Sleep(100);
                vals = ServoGainAdjustmentComm.GetServoStatusWord(slaveAdd);
                result = ReadwriteOperation.BitsRead(vals, 2, 1);
            }
            // pp >= pn selects the direction. Manual configuration uses it as is; otherwise it
            // must match the P0-05 flag. With pp = 100, pn = 50 and P0-05 not 0, automatic mode
            // gives 1 and 0x200, while manual mode gives 2 and 0x300.
            var mSelectDirc = pp >= pn;
            if (InteractiveInterface.IsLaterVersion("365C"))
            {
                var dir = isManualConfig
                    ? (mSelectDirc ? 2 : 1)
                    : ((mSelectDirc == isCombPos) ? 2 : 1); // isPos
                // Only firmware 365C and later gets the separate direction value in 0x210B.
                InteractiveInterface.WriteSingleRegister(slaveAdd, 0x210B,
                    (ushort) dir);
            }
            var val = isManualConfig
                ? (mSelectDirc ? 0x300 : 0x200)
                : ((mSelectDirc == isCombPos) ? 0x300 : 0x200); // isPos
            // Starts tuning by writing the mode word to 0x2107. It is reached only after the
            // enable bit was seen.
            InteractiveInterface.WriteSingleRegister(slaveAdd, 0x2107, (ushort) val);
            return true;
        }

        /// <summary>
        ///     设置运动距离  9-3
        /// </summary>
        /// <param name="slaveAdd"></param>
        /// <param name="pn"></param>
        /// <param name="pp"></param>
        public static void SetLimit(byte slaveAdd, ref int pn, ref int pp)
        {
            // 90% of the limit distance scaled to pulses. Convert.ToInt64 rounds to the nearest
            // integer, and the result is clamped to the int range. pn and pp are not changed.
            var trip = Convert.ToInt64((pn - pp)*0.9*gearRatio);
            var newtrip = trip > Int32.MaxValue ? Int32.MaxValue : (trip < Int32.MinValue ? Int32.MinValue : (int) trip);
            // 0x2109/0x210A receive the signed two's-complement value: -100000 is written as
            // 0x7960 and 0xFFFE.
            InteractiveInterface.WriteSingleRegister(slaveAdd, 0x2109, (ushort) (newtrip & 0xFFFF));
            InteractiveInterface.WriteSingleRegister(slaveAdd, 0x210A, (ushort) ((newtrip & 0xFFFF0000) >> 0x10));

            var data = new Int16[2];

            // 0x0257/0x0258 receive the magnitude: ~(-100000) + 1 = 100000, written as 0x86A0 and
            // 0x0001. The sign lives only in 0x2109/0x210A.
            data[0] = (Int16) (((newtrip) < 0) ? (((~(newtrip) + 1) & 0xffff)) : ((newtrip) & 0xffff));
            data[1] = (Int16) (((newtrip) < 0) ? (((~(newtrip) + 1) & 0xffff0000) >> 0x10) : (((newtrip) & 0xffff0000) >> 0x10));
            InteractiveInterface.WriteMultipleRegisters(slaveAdd, 0x0257,
                Array.ConvertAll(data, o => (UInt16) o));
        }

        /// <summary>
        ///     软重启
        /// </summary>
        /// <param name="slaveAdd"></param>
        public static void SoftStartingServo(byte slaveAdd)
        {
            // Does nothing on 365C and later.
            if (InteractiveInterface.IsLaterVersion("365C"))
            {
                return;
            }
            SoftStart(slaveAdd);
        }

        public static void SoftStart(byte slaveAdd)
        {
            // Polling is stopped and CRC checking is turned off before 0x7418 is written to
            // 0x0509.
            try
            {
                // 断开定时器
                InteractiveInterface.CloseTimer();
                InteractiveInterface.LogPringting("软重启\n");
                ServoGainAdjustmentComm.SetCrcCheck(false);
                InteractiveInterface.WriteSingleRegister(slaveAdd, 0x0509, 0x7418);
            }
            finally
            {
                // The finally block always waits 2.5 s, then turns CRC checking back on and
                // restarts polling, even if the write threw.
                Thread.Sleep(2500);
                ServoGainAdjustmentComm.SetCrcCheck(true);
                // 打开定时器
                InteractiveInterface.OpenTimer();
            }
        }

        #endregion

        #region StatesDisplay

        /// <summary>
        ///     将读入的值和相关要修改的参数显示
        /// </summary>
        private static ServoParaVal GetStateValues(byte slaveAdd)
        {
            var item = new ServoParaVal();
            // 0x1F18 holds the UF-24 value, the same register AATSequence reads.
            var x = InteractiveInterface.ReadHoldingRegisters(slaveAdd, 0x1F18, 1);
            item.SerialNumber = "UF-24";

            item.Value = x[0];
            return item;
        }

        /// <summary>
        ///     自整定运行状态
        /// </summary>
        /// <param name="slaveAdd"></param>
        /// <returns></returns>
        public static int AATSequence(byte slaveAdd)
        {
            InteractiveInterface.LogPringting("整定阶段（AAT Sequence）, 读取UF-24(0x1F18)");
            var val = InteractiveInterface.ReadHoldingRegisters(slaveAdd, 0x1F18, 1);
            return val[0];
        }

        public static int AATErrorState(byte slaveAdd)
        {
            var vals = InteractiveInterface.ReadHoldingRegisters(slaveAdd, 0x1F19, 1);
            return vals[0];
        }

        public static int IIDState(byte slaveAdd)
        {
            var vals = InteractiveInterface.ReadHoldingRegisters(slaveAdd, 0x1F1A, 1);
            return vals[0];
        }

        public static int IIDErrorState(byte slaveAdd)
        {
            var vals = InteractiveInterface.ReadHoldingRegisters(slaveAdd, 0x1F1B, 1);
            return vals[0];
        }

        public static List<int> IIDAndAATState(byte slaveAdd)
        {
            // Reads 0x1F19..0x1F1B in one call, giving [AAT error, IID state, IID error] as
            // AATErrorState, IIDState and IIDErrorState would return them.
            var x = InteractiveInterface.ReadHoldingRegisters(slaveAdd, 0x1F19, 3);
            return new List<Int16>(x).ConvertAll(num => (int) num);
        }

        /// <summary>
        ///     Display AAT or IID error state.
        /// </summary>
        /// <param name="slaveAdd"></param>
        /// <returns></returns>
        public static string GetErrorState(byte slaveAdd)
        {
            var vals = InteractiveInterface.ReadHoldingRegisters(slaveAdd, 0x1F19, 1);
            return GetErrorState(slaveAdd, vals[0]);
        }

        /// <summary>
        ///     显示当前的AAT IID的状态
        /// </summary>
        /// <returns></returns>
        public static string GetErrorState(byte slaveAdd, int error)
        {
            // 0x1F1B is read on every call but used only when error is -5.
            var vals = InteractiveInterface.ReadHoldingRegisters(slaveAdd, 0x1F1B, 1);
            var errorval = "";
            // error is looked up in the UF-25 table. With no matching entry the result is an empty
            // string; a missing UF-25 entry makes item null.
            var item = MStatus.AllRegisterTypes.Find(it => it.SerialNumber == "UF-25");
            foreach (var statusValue in item.StatusValue)
            {
                if (statusValue.Value != error)
                {
                    continue;
                }
                errorval = Lang.Nation == "zh-CHS" ? statusValue.Classified : statusValue.Classified_En;
                break;
            }
            // For -5 the UF-25 text is discarded, and the 0x1F1B value is looked up in the UF-27
            // table instead.
            if (error == -5)
            {
                return GetUf27ErrorState(vals[0]);
            }
            return errorval;
        }

        private static string GetUf27ErrorState(int val)
        {
            var errorval = "";
            var item = MStatus.AllRegisterTypes.Find(it => it.SerialNumber == "UF-27");
            foreach (var statusValue in item.StatusValue)
            {
                if (statusValue.Value != val)
                {
                    continue;
                }
                errorval = Lang.Nation == "zh-CHS" ? statusValue.Classified : statusValue.Classified_En;
                break;
            }
            return errorval;
        }

        public static void ReadRelatedParas(byte slaveAdd)
        {
            // One entry per name in MStatus.RelatedParas, with placeholder value 0, filled by the
            // batch read.
            var x =
                MStatus.RelatedParas.ConvertAll(item => (new ServoParaVal(item, 0)));
            x = InteractiveInterface.ReadMultParam(slaveAdd, x);
            // The read happens outside the lock; only the reference swap is locked. A null result
            // leaves the previous values in place.
            lock (Locker)
            {
                if (x != null)
                {
                    _relParasData = x;
                }
            }
        }

        public static void UpdateAndNotify(byte slaveAdd)
        {
            // Refreshes the "P" parameter group from the drive, then notifies listeners.
            ServoGainAdjustmentComm.UpDataGroupParams(slaveAdd, "P");
            InteractiveInterface.Notify();
        }

        public static string MaxSpeed(byte slaveAdd)
        {
            var item = new ServoParaVal("P2-17", 0);
            var val = InteractiveInterface.ReadSingleParam(slaveAdd, item).Value;
            // A nonzero P2-17 is returned as is. Otherwise two thirds of the rated speed is used
            // with integer math: 3000 gives 2000.
            if (val != 0)
            {
                return val.ToString();
            }
            return (int.Parse(ServoGainAdjustmentComm.GetMotorRatedspeed(slaveAdd))*2/3).ToString();
        }

        /// <summary>
        ///     判断进入自整定状态时机
        /// </summary>
        /// <param name="slaveAdd"></param>
        public static bool ServoSelftuningCondition(byte slaveAdd)
        {
            // A negative AAT error or a positive IID error triggers a soft restart first (older
            // firmware only), and then the normal start conditions are checked.
            if (AATErrorState(slaveAdd) < 0 || IIDErrorState(slaveAdd) > 0)
            {
                SoftStartingServo(slaveAdd);
            }
            return SettingCondition(slaveAdd);
        }

        /// <summary>
        ///     at settings condition.
        /// </summary>
        /// <param name="slaveAdd"></param>
        public static bool SettingCondition(byte slaveAdd)
        {
            // Returns false and shows a message when any of status bits 2, 4, 7 or 8 is set; true
            // otherwise.
            var vals = ServoGainAdjustmentComm.GetServoStatusWord(slaveAdd);

            //使能 , 报警，POT NOT
            if (ReadwriteOperation.BitsRead(vals, 2, 1) || ReadwriteOperation.BitsRead(vals, 4, 1) ||
                ReadwriteOperation.BitsRead(vals, 7, 1) || ReadwriteOperation.BitsRead(vals, 8, 1))
            {
                Util.ShowInfoMsg(Lang.Tr("处于报警、使能或POT/NOT状态，无法开始整定"));
                return false;
            }
            return true;
        }

        /// <summary>
        ///     绘图！！！！！
        /// </summary>
        /// <param name="a"></param>
        /// <param name="e"></param>
        public static void DrawTab(TabControl a, DrawItemEventArgs e)
        {
            // Draws exactly two tabs and reads tab pages 0 and 1, so the control must have at
            // least two pages.
            var selectedBrush = new SolidBrush(Color.White);
            var unselectedBrush = new SolidBrush(Color.LightGray);
            var rectList = new List<Rectangle>
            {
                a.GetTabRect(0),
                a.GetTabRect(1),
            };
            // The selected tab is filled white and the other light gray. With any other
            // SelectedIndex neither tab is filled.
            if (a.SelectedIndex == 1)
            {
                e.Graphics.FillRectangle(unselectedBrush, rectList[0]);
                e.Graphics.FillRectangle(selectedBrush, rectList[1]);
            }
            if (a.SelectedIndex == 0)
            {
                e.Graphics.FillRectangle(unselectedBrush, rectList[1]);
                e.Graphics.FillRectangle(selectedBrush, rectList[0]);
            }

            var strList = new List<string>
            {
                a.TabPages[0].Text,
                a.TabPages[1].Text
            };
            var brush = new SolidBrush(Color.Black);
            // Vertical text centered in each tab rectangle.
            var format = new StringFormat(StringFormatFlags.DirectionVertical)
            {
                LineAlignment = StringAlignment.Center, Alignment = StringAlignment.Center
            };
            var font = new Font("宋体", 9);
            int i;
            for (i = 0; i < 2; i++)
            {
                e.Graphics.DrawString(strList[i], font, brush, rectList[i], format);
            }
            var p = new Pen(Color.Gray) {DashStyle = DashStyle.Solid};
            // Outlines both tabs in gray, then disposes every GDI object created in this method.
            e.Graphics.DrawRectangles(p, rectList.ToArray());
            p.Dispose();
            font.Dispose();
            format.Dispose();
            brush.Dispose();
            unselectedBrush.Dispose();
            selectedBrush.Dispose();
        }

        /// <summary>
        ///     写入stautus
        /// </summary>
        /// <param name="slaveAdd"></param>
        /// <param name="d"></param>
        public static void UpDataStatusRegDg(byte slaveAdd, DataGridView d)
        {
            var stateval = GetStateValues(slaveAdd);
            var item = MStatus.AllRegisterTypes.Find(it => it.SerialNumber == "UF-24");
            // Find returns null when the read value has no UF-24 entry, and the next line would
            // then throw.
            var statusValue = item.StatusValue.Find(it => it.Value == stateval.Value);
            var dgVal = Lang.Nation == "zh-CHS" ? statusValue.Classified : statusValue.Classified_En;
            d[1, 0].Value = dgVal;
        }

        /// <summary>
        ///     写入参数
        /// </summary>
        /// <param name="dg"></param>
        public static void UpdataParaDg(DataGridView dg)
        {
            // Nothing is shown until ReadRelatedParas has stored values.
            if (_relParasData.Count == 0)
            {
                return;
            }
            // Row i shows _relParasData[i], so the list needs at least as many entries as the grid
            // has rows. InitupdatedParaDg creates one row per related parameter.
            for (var i = 0; i < dg.Rows.Count; i++)
            {
                dg[1, i].Value = _relParasData[i].Value.ToString();
            }
        }

        #endregion

        #region ManualConfig

        /// <summary>
        ///     写入参数
        /// </summary>
        /// <param name="slaveAdd"></param>
        /// <param name="initialInertia"></param>
        /// <param name="rigidityLevel"></param>
        /// <param name="tuneMode"></param>
        public static void SetTuneParas(byte slaveAdd, int initialInertia, int rigidityLevel, int tuneMode)
        {
            // Beyond the three-argument overload, this also writes P2-18 (initial inertia) and
            // sets P2-01.0 to 0, all in one batch. It does not add P0-04.
            var list = new List<ServoParaVal>
            {
                new ServoParaVal("P2-02.2", rigidityLevel),
                new ServoParaVal("P2-02.0", tuneMode),
                new ServoParaVal("P2-18", initialInertia),
                new ServoParaVal("P2-01.0", 0),
            };
            InteractiveInterface.WriteMultParam(slaveAdd, list);
        }

        public static void ReadGearRatioLocaWidth(byte slaveAdd)
        {
            GearRatioParas.Clear();
            // Registers are read in GearRatioRegisters order; CalculatedCoin relies on indices
            // 0..4 following that order.
            foreach (var item in GearRatioRegisters)
            {
                // One register per read, so each entry holds a single value.
                var val = InteractiveInterface.ReadHoldingRegisters(slaveAdd, item, 1);
                GearRatioParas.Add(new ServoGearRatioPara(item, val));
            }
        }

        /// <summary>
        ///     计算电子齿轮比和最大允许编码位数 f
        /// </summary>
        /// <param name="slaveAdd"></param>
        public static void CalculatedCoin(byte slaveAdd)
        {
            // When 0x000B and 0x000C are both 0, the ratio is 0x000D/0x000E. Otherwise it is
            // (0x000C × 10000 + 0x000B) divided by the feedback precision: 0x000B = 0, 0x000C = 1
            // and a feedback of 10000 give 1.0.
            if (GearRatioParas[0].Value[0] == 0 && GearRatioParas[1].Value[0] == 0)
            {
                gearRatio = (double) GearRatioParas[2].Value[0]/GearRatioParas[3].Value[0];
            }
            else
            {
                var feedPulse = int.Parse(ServoGainAdjustmentComm.GetMotorFeedprecision(slaveAdd));
                gearRatio = (double) (GearRatioParas[1].Value[0]*10000 + GearRatioParas[0].Value[0])/feedPulse;
            }
            // Writes the captured 0x500 value divided by gearRatio back to 0x500. Convert.ToInt16
            // rounds and throws if the result is outside the Int16 range.
            InteractiveInterface.WriteSingleRegister(slaveAdd, GearRatioRegisters[4],
                (ushort) Convert.ToInt16(GearRatioParas[4].Value[0]/gearRatio));
        }

        public static void WritetoStatusRegister(byte slaveAdd)
        {
            // Writes every captured register back with its original value, which also undoes
            // CalculatedCoin's write to 0x500.
            GearRatioParas.ForEach(
                item =>
                    InteractiveInterface.WriteMultipleRegisters(slaveAdd, item.SerialNumberModbus,
                        Array.ConvertAll(item.Value, o => (UInt16) o)));
        }

        #endregion

        #region NewAdded

        public static void OldSetLimit(byte slaveAdd, ref int pn, ref int pp)
        {
            // When both limits are 0, 0x2109/0x210A get the P2-87 and P2-88 default values instead
            // of a computed stroke.
            if (pn == 0 && pp == 0)
            {
                InteractiveInterface.WriteSingleRegister(slaveAdd, 0x2109,
                    (ushort) InteractiveInterface.GetParamInfo("P2-87").DefaultValue);
                InteractiveInterface.WriteSingleRegister(slaveAdd, 0x210A,
                    (ushort) InteractiveInterface.GetParamInfo("P2-88").DefaultValue);
                return;
            }
            // This variant divides by gearRatio instead of multiplying and does not clamp. The
            // words are then written as in SetLimit: the signed value to 0x2109/0x210A, the
            // magnitude to 0x0257.
            var dist = Convert.ToInt32((pn - pp)/gearRatio*0.9);
            InteractiveInterface.WriteSingleRegister(slaveAdd, 0x2109, (ushort) ((dist) & 0xFFFF));
            InteractiveInterface.WriteSingleRegister(slaveAdd, 0x210A, (ushort) (((dist) & 0xFFFF0000) >> 0x10));
            var data = new Int16[2];
            data[0] = (Int16) (((dist) < 0) ? (((~(dist) + 1) & 0xffff)) : ((dist) & 0xffff));
            data[1] = (Int16) (((dist) < 0) ? (((~(dist) + 1) & 0xffff0000) >> 0x10) : (((dist) & 0xffff0000) >> 0x10));
            InteractiveInterface.WriteMultipleRegisters(slaveAdd, 0x0257,
                Array.ConvertAll(data, o => (UInt16) o));
        }

        /// <summary>
        ///     JudgeControlMode
        /// </summary>
        /// <param name="slaveAdd"></param>
        /// <returns></returns>
        public static bool JudgeControlAndEnableMode(byte slaveAdd)
        {
            // Short-circuits: the enable mode is checked only after the control mode passes.
            return JudgeControlMode(slaveAdd) && JudgeEnableMode(slaveAdd);
        }

        private static bool JudgeControlMode(byte slaveAdd)
        {
            var i = 0;
            // Up to three attempts. After each failed check a message is shown and the method
            // waits 2 s for a manual change before reading again.
            while (i < 3)
            {
                var items = InteractiveInterface.ReadHoldingRegisters(slaveAdd, 0x0000, 2);
                if (InteractiveInterface.IsDs5C())
                {
                    // On DS5C, items[0] = 0 needs items[1] to be 6 or 10, and items[0] = 1 needs
                    // items[1] = 8. Any other items[0] passes.
                    if ((items[0] != 0 || items[1] == 6 || items[1] == 10) && (items[0] != 1 || items[1] == 8))
                    {
                        break;
                    }
                    Util.ShowInfoMsg(string.Format("{0}\r\n{1}", Lang.Tr("有指令整定需要将控制模式设置为"),
                        Lang.Tr("位置控制模式，请手动设置！！！")));
                    Thread.Sleep(2000);
                    i++;
                }
                else
                {
                    // Other drives pass only when items[1] is 6.
                    if (items[1] == 6)
                    {
                        break;
                    }
                    Util.ShowInfoMsg(string.Format("{0}\r\n{1}", Lang.Tr("有指令整定需要将控制模式设置为"),
                        Lang.Tr("位置控制模式，请手动设置！！！")));
                    Thread.Sleep(2000);
                    i++;
                }
            }
            // i reaches 3 only when all three attempts failed.
            if (i == 3)
            {
                Util.ShowErrMsg(string.Format("{0}\r\n{1}", Lang.Tr("当前控制模式无法进行有指令整定，"),
                    Lang.Tr("将退出自整定功能。")));
                return false;
            }
            return true;
        }

        private static bool JudgeEnableMode(byte slaveAdd)
        {
            var item2 = new ServoParaVal("P0-03", 0);
            var val1 = InteractiveInterface.ReadSingleParam(slaveAdd, item2).Value;
            var val2 = InteractiveInterface.ReadSingleParam(slaveAdd, InteractiveInterface.GetFirstParamInfo(slaveAdd, "P5-20")).Value;
            // Passes at once when P0-03 is nonzero and the low byte of P5-20 is nonzero.
            if (val1 != 0 && (val2 & 0X00FF) != 0)
            {
                return true;
            }
            var i = 0;
            while (i < 3)
            {
                // Fails while P0-03 is 0, or while it is 1 with a zero low byte in P5-20. Other
                // combinations, such as P0-03 = 2 with a zero low byte, end the loop and pass.
                if (val1 == 0 || (val1 == 1 && (val2 & 0X00FF) == 0))
                {
                    Util.ShowInfoMsg(string.Format("{0}\r\n{1}", Lang.Tr("当前使能设定状态无法进行有指令整定，"),
                        Lang.Tr("请手动更改使能方式。")));
                    Thread.Sleep(2000);
                    val1 = InteractiveInterface.ReadSingleParam(slaveAdd, item2).Value;
                    val2 = InteractiveInterface.ReadSingleParam(slaveAdd, InteractiveInterface.GetFirstParamInfo(slaveAdd, "P5-20")).Value;
                    i++;
                }
                else
                {
                    break;
                }
            }
            // The values read after the third prompt are checked too.
            if (i == 3 && (val1 == 0 || (val1 == 1 && (val2 & 0X00FF) == 0)))
            {
                Util.ShowErrMsg(string.Format("{0}\r\n{1}", Lang.Tr("当前使能设定状态无法进行有指令整定，"),
                    Lang.Tr("将退出自整定功能。")));
                return false;
            }
            return true;
        }

        public static void CheckEnableMode(byte slaveAdd)
        {
            var item = new ServoParaVal("P0-03", 0);
            var val1 = InteractiveInterface.ReadSingleParam(slaveAdd, item).Value;
            // Only P0-03 = 2 offers to enable the drive directly through 0x2105. Any other value
            // just asks the user to enable it first.
            if (val1 == 2)
            {
                var r = Util.ShowAskMsg(Lang.Tr("当前处于软件使能模式，") + "\n" + Lang.Tr("是否开启使能？"));
                if (r == DialogResult.OK)
                {
                    EnableMode(slaveAdd, 1);
                }
            }
            else
            {
                Util.ShowInfoMsg(Lang.Tr("请先使能，再点击确定！"));
            }
        }

        public static void ResetControlAndEnableMode(byte slaveAdd, List<ServoParaVal> items)
        {
            // The list must hold the earlier P0-01 value at index 0 and the P0-03 value at index
            // 1. A one-entry list throws at items[1].
            if (items == null || items.Count == 0)
            {
                return;
            }
            // Nothing is written back to the drive; each differing value only produces a message
            // asking the user to restore it by hand.
            if (items[0].Value != InteractiveInterface.GetParamVal(slaveAdd, "P0-01").Value)
            {
                Util.ShowInfoMsg(Lang.Tr("请手动还原控制模式"));
            }
            if (items[1].Value != InteractiveInterface.GetParamVal(slaveAdd, "P0-03").Value)
            {
                Util.ShowInfoMsg(Lang.Tr("请手动还原使能设定"));
            }
        }

        #endregion
    }
}
