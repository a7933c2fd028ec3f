/*
 * Runs the automatic tuning of one axis from a WinForms panel. Start uses the selected tab to
 * choose a mode, writes the tuning settings through TuningConfiguration, enters configuration
 * mode, enables the servo and then marks the panel as tuning. A 500 ms timer polls the drive.
 * While tuning, each tick checks for an error or for completion, and every tick refreshes the
 * status and parameter grids. Tuning ends on an error, on completion, on Stop or when the form
 * closes; ending leaves configuration mode and restores either the enable mode or the saved
 * control and enable modes. InitForm must run first, because it fills the grids and starts the
 * timer.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Utility;
using Utility.ServoDataStructure;

namespace ServoGainAdjustment.AutomaticTuning
{
    /// <summary>
    /// The tuning panel of one axis. It runs the tuning through TuningConfiguration.
    /// </summary>
    public partial class AutotuneControl : UserControl
    {
        private readonly byte _slaveAdd;
        private bool _isTuning;
        private bool _withCommand;
        /// <summary>
        /// P0-01 and P0-03 as they were before a tuning with command.
        /// </summary>
        private List<ServoParaVal> _controlAndEnableMode;

        /// <summary>
        /// Raised by the Close button; a click with no handler attached does nothing.
        /// </summary>
        public event Utility.Action CloseForm;

        /// <summary>
        /// False while the panel itself sends a sequence, so the form's poll does not interleave
        /// with it.
        /// </summary>
        public bool MonitorThread { get; private set; }

        /// <summary>
        /// MonitorThread starts true so that timer ticks are not skipped before any sequence has
        /// run.
        /// </summary>
        public AutotuneControl(byte slaveAdd)
        {
            InitializeComponent();
            _slaveAdd = slaveAdd;
            MonitorThread = true;
        }

        /// <summary>
        /// Reads limits and current values from the drive into the controls, loads both grids, and
        /// starts the timer last so that the first tick finds the grids set up.
        /// </summary>
        public void InitForm()
        {
            TuningConfiguration.InitstatusRegDg(dgStatus);
            TuningConfiguration.InitupdatedParaDg(dgParas);
            TuningConfiguration.ReadSpeedAccSpeed(_slaveAdd, numSpeed, numAcc);
            // decimal.Parse throws if the text returned for the maximum speed is not a number.
            numJogSpeed.Maximum = decimal.Parse(TuningConfiguration.MaxSpeed(_slaveAdd));
            numRigidity.Maximum = InteractiveInterface.GetParamInfo("P2-02.2").Max;
            numRigidity.Value = InteractiveInterface.GetParamVal(_slaveAdd, "P2-02.2").Value;
            numTuneMode.Maximum = InteractiveInterface.GetParamInfo("P2-02.0").Max;
            numTuneMode.Value = InteractiveInterface.GetParamVal(_slaveAdd, "P2-02.0").Value;
            var maxInertia = TuningConfiguration.GetMaxInertiaRatio();
            // A maximum of -1 disables both inertia controls and leaves the designer's maximum in
            // place; the current ratio is still read below.
            numInertia.Enabled = btnSetInertia.Enabled = maxInertia != -1;
            if (maxInertia != -1)
            {
                numInertia.Maximum = maxInertia;
            }
            numInertia.Value = (decimal) TuningConfiguration.GetInertiaRatio(_slaveAdd);
            TuningConfiguration.UpDataStatusRegDg(_slaveAdd, dgStatus);
            timer1.Start();
        }

        public bool CheckState()
        {
            return _isTuning;
        }

        /// <summary>
        /// Ends a running tuning, so the drive leaves configuration mode before the timer stops.
        /// </summary>
        public void FormClosing()
        {
            if (_isTuning)
            {
                EndTuning();
            }
            timer1.Stop();
        }

        /// <summary>
        /// The finally block sets MonitorThread back to true even when the sequence throws, so
        /// polling resumes afterwards.
        /// </summary>
        private void RunSequence(System.Action sequence)
        {
            MonitorThread = false;
            try
            {
                sequence();
            }
            finally
            {
                MonitorThread = true;
            }
        }

        private void btnStart_Click(object sender, EventArgs e)
        {
            // Index 0 is the tab without command, and any other tab runs with command. The cast
            // gives the conditional expression a delegate type.
            RunSequence(tabControl1.SelectedIndex == 0 ? (System.Action) StartWithoutCommand : StartWithCommand);
        }

        /// <summary>
        /// The drive moves between position A and position B.
        /// </summary>
        private void StartWithoutCommand()
        {
            int pp, pn;
            // pp comes from position A and pn from position B. Both must parse as int before
            // anything is written to the drive.
            if (!int.TryParse(txtPositionA.Text, out pp) || !int.TryParse(txtPositionB.Text, out pn))
            {
                Util.ShowInfoMsg(Lang.Tr("位置A和位置B必须为整数"));
                return;
            }
            // A false result stops here with no message from this method.
            if (!TuningConfiguration.ServoSelftuningCondition(_slaveAdd))
            {
                return;
            }
            // A true result means the range check failed, and the start is refused with a message.
            if (TuningConfiguration.JudgeLimitRange(_slaveAdd, txtPositionA, txtPositionB))
            {
                Util.ShowInfoMsg(Lang.Tr("行程超出限位范围"));
                return;
            }
            TuningConfiguration.SetTuneParas(_slaveAdd, (int) numRigidity.Value, (int) numTuneMode.Value);
            TuningConfiguration.DefaultValWrite(_slaveAdd, chkDefault, false);
            TuningConfiguration.SpeedSet(_slaveAdd, numSpeed.Text, numAcc.Text);
            TuningConfiguration.InchCycleTimes(_slaveAdd);
            // Firmware at or above hex 365C writes the circle and limits directly. Older firmware
            // reads the gear ratio, calculates the coin value and uses OldSetLimit.
            if (InteractiveInterface.IsLaterVersion("365C"))
            {
                TuningConfiguration.WriteCircle(_slaveAdd,
                    TuningConfiguration.ConfigCircle(_slaveAdd, txtPositionA, txtPositionB));
                // pn and pp are passed by ref, so any values changed here are the ones sent to
                // SetSelftuningMode below.
                TuningConfiguration.SetLimit(_slaveAdd, ref pn, ref pp);
            }
            else
            {
                TuningConfiguration.ReadGearRatioLocaWidth(_slaveAdd);
                TuningConfiguration.CalculatedCoin(_slaveAdd);
                TuningConfiguration.OldSetLimit(_slaveAdd, ref pn, ref pp);
            }
            if (!EnterConfiguration())
            {
                return;
            }
            // For SetServoEnable a true result counts as failure, but for SetSelftuningMode a
            // false result does. Short-circuiting skips the mode call when enabling has already
            // failed.
            if (TuningConfiguration.SetServoEnable(_slaveAdd) ||
                !TuningConfiguration.SetSelftuningMode(_slaveAdd, pp, pn, false))
            {
                Util.ShowErrMsg(Lang.Tr("伺服使能失败"));
                return;
            }
            BeginTuning(false);
        }

        /// <summary>
        /// The upper controller moves the axis.
        /// </summary>
        private void StartWithCommand()
        {
            if (!TuningConfiguration.JudgeControlAndEnableMode(_slaveAdd))
            {
                return;
            }
            // Reads P0-01 and P0-03 before anything is written and keeps the result for EndTuning
            // to restore.
            _controlAndEnableMode = InteractiveInterface.ReadMultParam(_slaveAdd,
                new List<ServoParaVal> {new ServoParaVal("P0-01", 0), new ServoParaVal("P0-03", 0)});
            TuningConfiguration.SetTuneParas(_slaveAdd, (int) numRigidity.Value, (int) numTuneMode.Value);
            TuningConfiguration.DefaultValWrite(_slaveAdd, chkDefault, true);
            if (!EnterConfiguration())
            {
                return;
            }
            TuningConfiguration.CheckEnableMode(_slaveAdd);
            // Passes zero positions because the upper controller moves the axis.
            if (!TuningConfiguration.SetSelftuningMode(_slaveAdd, 0, 0, true))
            {
                Util.ShowErrMsg(Lang.Tr("伺服使能失败"));
                return;
            }
            BeginTuning(true);
        }

        /// <summary>
        /// Writes 0x100 to request configuration mode; a true result from ReadStatus is treated as
        /// failure to enter it.
        /// </summary>
        private bool EnterConfiguration()
        {
            TuningConfiguration.ConfigurationSettingMode(_slaveAdd, 0x100);
            if (TuningConfiguration.ReadStatus(_slaveAdd))
            {
                Util.ShowErrMsg(Lang.Tr("进入整定模式失败"));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Records the mode so that EndTuning takes the matching restore path. Stop is enabled only
        /// while tuning.
        /// </summary>
        private void BeginTuning(bool withCommand)
        {
            _withCommand = withCommand;
            _isTuning = true;
            lblResult.Text = Lang.Tr("正在整定……");
            btnStart.Enabled = false;
            btnStop.Enabled = true;
        }

        /// <summary>
        /// Leaves configuration mode in every case. With command, it restores the saved P0-01 and
        /// P0-03 and stops there. Otherwise it writes enable mode 0, and firmware older than 365C
        /// also gets its status register written.
        /// </summary>
        private void EndTuning()
        {
            _isTuning = false;
            btnStart.Enabled = true;
            btnStop.Enabled = false;
            TuningConfiguration.ConfigurationSettingMode(_slaveAdd, 0);
            if (_withCommand)
            {
                TuningConfiguration.ResetControlAndEnableMode(_slaveAdd, _controlAndEnableMode);
                return;
            }
            TuningConfiguration.EnableMode(_slaveAdd, 0);
            if (!InteractiveInterface.IsLaterVersion("365C"))
            {
                TuningConfiguration.WritetoStatusRegister(_slaveAdd);
            }
        }

        /// <summary>
        /// Called only from the timer while tuning. Any nonzero error ends tuning and shows its
        /// text. Otherwise nothing happens until AATSequence reads 3; then the parameters are
        /// updated, the inertia ratio is read back into numInertia, and the panel reports
        /// completion.
        /// </summary>
        private void CheckTuning()
        {
            var error = TuningConfiguration.AATErrorState(_slaveAdd);
            if (error != 0)
            {
                lblResult.Text = TuningConfiguration.GetErrorState(_slaveAdd, error);
                EndTuning();
                return;
            }
            if (TuningConfiguration.AATSequence(_slaveAdd) != 3)
            {
                return;
            }
            TuningConfiguration.UpdateAndNotify(_slaveAdd);
            numInertia.Value = (decimal) TuningConfiguration.GetInertiaRatio(_slaveAdd);
            lblResult.Text = Lang.Tr("整定完成");
            EndTuning();
        }

        private void btnStop_Click(object sender, EventArgs e)
        {
            RunSequence(delegate
            {
                // state starts at 0 and keeps whatever JudgeCycle leaves in it; GetErrorState then
                // turns it into the result text.
                var state = 0;
                TuningConfiguration.JudgeCycle(_slaveAdd, ref state);
                lblResult.Text = TuningConfiguration.GetErrorState(_slaveAdd, state);
                EndTuning();
            });
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // Skips the whole tick, including the grid refresh, while the panel is sending a
            // sequence or the port is closed.
            if (!MonitorThread || !InteractiveInterface.IsSerialPortOpen())
            {
                return;
            }
            if (_isTuning)
            {
                RunSequence(CheckTuning);
            }
            // Runs after CheckTuning, so the grids also show the state from the tick that finished
            // the tuning.
            TuningConfiguration.UpDataStatusRegDg(_slaveAdd, dgStatus);
            TuningConfiguration.UpdataParaDg(dgParas);
        }

        private void btnPositionA_Click(object sender, EventArgs e)
        {
            // Writes the position as text; StartWithoutCommand later parses it back as an int.
            txtPositionA.Text = TuningConfiguration.PositionFeedback(_slaveAdd).ToString();
        }

        private void btnPositionB_Click(object sender, EventArgs e)
        {
            txtPositionB.Text = TuningConfiguration.PositionFeedback(_slaveAdd).ToString();
        }

        private void btnJogForward_MouseDown(object sender, MouseEventArgs e)
        {
            Jog(true);
        }

        private void btnJogReverse_MouseDown(object sender, MouseEventArgs e)
        {
            Jog(false);
        }

        /// <summary>
        /// Pressing a jog button sets the speed and direction first and then sends 0xA01. Releasing
        /// either button sends 0xA00 through btnJog_MouseUp.
        /// </summary>
        private void Jog(bool forward)
        {
            RunSequence(delegate
            {
                TuningConfiguration.InchingSpeed(_slaveAdd, numJogSpeed);
                TuningConfiguration.MoveDirection(_slaveAdd, forward);
                TuningConfiguration.InchMotion(_slaveAdd, 0xA01);
            });
        }

        private void btnJog_MouseUp(object sender, MouseEventArgs e)
        {
            RunSequence(() => TuningConfiguration.InchMotion(_slaveAdd, 0xA00));
        }

        private void btnSetInertia_Click(object sender, EventArgs e)
        {
            RunSequence(() => TuningConfiguration.SetInertiaRatio(_slaveAdd, numInertia.Value));
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            if (CloseForm != null)
            {
                CloseForm();
            }
        }

        /// <summary>
        /// The tabs are owner-drawn, so nothing draws them unless this handler runs.
        /// </summary>
        private void tabControl1_DrawItem(object sender, DrawItemEventArgs e)
        {
            TuningConfiguration.DrawTab(tabControl1, e);
        }
    }
}
