/*
 * Shows one axis's P2-49 beside P1-00, P1-01, P1-02 and P2-35. InitForm reads them once, and after
 * that the form's poll passes new values to SetVals, which posts ShowVals to the UI thread. The
 * Adjust button toggles IsEnableChange. While it is on, polled P2-49 values are not shown, and
 * each change of the box is written to the drive, stored in the program's table and announced with
 * Notify. IsMonitor follows the check box and tells the form whether to poll.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Utility;
using Utility.ServoDataStructure;

namespace ServoGainAdjustment.QuickAdjusting
{
    /// <summary>
    /// The quick-adjusting panel of one axis: P2-49 adjusted while P1-00, P1-01, P1-02 and P2-35
    /// are shown.
    /// </summary>
    public partial class QuickAdjustingControl : UserControl
    {
        private readonly byte _slaveAdd;

        /// <summary>
        /// The form polls this axis only while it is true.
        /// </summary>
        public bool IsMonitor { get; private set; }

        /// <summary>
        /// True while P2-49 is being adjusted.
        /// </summary>
        public bool IsEnableChange { get; private set; }

        public QuickAdjustingControl(byte slaveAdd)
        {
            InitializeComponent();
            _slaveAdd = slaveAdd;
        }

        public void InitForm()
        {
            // Set first because NumericUpDown.Value throws above Maximum, so the drive's value
            // needs the table limit in place.
            numP249.Maximum = InteractiveInterface.GetParamInfo("P2-49").Max;
            var val = InteractiveInterface.ReadSingleParam(_slaveAdd, new ServoParaVal("P2-49", 0));
            // ReadMultParam returns null when the port is closed, so InitForm expects an open
            // port.
            var vals = InteractiveInterface.ReadMultParam(_slaveAdd, new List<ServoParaVal>
            {
                new ServoParaVal("P1-00", 0),
                new ServoParaVal("P1-01", 0),
                new ServoParaVal("P1-02", 0),
                new ServoParaVal("P2-35", 0)
            });
            ShowVals(val, vals);
        }

        /// <summary>
        /// Called from the form's polling thread.
        /// </summary>
        public void SetVals(ServoParaVal val, List<ServoParaVal> vals)
        {
            // Queues ShowVals on the UI thread and returns at once, so the control's handle must
            // already exist.
            BeginInvoke((MethodInvoker) (() => ShowVals(val, vals)));
        }

        private void ShowVals(ServoParaVal val, List<ServoParaVal> vals)
        {
            // Skipped while adjusting so a poll cannot overwrite the user's edit; otherwise the
            // ValueChanged it raises returns early, so nothing is written back.
            if (!IsEnableChange)
            {
                numP249.Value = val.Value;
            }
            // Indexes follow InitForm's order P1-00, P1-01, P1-02, P2-35, and SetVals callers must
            // keep it.
            txtP100.Text = vals[0].Value.ToString();
            txtP101.Text = vals[1].Value.ToString();
            txtP102.Text = vals[2].Value.ToString();
            txtP235.Text = vals[3].Value.ToString();
        }

        public void FormClosing()
        {
            // Clearing the box raises CheckedChanged, which clears IsMonitor.
            chkMonitor.Checked = false;
            SetEnableChange(false);
        }

        private void SetEnableChange(bool isEnableChange)
        {
            IsEnableChange = isEnableChange;
            numP249.Enabled = isEnableChange;
            btnAdjust.Text = Lang.Tr(isEnableChange ? "结束调整" : "调整");
        }

        private void btnAdjust_Click(object sender, EventArgs e)
        {
            SetEnableChange(!IsEnableChange);
        }

        private void chkMonitor_CheckedChanged(object sender, EventArgs e)
        {
            IsMonitor = chkMonitor.Checked;
        }

        private void numP249_ValueChanged(object sender, EventArgs e)
        {
            if (!IsEnableChange)
            {
                return;
            }
            // The value goes to the drive, then unchanged to the program's table without a
            // read-back, and Notify announces the change.
            var item = new ServoParaVal("P2-49", (int) numP249.Value);
            InteractiveInterface.WriteSingleParam(_slaveAdd, item);
            InteractiveInterface.UpdataSingleParams(_slaveAdd, item);
            InteractiveInterface.Notify();
        }
    }
}
