using System.ComponentModel;

namespace ServoGainAdjustment.QuickAdjusting
{
    partial class QuickAdjustingForm
    {
        private IContainer components;

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private ServoWaveformCurve.RealtimeMonitor.MonitorForm monitorForm1;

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
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(QuickAdjustingForm));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.monitorForm1 = new ServoWaveformCurve.RealtimeMonitor.MonitorForm();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.monitorForm1, 0, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // monitorForm1
            // 
            resources.ApplyResources(this.monitorForm1, "monitorForm1");
            this.monitorForm1.Name = "monitorForm1";
            // 
            // QuickAdjustingForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "QuickAdjustingForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.QuickAdjustingForm_FormClosing);
            this.Load += new System.EventHandler(this.QuickAdjustingForm_Load);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
