using System.ComponentModel;
using System.Windows.Forms;

namespace ServoGainAdjustment.ServoWaveformCurve.RealtimeMonitor
{
    partial class MonitorForm
    {
        private IContainer components = null;

        private Timer timer1;

        /// <summary>
        ///  Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">
        ///  true if managed resources should be disposed; otherwise, false.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            timer1 = new Timer(components);
            SuspendLayout();
            // 
            // timer1: samples the monitor channels
            // 
            timer1.Interval = 100;
            timer1.Tick += timer1_Tick;
            // 
            // MonitorForm
            // 
            BackColor = System.Drawing.Color.White;
            DoubleBuffered = true;
            Name = "MonitorForm";
            ResizeRedraw = true;
            ResumeLayout(false);
        }
    }
}
