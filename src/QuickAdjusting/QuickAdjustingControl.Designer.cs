using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Utility;

namespace ServoGainAdjustment.QuickAdjusting
{
    partial class QuickAdjustingControl
    {
        private IContainer components = null;

        private GroupBox grpAdjust;
        private Label lblP249;
        private NumericUpDown numP249;
        private Button btnAdjust;
        private GroupBox grpMonitor;
        private CheckBox chkMonitor;
        private Label lblP100;
        private TextBox txtP100;
        private Label lblP101;
        private TextBox txtP101;
        private Label lblP102;
        private TextBox txtP102;
        private Label lblP235;
        private TextBox txtP235;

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
            grpAdjust = new GroupBox();
            lblP249 = new Label();
            numP249 = new NumericUpDown();
            btnAdjust = new Button();
            grpMonitor = new GroupBox();
            chkMonitor = new CheckBox();
            lblP100 = new Label();
            txtP100 = new TextBox();
            lblP101 = new Label();
            txtP101 = new TextBox();
            lblP102 = new Label();
            txtP102 = new TextBox();
            lblP235 = new Label();
            txtP235 = new TextBox();
            SuspendLayout();
            // 
            // grpAdjust
            // 
            grpAdjust.Controls.Add(lblP249);
            grpAdjust.Controls.Add(numP249);
            grpAdjust.Controls.Add(btnAdjust);
            grpAdjust.Location = new Point(12, 12);
            grpAdjust.Name = "grpAdjust";
            grpAdjust.Size = new Size(600, 110);
            grpAdjust.Text = Lang.Tr("参数调整");
            lblP249.Location = new Point(20, 45);
            lblP249.Name = "lblP249";
            lblP249.Size = new Size(80, 20);
            lblP249.Text = "P2-49";
            numP249.Enabled = false;
            numP249.Location = new Point(110, 42);
            numP249.Name = "numP249";
            numP249.Size = new Size(150, 23);
            numP249.ValueChanged += numP249_ValueChanged;
            btnAdjust.Location = new Point(290, 40);
            btnAdjust.Name = "btnAdjust";
            btnAdjust.Size = new Size(110, 28);
            btnAdjust.Text = Lang.Tr("调整");
            btnAdjust.Click += btnAdjust_Click;
            // 
            // grpMonitor
            // 
            grpMonitor.Controls.Add(chkMonitor);
            grpMonitor.Controls.Add(lblP100);
            grpMonitor.Controls.Add(txtP100);
            grpMonitor.Controls.Add(lblP101);
            grpMonitor.Controls.Add(txtP101);
            grpMonitor.Controls.Add(lblP102);
            grpMonitor.Controls.Add(txtP102);
            grpMonitor.Controls.Add(lblP235);
            grpMonitor.Controls.Add(txtP235);
            grpMonitor.Location = new Point(12, 135);
            grpMonitor.Name = "grpMonitor";
            grpMonitor.Size = new Size(600, 255);
            grpMonitor.Text = Lang.Tr("参数监控");
            chkMonitor.AutoSize = true;
            chkMonitor.Location = new Point(20, 30);
            chkMonitor.Name = "chkMonitor";
            chkMonitor.Text = Lang.Tr("监控");
            chkMonitor.CheckedChanged += chkMonitor_CheckedChanged;
            lblP100.Location = new Point(20, 75);
            lblP100.Name = "lblP100";
            lblP100.Size = new Size(80, 20);
            lblP100.Text = "P1-00";
            txtP100.Location = new Point(110, 72);
            txtP100.Name = "txtP100";
            txtP100.ReadOnly = true;
            txtP100.Size = new Size(150, 23);
            lblP101.Location = new Point(20, 115);
            lblP101.Name = "lblP101";
            lblP101.Size = new Size(80, 20);
            lblP101.Text = "P1-01";
            txtP101.Location = new Point(110, 112);
            txtP101.Name = "txtP101";
            txtP101.ReadOnly = true;
            txtP101.Size = new Size(150, 23);
            lblP102.Location = new Point(20, 155);
            lblP102.Name = "lblP102";
            lblP102.Size = new Size(80, 20);
            lblP102.Text = "P1-02";
            txtP102.Location = new Point(110, 152);
            txtP102.Name = "txtP102";
            txtP102.ReadOnly = true;
            txtP102.Size = new Size(150, 23);
            lblP235.Location = new Point(20, 195);
            lblP235.Name = "lblP235";
            lblP235.Size = new Size(80, 20);
            lblP235.Text = "P2-35";
            txtP235.Location = new Point(110, 192);
            txtP235.Name = "txtP235";
            txtP235.ReadOnly = true;
            txtP235.Size = new Size(150, 23);
            // 
            // QuickAdjustingControl
            // 
            Controls.Add(grpAdjust);
            Controls.Add(grpMonitor);
            Name = "QuickAdjustingControl";
            Size = new Size(630, 405);
            ResumeLayout(false);
        }
    }
}
