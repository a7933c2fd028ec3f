using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Utility;

namespace ServoGainAdjustment.AutomaticTuning
{
    partial class AutotuneControl
    {
        private IContainer components = null;

        private TabControl tabControl1;
        private TabPage tabPage1;
        private TabPage tabPage2;
        private Label lblPositionA;
        private TextBox txtPositionA;
        private Button btnPositionA;
        private Label lblPositionB;
        private TextBox txtPositionB;
        private Button btnPositionB;
        private Label lblJogSpeed;
        private NumericUpDown numJogSpeed;
        private Button btnJogForward;
        private Button btnJogReverse;
        private Label lblSpeed;
        private NumericUpDown numSpeed;
        private Label lblAcc;
        private NumericUpDown numAcc;
        private Label lblCommandHint;
        private Label lblRigidity;
        private NumericUpDown numRigidity;
        private Label lblTuneMode;
        private NumericUpDown numTuneMode;
        private CheckBox chkDefault;
        private Label lblInertia;
        private NumericUpDown numInertia;
        private Button btnSetInertia;
        private DataGridView dgStatus;
        private DataGridView dgParas;
        private Label lblResult;
        private Button btnStart;
        private Button btnStop;
        private Button btnClose;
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
            tabControl1 = new TabControl();
            tabPage1 = new TabPage();
            tabPage2 = new TabPage();
            lblPositionA = new Label();
            txtPositionA = new TextBox();
            btnPositionA = new Button();
            lblPositionB = new Label();
            txtPositionB = new TextBox();
            btnPositionB = new Button();
            lblJogSpeed = new Label();
            numJogSpeed = new NumericUpDown();
            btnJogForward = new Button();
            btnJogReverse = new Button();
            lblSpeed = new Label();
            numSpeed = new NumericUpDown();
            lblAcc = new Label();
            numAcc = new NumericUpDown();
            lblCommandHint = new Label();
            lblRigidity = new Label();
            numRigidity = new NumericUpDown();
            lblTuneMode = new Label();
            numTuneMode = new NumericUpDown();
            chkDefault = new CheckBox();
            lblInertia = new Label();
            numInertia = new NumericUpDown();
            btnSetInertia = new Button();
            dgStatus = new DataGridView();
            dgParas = new DataGridView();
            lblResult = new Label();
            btnStart = new Button();
            btnStop = new Button();
            btnClose = new Button();
            timer1 = new Timer(components);
            SuspendLayout();
            // 
            // tabControl1: tabs on the left with vertical text, drawn by TuningConfiguration.DrawTab
            // 
            tabControl1.Alignment = TabAlignment.Left;
            tabControl1.Multiline = true;
            tabControl1.SizeMode = TabSizeMode.Fixed;
            tabControl1.ItemSize = new Size(110, 26);
            tabControl1.DrawMode = TabDrawMode.OwnerDrawFixed;
            tabControl1.Controls.Add(tabPage1);
            tabControl1.Controls.Add(tabPage2);
            tabControl1.Location = new Point(6, 6);
            tabControl1.Name = "tabControl1";
            tabControl1.Size = new Size(390, 200);
            tabControl1.DrawItem += tabControl1_DrawItem;
            // 
            // tabPage1: tuning without command
            // 
            tabPage1.Controls.Add(lblPositionA);
            tabPage1.Controls.Add(txtPositionA);
            tabPage1.Controls.Add(btnPositionA);
            tabPage1.Controls.Add(lblPositionB);
            tabPage1.Controls.Add(txtPositionB);
            tabPage1.Controls.Add(btnPositionB);
            tabPage1.Controls.Add(lblJogSpeed);
            tabPage1.Controls.Add(numJogSpeed);
            tabPage1.Controls.Add(btnJogForward);
            tabPage1.Controls.Add(btnJogReverse);
            tabPage1.Controls.Add(lblSpeed);
            tabPage1.Controls.Add(numSpeed);
            tabPage1.Controls.Add(lblAcc);
            tabPage1.Controls.Add(numAcc);
            tabPage1.Name = "tabPage1";
            tabPage1.Text = Lang.Tr("无指令整定");
            lblPositionA.Location = new Point(8, 15);
            lblPositionA.Name = "lblPositionA";
            lblPositionA.Size = new Size(80, 20);
            lblPositionA.Text = Lang.Tr("位置A");
            txtPositionA.Location = new Point(90, 12);
            txtPositionA.Name = "txtPositionA";
            txtPositionA.Size = new Size(120, 23);
            btnPositionA.Location = new Point(216, 10);
            btnPositionA.Name = "btnPositionA";
            btnPositionA.Size = new Size(120, 26);
            btnPositionA.Text = Lang.Tr("读取当前位置");
            btnPositionA.Click += btnPositionA_Click;
            lblPositionB.Location = new Point(8, 47);
            lblPositionB.Name = "lblPositionB";
            lblPositionB.Size = new Size(80, 20);
            lblPositionB.Text = Lang.Tr("位置B");
            txtPositionB.Location = new Point(90, 44);
            txtPositionB.Name = "txtPositionB";
            txtPositionB.Size = new Size(120, 23);
            btnPositionB.Location = new Point(216, 42);
            btnPositionB.Name = "btnPositionB";
            btnPositionB.Size = new Size(120, 26);
            btnPositionB.Text = Lang.Tr("读取当前位置");
            btnPositionB.Click += btnPositionB_Click;
            lblJogSpeed.Location = new Point(8, 79);
            lblJogSpeed.Name = "lblJogSpeed";
            lblJogSpeed.Size = new Size(80, 20);
            lblJogSpeed.Text = Lang.Tr("点动速度");
            numJogSpeed.Location = new Point(90, 76);
            numJogSpeed.Name = "numJogSpeed";
            numJogSpeed.Size = new Size(120, 23);
            numJogSpeed.Value = 100;
            btnJogForward.Location = new Point(216, 74);
            btnJogForward.Name = "btnJogForward";
            btnJogForward.Size = new Size(58, 26);
            btnJogForward.Text = Lang.Tr("正转");
            btnJogForward.MouseDown += btnJogForward_MouseDown;
            btnJogForward.MouseUp += btnJog_MouseUp;
            btnJogReverse.Location = new Point(278, 74);
            btnJogReverse.Name = "btnJogReverse";
            btnJogReverse.Size = new Size(58, 26);
            btnJogReverse.Text = Lang.Tr("反转");
            btnJogReverse.MouseDown += btnJogReverse_MouseDown;
            btnJogReverse.MouseUp += btnJog_MouseUp;
            lblSpeed.Location = new Point(8, 111);
            lblSpeed.Name = "lblSpeed";
            lblSpeed.Size = new Size(80, 20);
            lblSpeed.Text = Lang.Tr("整定速度");
            numSpeed.Location = new Point(90, 108);
            numSpeed.Maximum = 65535;
            numSpeed.Name = "numSpeed";
            numSpeed.Size = new Size(120, 23);
            lblAcc.Location = new Point(8, 143);
            lblAcc.Name = "lblAcc";
            lblAcc.Size = new Size(80, 20);
            lblAcc.Text = Lang.Tr("加速度");
            numAcc.Location = new Point(90, 140);
            numAcc.Maximum = 65535;
            numAcc.Name = "numAcc";
            numAcc.Size = new Size(120, 23);
            // 
            // tabPage2: tuning with command
            // 
            tabPage2.Controls.Add(lblCommandHint);
            tabPage2.Name = "tabPage2";
            tabPage2.Text = Lang.Tr("有指令整定");
            lblCommandHint.Location = new Point(8, 15);
            lblCommandHint.Name = "lblCommandHint";
            lblCommandHint.Size = new Size(320, 60);
            lblCommandHint.Text = Lang.Tr("由上位机发送指令使轴运动，开始整定后请发送运动指令。");
            // 
            // Common
            // 
            lblRigidity.Location = new Point(8, 221);
            lblRigidity.Name = "lblRigidity";
            lblRigidity.Size = new Size(80, 20);
            lblRigidity.Text = Lang.Tr("刚性等级");
            numRigidity.Location = new Point(96, 218);
            numRigidity.Name = "numRigidity";
            numRigidity.Size = new Size(80, 23);
            lblTuneMode.Location = new Point(200, 221);
            lblTuneMode.Name = "lblTuneMode";
            lblTuneMode.Size = new Size(80, 20);
            lblTuneMode.Text = Lang.Tr("整定模式");
            numTuneMode.Location = new Point(288, 218);
            numTuneMode.Name = "numTuneMode";
            numTuneMode.Size = new Size(80, 23);
            chkDefault.AutoSize = true;
            chkDefault.Location = new Point(8, 252);
            chkDefault.Name = "chkDefault";
            chkDefault.Text = Lang.Tr("以默认参数进行整定");
            lblInertia.Location = new Point(8, 285);
            lblInertia.Name = "lblInertia";
            lblInertia.Size = new Size(80, 20);
            lblInertia.Text = Lang.Tr("惯量比");
            numInertia.DecimalPlaces = 2;
            numInertia.Location = new Point(96, 282);
            numInertia.Name = "numInertia";
            numInertia.Size = new Size(80, 23);
            btnSetInertia.Location = new Point(200, 280);
            btnSetInertia.Name = "btnSetInertia";
            btnSetInertia.Size = new Size(80, 26);
            btnSetInertia.Text = Lang.Tr("设置");
            btnSetInertia.Click += btnSetInertia_Click;
            dgStatus.AllowUserToAddRows = false;
            dgStatus.ColumnCount = 2;
            dgStatus.Columns[0].HeaderText = Lang.Tr("项目");
            dgStatus.Columns[0].Width = 140;
            dgStatus.Columns[1].HeaderText = Lang.Tr("状态");
            dgStatus.Columns[1].Width = 200;
            dgStatus.Location = new Point(410, 6);
            dgStatus.Name = "dgStatus";
            dgStatus.ReadOnly = true;
            dgStatus.RowHeadersVisible = false;
            dgStatus.Size = new Size(350, 52);
            dgParas.AllowUserToAddRows = false;
            dgParas.ColumnCount = 2;
            dgParas.Columns[0].HeaderText = Lang.Tr("整定后的参数");
            dgParas.Columns[0].Width = 170;
            dgParas.Columns[1].HeaderText = Lang.Tr("数值");
            dgParas.Columns[1].Width = 170;
            dgParas.Location = new Point(410, 66);
            dgParas.Name = "dgParas";
            dgParas.ReadOnly = true;
            dgParas.RowHeadersVisible = false;
            dgParas.Size = new Size(350, 190);
            lblResult.Location = new Point(410, 266);
            lblResult.Name = "lblResult";
            lblResult.Size = new Size(350, 40);
            btnStart.Location = new Point(470, 330);
            btnStart.Name = "btnStart";
            btnStart.Size = new Size(90, 28);
            btnStart.Text = Lang.Tr("开始");
            btnStart.Click += btnStart_Click;
            btnStop.Enabled = false;
            btnStop.Location = new Point(570, 330);
            btnStop.Name = "btnStop";
            btnStop.Size = new Size(90, 28);
            btnStop.Text = Lang.Tr("停止");
            btnStop.Click += btnStop_Click;
            btnClose.Location = new Point(670, 330);
            btnClose.Name = "btnClose";
            btnClose.Size = new Size(90, 28);
            btnClose.Text = Lang.Tr("关闭");
            btnClose.Click += btnClose_Click;
            timer1.Interval = 500;
            timer1.Tick += timer1_Tick;
            // 
            // AutotuneControl
            // 
            Controls.Add(tabControl1);
            Controls.Add(lblRigidity);
            Controls.Add(numRigidity);
            Controls.Add(lblTuneMode);
            Controls.Add(numTuneMode);
            Controls.Add(chkDefault);
            Controls.Add(lblInertia);
            Controls.Add(numInertia);
            Controls.Add(btnSetInertia);
            Controls.Add(dgStatus);
            Controls.Add(dgParas);
            Controls.Add(lblResult);
            Controls.Add(btnStart);
            Controls.Add(btnStop);
            Controls.Add(btnClose);
            Name = "AutotuneControl";
            Size = new Size(770, 370);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
