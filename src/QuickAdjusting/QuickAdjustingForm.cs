/*
 * Shows one quick-adjustment panel per servo axis above a realtime waveform monitor, using tabs
 * when there is more than one axis. On load it builds the panels, points the monitor at the first
 * axis and starts a thread-pool loop. Once a second, while any panel is monitoring and the serial
 * port is open, the loop reads P2-49 and four other parameters from the selected axis and hands
 * them to that axis's panel. Changing tab moves the monitor to the new axis, and closing stops the
 * monitor, the panels and the loop.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Utility;
using Utility.ServoDataStructure;

namespace ServoGainAdjustment.QuickAdjusting
{
    public partial class QuickAdjustingForm : Form
    {
        private static QuickAdjustingForm _mInstance;

        public static QuickAdjustingForm Instance
        {
            get
            {
                if (_mInstance == null || _mInstance.IsDisposed)
                {
                    _mInstance = new QuickAdjustingForm();
                }
                return _mInstance;
            }
        }

        private readonly TabControl _tabControl = new TabControl
        {
            Dock = DockStyle.Fill,
            DrawMode = TabDrawMode.OwnerDrawFixed
        };

        private int _currentIndex;
        private bool _threadFlag;
        private List<byte> _slaveAdds = new List<byte>();
        private readonly List<QuickAdjustingControl> _quickAdjustingControls = new List<QuickAdjustingControl>();
        private readonly object _locker = new object();

        /// <summary>
        /// True when at least one panel has IsMonitor set; it gates the parameter reads in
        /// ReadParams.
        /// </summary>
        private bool MonitorFlag
        {
            get { return _quickAdjustingControls.Exists(tmp => tmp.IsMonitor); }
        }

        /// <summary>
        /// Request objects reused by ReadParams. Each read result replaces them, and the latest
        /// pair is passed to the selected panel.
        /// </summary>
        private ServoParaVal _val = new ServoParaVal("P2-49", 0);
        private List<ServoParaVal> _vals = new List<ServoParaVal>
        {
            new ServoParaVal("P1-00", 0),
            new ServoParaVal("P1-01", 0),
            new ServoParaVal("P1-02", 0),
            new ServoParaVal("P2-35", 0)
        };

        public QuickAdjustingForm()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint |
            ControlStyles.OptimizedDoubleBuffer, true);
            UpdateStyles();
            InitializeComponent();

            // DoubleBuffered is not public on Control, so it is set through reflection to reduce
            // flicker on the table layout and the tab control.
            tableLayoutPanel1.GetType().GetProperty("DoubleBuffered",
                BindingFlags.Instance | BindingFlags.NonPublic).SetValue(tableLayoutPanel1, true, null);

            _tabControl.GetType().GetProperty("DoubleBuffered", BindingFlags.Instance | BindingFlags.NonPublic)
                .SetValue(_tabControl, true, null);
        }

        private void QuickAdjustingForm_Load(object sender, EventArgs e)
        {
            TuningConfiguration.InitStatusInfo();
            // GetAxisCount is a delegate that may be unset; in that case _slaveAdds keeps its
            // empty initial list.
            if (InteractiveInterface.GetAxisCount != null)
            {
                _slaveAdds = InteractiveInterface.GetAxisCount();
            }

            if (_slaveAdds.Count > 1)
            {
                using (var graphics = CreateGraphics())
                {
                    // Adds room for the tab strip, scaled from 96 dpi; e.g. at 144 dpi the form
                    // grows by 20 × 144 / 96 = 30 pixels.
                    Height += (int) (20f*graphics.DpiY/96f);
                }
            }

            if (_slaveAdds.Count == 1)
            {
                var quickAdjustingControl = new QuickAdjustingControl(_slaveAdds[0]) {Dock = DockStyle.Fill};
                tableLayoutPanel1.Controls.Add(quickAdjustingControl, 0, 0);

                quickAdjustingControl.InitForm();
                _quickAdjustingControls.Add(quickAdjustingControl);
            }
            else
            {
                _tabControl.TabPages.Clear();
                using (var graphics = CreateGraphics())
                {
                    _tabControl.Height = (int)(425f * graphics.DpiY / 96f);
                }
                tableLayoutPanel1.Controls.Add(_tabControl, 0, 0);
                _tabControl.Selecting +=
                    tabControl_Selecting;
                _tabControl.SelectedIndexChanged += _tabControl_SelectedIndexChanged;

                _tabControl.DrawItem +=
                    Util.TabControlDrawItem;


                _slaveAdds.ForEach(delegate(byte slave)
                {
                    var control = new QuickAdjustingControl(slave) {Dock = DockStyle.Fill};
                    _tabControl.TabPages.Add(string.Format("Axis-{0}", _slaveAdds.IndexOf(slave) + 1));
                    _tabControl.TabPages[_tabControl.TabCount - 1].Controls.Add(control);

                    control.InitForm();
                    _quickAdjustingControls.Add(control);
                });

                _tabControl.SelectedIndex = 0;
            }


            _threadFlag = true;

            // _currentIndex is still 0 here, so the monitor starts on the first axis. Indexing the
            // list this way needs at least one axis address.
            monitorForm1.InitSlaveAdd(_slaveAdds[_currentIndex]);
            ThreadPool.QueueUserWorkItem(ReadParams);
            monitorForm1.MonitorFormLoad();
        }

        private void QuickAdjustingForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            monitorForm1.FormClosing();
            _quickAdjustingControls.ForEach(o => o.FormClosing());
            // Clearing the flag lets ReadParams leave its loop after the current one-second sleep.
            _threadFlag = false;
            ServoGainAdjustmentComm.SetFormState();
        }

        private void _tabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            _currentIndex = _tabControl.SelectedIndex;
            // Keeps the monitor channels on the axis shown in the selected tab.
            monitorForm1.RefreshChannelConfig(_slaveAdds[_currentIndex]);
        }

        private void tabControl_Selecting(object sender, TabControlCancelEventArgs e)
        {
            // Tab changes are refused while any panel has IsEnableChange set.
            e.Cancel = _quickAdjustingControls.Exists(o =>  o.IsEnableChange);
        }

        private void ReadParams(object o)
        {
            while (_threadFlag)
            {
                Thread.Sleep(1000);
                if (MonitorFlag)
                {
                    if (InteractiveInterface.IsSerialPortOpen())
                    {
                        try
                        {
                            // The reads target the selected tab's axis, and the results go to the
                            // panel at the same index. These match because the panels were added
                            // in _slaveAdds order. Any exception is swallowed so the loop keeps
                            // polling.
                            _val = InteractiveInterface.ReadSingleParam(_slaveAdds[_currentIndex], _val);
                            _vals = InteractiveInterface.ReadMultParam(_slaveAdds[_currentIndex], _vals);
                            lock (_locker)
                            {
                                _quickAdjustingControls[_currentIndex].SetVals(_val, _vals);
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
        }
    }
}
