/*
 * Hosts one auto-tuning panel per servo axis, placed directly on the form for a single axis or one
 * per tab otherwise. On load it builds the panels from the axis address list and starts a
 * thread-pool loop. Every 500 ms, while the serial port is open and every panel has its
 * MonitorThread flag set, the loop reads tuning parameters for the axis of the selected tab. Tab
 * switches are refused while any panel's CheckState is true. Closing the form notifies each panel
 * and ends the loop.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using Utility;
using WeifenLuo.WinFormsUI.Docking;

namespace ServoGainAdjustment.AutomaticTuning
{
    public partial class AutotuneForm : DockContent
    {
        private static AutotuneForm _mInstance;

        /// <summary>
        /// Creates the shared form on first use and creates a new one once the previous form has
        /// been disposed, so callers can open it again after it was closed.
        /// </summary>
        public static AutotuneForm Instance
        {
            get
            {
                if (_mInstance == null || _mInstance.IsDisposed)
                {
                    _mInstance = new AutotuneForm();
                }
                return _mInstance;
            }
        }

        private readonly TabControl _tabControl = new TabControl
        {
            Dock = DockStyle.Fill,
            DrawMode = TabDrawMode.OwnerDrawFixed
        };

        /// <summary>
        /// Index into _slaveAdds of the selected tab. It is written on the UI thread, read by the
        /// polling loop, and stays 0 in the single-axis layout.
        /// </summary>
        private int _currentIndex;
        private List<byte> _slaveAdds = new List<byte>();
        private readonly List<AutotuneControl> _autotuneControls = new List<AutotuneControl>();
        /// <summary>
        /// Per form, so clearing it on close ends this form's polling loop even when a new form
        /// opens before the loop wakes.
        /// </summary>
        private bool _threadStart;

        public AutotuneForm()
        {
            InitializeComponent();
        }

        private void AutotuneForm_Load(object sender, EventArgs e)
        {
            TuningConfiguration.InitStatusInfo();
            _slaveAdds = InteractiveInterface.GetAxisCount();
            if (_slaveAdds.Count == 1)
            {
                var autotuneControl = new AutotuneControl(_slaveAdds[0])
                {
                    Dock = DockStyle.Fill
                };
                autotuneControl.CloseForm += CloseForm;
                Controls.Add(autotuneControl);
                autotuneControl.InitForm();
                _autotuneControls.Add(autotuneControl);
            }
            else
            {
                _tabControl.TabPages.Clear();
                Controls.Add(_tabControl);
                _tabControl.Selecting +=
                    tabControl_Selecting;
                _tabControl.SelectedIndexChanged += _tabControl_SelectedIndexChanged;

                _tabControl.DrawItem +=
                    Util.TabControlDrawItem;

                _slaveAdds.ForEach(delegate(byte slave)
                {
                    var control = new AutotuneControl(slave) {Dock = DockStyle.Fill};
                    control.CloseForm += CloseForm;
                    // Tab captions count from 1 by list position, e.g. addresses {3, 5} give the
                    // captions Axis-1 and Axis-2.
                    _tabControl.TabPages.Add(string.Format("Axis-{0}", _slaveAdds.IndexOf(slave) + 1));
                    _tabControl.TabPages[_tabControl.TabCount - 1].Controls.Add(control);
                    control.InitForm();
                    _autotuneControls.Add(control);
                });
            }
            _currentIndex = 0;
            _threadStart = true;
            ThreadPool.QueueUserWorkItem(ReadAutoStatus);
        }

        /// <summary>
        /// Any panel can raise this, but the form closes only in the single-axis layout, so in
        /// tabbed mode a panel's request leaves the other axes open.
        /// </summary>
        private void CloseForm()
        {
            if (_slaveAdds.Count == 1)
            {
                Close();
            }
        }

        private void _tabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            _currentIndex = _tabControl.SelectedIndex;
        }

        private void tabControl_Selecting(object sender, TabControlCancelEventArgs e)
        {
            // Cancels the switch when any panel's CheckState returns true. With no panels
            // TrueForAll returns true, so switching is allowed.
            e.Cancel = !_autotuneControls.TrueForAll(tmp => !tmp.CheckState());
        }

        private void AutotuneForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            _autotuneControls.ForEach(o => o.FormClosing());
            _threadStart = false;
        }

        private void ReadAutoStatus(object o)
        {
            while (_threadStart)
            {
                // The sleep comes first, so clearing _threadStart ends the loop at most one
                // interval later. Exceptions from the read are swallowed so that one failed read
                // does not stop the polling.
                Thread.Sleep(500);
                if (InteractiveInterface.IsSerialPortOpen())
                {
                    if (_autotuneControls.TrueForAll(tmp => tmp.MonitorThread))
                    {
                        try
                        {
                            InteractiveInterface.LogPringting("读取更新参数数值\n");
                            TuningConfiguration.ReadRelatedParas(_slaveAdds[_currentIndex]);
                        }
                        catch
                        {
                            // ignored
                        }
                    }
                }
            }
        }
    }
}
