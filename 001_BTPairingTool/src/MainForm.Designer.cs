namespace BTPairingTool
{
    partial class MainForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.mPortCombo = new System.Windows.Forms.ComboBox();
            this.mPortLabel = new System.Windows.Forms.Label();
            this.mBaudRateLabel = new System.Windows.Forms.Label();
            this.mBaudRateCombo = new System.Windows.Forms.ComboBox();
            this.mModuleNameLabel = new System.Windows.Forms.Label();
            this.mModuleNameText = new System.Windows.Forms.TextBox();
            this.mModulePinText = new System.Windows.Forms.TextBox();
            this.mPasswordLabel = new System.Windows.Forms.Label();
            this.mModuleNameChangeBtn = new System.Windows.Forms.Button();
            this.mDevicePairingBtn = new System.Windows.Forms.Button();
            this.mProgressIndicator = new ProgressIndicator.ProgressIndicator();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.mBaudrateChangeBtn = new System.Windows.Forms.Button();
            this.mModulePairingBtn = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.mCurrentPairingModeLabel = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.mCurrentBaudLabel = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // mPortCombo
            // 
            this.mPortCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.mPortCombo.FormattingEnabled = true;
            this.mPortCombo.Location = new System.Drawing.Point(92, 23);
            this.mPortCombo.Name = "mPortCombo";
            this.mPortCombo.Size = new System.Drawing.Size(121, 20);
            this.mPortCombo.TabIndex = 2;
            // 
            // mPortLabel
            // 
            this.mPortLabel.AutoSize = true;
            this.mPortLabel.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Bold);
            this.mPortLabel.Location = new System.Drawing.Point(11, 26);
            this.mPortLabel.Name = "mPortLabel";
            this.mPortLabel.Size = new System.Drawing.Size(78, 12);
            this.mPortLabel.TabIndex = 3;
            this.mPortLabel.Text = "COM Port :";
            // 
            // mBaudRateLabel
            // 
            this.mBaudRateLabel.AutoSize = true;
            this.mBaudRateLabel.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Bold);
            this.mBaudRateLabel.Location = new System.Drawing.Point(15, 60);
            this.mBaudRateLabel.Name = "mBaudRateLabel";
            this.mBaudRateLabel.Size = new System.Drawing.Size(73, 12);
            this.mBaudRateLabel.TabIndex = 5;
            this.mBaudRateLabel.Text = "Baudrate :";
            // 
            // mBaudRateCombo
            // 
            this.mBaudRateCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.mBaudRateCombo.FormattingEnabled = true;
            this.mBaudRateCombo.Items.AddRange(new object[] {
            "9600",
            "57600",
            "115200"});
            this.mBaudRateCombo.Location = new System.Drawing.Point(92, 57);
            this.mBaudRateCombo.Name = "mBaudRateCombo";
            this.mBaudRateCombo.Size = new System.Drawing.Size(121, 20);
            this.mBaudRateCombo.TabIndex = 4;
            // 
            // mModuleNameLabel
            // 
            this.mModuleNameLabel.AutoSize = true;
            this.mModuleNameLabel.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Bold);
            this.mModuleNameLabel.Location = new System.Drawing.Point(16, 89);
            this.mModuleNameLabel.Name = "mModuleNameLabel";
            this.mModuleNameLabel.Size = new System.Drawing.Size(192, 12);
            this.mModuleNameLabel.TabIndex = 7;
            this.mModuleNameLabel.Text = "Module name (Max 16 char)";
            // 
            // mModuleNameText
            // 
            this.mModuleNameText.Location = new System.Drawing.Point(22, 104);
            this.mModuleNameText.MaxLength = 16;
            this.mModuleNameText.Name = "mModuleNameText";
            this.mModuleNameText.Size = new System.Drawing.Size(142, 21);
            this.mModuleNameText.TabIndex = 8;
            // 
            // mModulePinText
            // 
            this.mModulePinText.Location = new System.Drawing.Point(22, 153);
            this.mModulePinText.MaxLength = 8;
            this.mModulePinText.Name = "mModulePinText";
            this.mModulePinText.Size = new System.Drawing.Size(142, 21);
            this.mModulePinText.TabIndex = 10;
            // 
            // mPasswordLabel
            // 
            this.mPasswordLabel.AutoSize = true;
            this.mPasswordLabel.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Bold);
            this.mPasswordLabel.Location = new System.Drawing.Point(16, 138);
            this.mPasswordLabel.Name = "mPasswordLabel";
            this.mPasswordLabel.Size = new System.Drawing.Size(157, 12);
            this.mPasswordLabel.TabIndex = 9;
            this.mPasswordLabel.Text = "Password (4 to 8 char)";
            // 
            // mModuleNameChangeBtn
            // 
            this.mModuleNameChangeBtn.Location = new System.Drawing.Point(12, 206);
            this.mModuleNameChangeBtn.Name = "mModuleNameChangeBtn";
            this.mModuleNameChangeBtn.Size = new System.Drawing.Size(102, 35);
            this.mModuleNameChangeBtn.TabIndex = 11;
            this.mModuleNameChangeBtn.Text = "Change Module name";
            this.mModuleNameChangeBtn.UseVisualStyleBackColor = true;
            // 
            // mDevicePairingBtn
            // 
            this.mDevicePairingBtn.Location = new System.Drawing.Point(252, 165);
            this.mDevicePairingBtn.Name = "mDevicePairingBtn";
            this.mDevicePairingBtn.Size = new System.Drawing.Size(210, 35);
            this.mDevicePairingBtn.TabIndex = 14;
            this.mDevicePairingBtn.Tag = "0";
            this.mDevicePairingBtn.Text = "Device Pairing";
            this.mDevicePairingBtn.UseVisualStyleBackColor = true;
            // 
            // mProgressIndicator
            // 
            this.mProgressIndicator.AnimationSpeed = 85;
            this.mProgressIndicator.BackColor = System.Drawing.Color.Transparent;
            this.mProgressIndicator.CircleColor = System.Drawing.Color.FromArgb(255, 0, 0);
            this.mProgressIndicator.CircleSize = 0.6F;
            this.mProgressIndicator.Location = new System.Drawing.Point(468, 165);
            this.mProgressIndicator.Name = "mProgressIndicator";
            this.mProgressIndicator.NumberOfCircles = 12;
            this.mProgressIndicator.NumberOfVisibleCircles = 10;
            this.mProgressIndicator.Percentage = 0F;
            this.mProgressIndicator.Size = new System.Drawing.Size(74, 75);
            this.mProgressIndicator.TabIndex = 17;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.mPortLabel);
            this.groupBox1.Controls.Add(this.mPortCombo);
            this.groupBox1.Controls.Add(this.mBaudRateCombo);
            this.groupBox1.Controls.Add(this.mBaudRateLabel);
            this.groupBox1.Controls.Add(this.mModulePinText);
            this.groupBox1.Controls.Add(this.mModuleNameLabel);
            this.groupBox1.Controls.Add(this.mPasswordLabel);
            this.groupBox1.Controls.Add(this.mModuleNameText);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(224, 188);
            this.groupBox1.TabIndex = 18;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Settings";
            // 
            // mBaudrateChangeBtn
            // 
            this.mBaudrateChangeBtn.Location = new System.Drawing.Point(134, 206);
            this.mBaudrateChangeBtn.Name = "mBaudrateChangeBtn";
            this.mBaudrateChangeBtn.Size = new System.Drawing.Size(102, 35);
            this.mBaudrateChangeBtn.TabIndex = 19;
            this.mBaudrateChangeBtn.Text = "Change Baudrate";
            this.mBaudrateChangeBtn.UseVisualStyleBackColor = true;
            // 
            // mModulePairingBtn
            // 
            this.mModulePairingBtn.Location = new System.Drawing.Point(252, 206);
            this.mModulePairingBtn.Name = "mModulePairingBtn";
            this.mModulePairingBtn.Size = new System.Drawing.Size(210, 35);
            this.mModulePairingBtn.TabIndex = 20;
            this.mModulePairingBtn.Tag = "1";
            this.mModulePairingBtn.Text = "Module Pairing";
            this.mModulePairingBtn.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.mCurrentPairingModeLabel);
            this.groupBox2.Controls.Add(this.label4);
            this.groupBox2.Controls.Add(this.mCurrentBaudLabel);
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Location = new System.Drawing.Point(252, 12);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(280, 147);
            this.groupBox2.TabIndex = 21;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Current Setting";
            // 
            // mCurrentPairingModeLabel
            // 
            this.mCurrentPairingModeLabel.AutoSize = true;
            this.mCurrentPairingModeLabel.Font = new System.Drawing.Font("굴림", 12F, System.Drawing.FontStyle.Bold);
            this.mCurrentPairingModeLabel.ForeColor = System.Drawing.Color.Blue;
            this.mCurrentPairingModeLabel.Location = new System.Drawing.Point(129, 100);
            this.mCurrentPairingModeLabel.Name = "mCurrentPairingModeLabel";
            this.mCurrentPairingModeLabel.Size = new System.Drawing.Size(81, 16);
            this.mCurrentPairingModeLabel.TabIndex = 9;
            this.mCurrentPairingModeLabel.Text = "Unknown";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Bold);
            this.label4.Location = new System.Drawing.Point(17, 104);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(92, 12);
            this.label4.TabIndex = 8;
            this.label4.Text = "Pairing mode";
            // 
            // mCurrentBaudLabel
            // 
            this.mCurrentBaudLabel.AutoSize = true;
            this.mCurrentBaudLabel.Font = new System.Drawing.Font("굴림", 12F, System.Drawing.FontStyle.Bold);
            this.mCurrentBaudLabel.ForeColor = System.Drawing.Color.Blue;
            this.mCurrentBaudLabel.Location = new System.Drawing.Point(159, 41);
            this.mCurrentBaudLabel.Name = "mCurrentBaudLabel";
            this.mCurrentBaudLabel.Size = new System.Drawing.Size(81, 16);
            this.mCurrentBaudLabel.TabIndex = 7;
            this.mCurrentBaudLabel.Text = "Unknown";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Bold);
            this.label1.Location = new System.Drawing.Point(17, 45);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(116, 12);
            this.label1.TabIndex = 6;
            this.label1.Text = "Current Baudrate";
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(554, 252);
            this.Controls.Add(this.mProgressIndicator);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.mModulePairingBtn);
            this.Controls.Add(this.mBaudrateChangeBtn);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.mDevicePairingBtn);
            this.Controls.Add(this.mModuleNameChangeBtn);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "MainForm";
            this.Text = "Bluetooth2.0 Pairing Tool";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.ComboBox mPortCombo;
        private System.Windows.Forms.Label mPortLabel;
        private System.Windows.Forms.Label mBaudRateLabel;
        private System.Windows.Forms.Label mModuleNameLabel;
        private System.Windows.Forms.Label mPasswordLabel;
        private System.Windows.Forms.Button mModuleNameChangeBtn;
        private System.Windows.Forms.Button mDevicePairingBtn;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button mBaudrateChangeBtn;
        private System.Windows.Forms.Button mModulePairingBtn;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label1;
        private ProgressIndicator.ProgressIndicator mProgressIndicator;
    }
}
