/*
 * Samples three consecutive holding registers of one axis on each tick of timer1 (every 100 ms)
 * and keeps the last 300 samples. It paints them as three curves on one shared scale, with a
 * legend of the newest values. InitSlaveAdd and then MonitorFormLoad start it,
 * RefreshChannelConfig switches axis and clears the curves, and FormClosing stops the timer. Ticks
 * are skipped while the serial port is closed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Utility;

namespace ServoGainAdjustment.ServoWaveformCurve.RealtimeMonitor
{
    /// <summary>
    /// Realtime monitor: samples the monitor channels U0-00…U0-02 of one axis and draws them as
    /// curves.
    /// </summary>
    public partial class MonitorForm : UserControl
    {
        /// <summary>
        /// At 100 ms a tick, 300 samples span 30 s; the x spacing uses it too, so a partly filled
        /// window covers only the left part.
        /// </summary>
        private const int SampleCount = 300;
        /// <summary>
        /// Index-aligned with ChannelPens and the register order; its length sets how many
        /// registers each tick reads.
        /// </summary>
        private static readonly string[] ChannelNames = {"速度(r/min)", "转矩(0.1%)", "位置偏差"};
        private static readonly Pen[] ChannelPens = {Pens.Blue, Pens.Red, Pens.Green};

        private readonly List<short[]> _samples = new List<short[]>();
        private byte _slaveAdd;

        public MonitorForm()
        {
            InitializeComponent();
        }

        public void InitSlaveAdd(byte slaveAdd)
        {
            _slaveAdd = slaveAdd;
        }

        public void MonitorFormLoad()
        {
            timer1.Start();
        }

        /// <summary>
        /// Moves the monitor to another axis and clears the curves.
        /// </summary>
        public void RefreshChannelConfig(byte slaveAdd)
        {
            _slaveAdd = slaveAdd;
            _samples.Clear();
            Invalidate();
        }

        public void FormClosing()
        {
            timer1.Stop();
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            if (!InteractiveInterface.IsSerialPortOpen())
            {
                return;
            }
            _samples.Add(InteractiveInterface.ReadHoldingRegisters(_slaveAdd, 0x1000, (ushort) ChannelNames.Length));
            // The 301st sample drops the oldest, keeping the window at 300.
            if (_samples.Count > SampleCount)
            {
                _samples.RemoveAt(0);
            }
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var plot = new Rectangle(10, 30, Width - 20, Height - 40);
            e.Graphics.DrawRectangle(Pens.Gray, plot);
            e.Graphics.DrawLine(Pens.LightGray, plot.Left, plot.Top + plot.Height / 2, plot.Right, plot.Top + plot.Height / 2);
            // One scale, symmetric about zero, for all channels: the largest magnitude sampled.
            var scale = 1;
            // Scale starts at 1 so an all-zero window divides by 1, and the int cast keeps
            // Math.Abs from throwing on -32768.
            _samples.ForEach(sample => Array.ForEach(sample, value => scale = Math.Max(scale, Math.Abs((int) value))));
            for (var channel = 0; channel < ChannelNames.Length; channel++)
            {
                var last = _samples.Count == 0 ? "" : _samples[_samples.Count - 1][channel].ToString();
                e.Graphics.DrawString(string.Format("{0}: {1}", Lang.Tr(ChannelNames[channel]), last), Font,
                    new SolidBrush(ChannelPens[channel].Color), 10 + channel * plot.Width / ChannelNames.Length, 8);
                // DrawLines needs two or more points.
                if (_samples.Count < 2)
                {
                    continue;
                }
                var points = new PointF[_samples.Count];
                for (var i = 0; i < points.Length; i++)
                {
                    // X steps by plot.Width/299, so sample 299 lands on the right edge. Y maps
                    // +scale to 5 % below the top, 0 to the midline and -scale to 5 % above the
                    // bottom.
                    points[i] = new PointF(plot.Left + i * plot.Width / (float) (SampleCount - 1),
                        plot.Top + plot.Height * (0.5f - 0.45f * _samples[i][channel] / scale));
                }
                e.Graphics.DrawLines(ChannelPens[channel], points);
            }
        }
    }
}
