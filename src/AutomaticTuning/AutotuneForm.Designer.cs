using System.ComponentModel;
using System.Windows.Forms;
using Utility;

namespace ServoGainAdjustment.AutomaticTuning
{
    partial class AutotuneForm
    {
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private IContainer components = null;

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
            var resources = new ComponentResourceManager(typeof(AutotuneForm));
            SuspendLayout();
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Dpi;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "AutotuneForm";
            ShowInTaskbar = false;
            FormClosing += AutotuneForm_FormClosing;
            Load += new System.EventHandler(AutotuneForm_Load);
            ResumeLayout(false);
        }
    }
}
