namespace CyroDex.Agent.Monitor
{
    partial class FrmConfiguration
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

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmConfiguration));
            BaseUrlLabel = new Label();
            BaseUrlTextBox = new TextBox();
            AccessKeyIdLabel = new Label();
            AccessKeyIdTextBox = new TextBox();
            AccessKeySecretLabel = new Label();
            AccessKeySecretTextBox = new TextBox();
            BtnSaveSettings = new Button();
            BtnTestConnection = new Button();
            TestResultLabel = new Label();
            AgentSettingsGroupBox = new GroupBox();
            BaseUrlLink = new LinkLabel();
            BaseUrlNote = new Label();
            BtnClose = new Button();
            AgentSettingsGroupBox.SuspendLayout();
            SuspendLayout();
            // 
            // BaseUrlLabel
            // 
            BaseUrlLabel.AutoSize = true;
            BaseUrlLabel.Location = new Point(27, 55);
            BaseUrlLabel.Name = "BaseUrlLabel";
            BaseUrlLabel.Size = new Size(163, 24);
            BaseUrlLabel.TabIndex = 0;
            BaseUrlLabel.Text = "API调用基础URL：";
            // 
            // BaseUrlTextBox
            // 
            BaseUrlTextBox.Location = new Point(196, 52);
            BaseUrlTextBox.Name = "BaseUrlTextBox";
            BaseUrlTextBox.Size = new Size(575, 30);
            BaseUrlTextBox.TabIndex = 1;
            // 
            // AccessKeyIdLabel
            // 
            AccessKeyIdLabel.AutoSize = true;
            AccessKeyIdLabel.Location = new Point(57, 132);
            AccessKeyIdLabel.Name = "AccessKeyIdLabel";
            AccessKeyIdLabel.Size = new Size(133, 24);
            AccessKeyIdLabel.TabIndex = 0;
            AccessKeyIdLabel.Text = "AccessKeyId：";
            // 
            // AccessKeyIdTextBox
            // 
            AccessKeyIdTextBox.Location = new Point(196, 129);
            AccessKeyIdTextBox.Name = "AccessKeyIdTextBox";
            AccessKeyIdTextBox.Size = new Size(575, 30);
            AccessKeyIdTextBox.TabIndex = 2;
            // 
            // AccessKeySecretLabel
            // 
            AccessKeySecretLabel.AutoSize = true;
            AccessKeySecretLabel.Location = new Point(21, 188);
            AccessKeySecretLabel.Name = "AccessKeySecretLabel";
            AccessKeySecretLabel.Size = new Size(169, 24);
            AccessKeySecretLabel.TabIndex = 0;
            AccessKeySecretLabel.Text = "AccessKeySecret：";
            // 
            // AccessKeySecretTextBox
            // 
            AccessKeySecretTextBox.Location = new Point(196, 185);
            AccessKeySecretTextBox.Name = "AccessKeySecretTextBox";
            AccessKeySecretTextBox.Size = new Size(575, 30);
            AccessKeySecretTextBox.TabIndex = 3;
            // 
            // BtnSaveSettings
            // 
            BtnSaveSettings.BackColor = SystemColors.Control;
            BtnSaveSettings.Location = new Point(196, 247);
            BtnSaveSettings.Name = "BtnSaveSettings";
            BtnSaveSettings.Size = new Size(200, 50);
            BtnSaveSettings.TabIndex = 4;
            BtnSaveSettings.Text = "保存节点参数";
            BtnSaveSettings.UseVisualStyleBackColor = false;
            BtnSaveSettings.Click += BtnSaveSettings_Click;
            // 
            // BtnTestConnection
            // 
            BtnTestConnection.BackColor = SystemColors.Control;
            BtnTestConnection.Location = new Point(457, 247);
            BtnTestConnection.Name = "BtnTestConnection";
            BtnTestConnection.Size = new Size(200, 50);
            BtnTestConnection.TabIndex = 5;
            BtnTestConnection.Text = "测试节点连接...";
            BtnTestConnection.UseVisualStyleBackColor = false;
            BtnTestConnection.Click += BtnTestConnection_Click;
            // 
            // TestResultLabel
            // 
            TestResultLabel.AutoSize = true;
            TestResultLabel.ForeColor = Color.Green;
            TestResultLabel.Location = new Point(675, 260);
            TestResultLabel.Name = "TestResultLabel";
            TestResultLabel.Size = new Size(82, 24);
            TestResultLabel.TabIndex = 5;
            TestResultLabel.Text = "连接成功";
            // 
            // AgentSettingsGroupBox
            // 
            AgentSettingsGroupBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            AgentSettingsGroupBox.Controls.Add(BaseUrlLink);
            AgentSettingsGroupBox.Controls.Add(BaseUrlNote);
            AgentSettingsGroupBox.Controls.Add(BaseUrlLabel);
            AgentSettingsGroupBox.Controls.Add(TestResultLabel);
            AgentSettingsGroupBox.Controls.Add(AccessKeyIdLabel);
            AgentSettingsGroupBox.Controls.Add(BtnTestConnection);
            AgentSettingsGroupBox.Controls.Add(AccessKeySecretLabel);
            AgentSettingsGroupBox.Controls.Add(BtnSaveSettings);
            AgentSettingsGroupBox.Controls.Add(BaseUrlTextBox);
            AgentSettingsGroupBox.Controls.Add(AccessKeySecretTextBox);
            AgentSettingsGroupBox.Controls.Add(AccessKeyIdTextBox);
            AgentSettingsGroupBox.Location = new Point(35, 28);
            AgentSettingsGroupBox.Name = "AgentSettingsGroupBox";
            AgentSettingsGroupBox.Size = new Size(810, 335);
            AgentSettingsGroupBox.TabIndex = 6;
            AgentSettingsGroupBox.TabStop = false;
            AgentSettingsGroupBox.Text = "节点登记凭据";
            // 
            // BaseUrlLink
            // 
            BaseUrlLink.AutoSize = true;
            BaseUrlLink.Location = new Point(563, 85);
            BaseUrlLink.Name = "BaseUrlLink";
            BaseUrlLink.Size = new Size(46, 24);
            BaseUrlLink.TabIndex = 7;
            BaseUrlLink.TabStop = true;
            BaseUrlLink.Text = "填入";
            BaseUrlLink.LinkClicked += BaseUrlLink_LinkClicked;
            // 
            // BaseUrlNote
            // 
            BaseUrlNote.AutoSize = true;
            BaseUrlNote.ForeColor = Color.Green;
            BaseUrlNote.Location = new Point(196, 85);
            BaseUrlNote.Name = "BaseUrlNote";
            BaseUrlNote.Size = new Size(289, 24);
            BaseUrlNote.TabIndex = 0;
            BaseUrlNote.Text = "必须填写 https://api.demo-certs.example";
            // 
            // BtnClose
            // 
            BtnClose.BackColor = SystemColors.Control;
            BtnClose.Location = new Point(340, 382);
            BtnClose.Name = "BtnClose";
            BtnClose.Size = new Size(200, 50);
            BtnClose.TabIndex = 6;
            BtnClose.Text = "关闭对话框";
            BtnClose.UseVisualStyleBackColor = false;
            BtnClose.Click += BtnClose_Click;
            // 
            // FrmConfiguration
            // 
            AutoScaleDimensions = new SizeF(11F, 24F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.WhiteSmoke;
            ClientSize = new Size(878, 444);
            Controls.Add(AgentSettingsGroupBox);
            Controls.Add(BtnClose);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Icon = (Icon)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FrmConfiguration";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "节点参数配置";
            Load += FrmConfiguration_Load;
            AgentSettingsGroupBox.ResumeLayout(false);
            AgentSettingsGroupBox.PerformLayout();
            ResumeLayout(false);
        }

        private Label BaseUrlLabel;
        private TextBox BaseUrlTextBox;
        private Label AccessKeyIdLabel;
        private TextBox AccessKeyIdTextBox;
        private Label AccessKeySecretLabel;
        private TextBox AccessKeySecretTextBox;
        private Button BtnSaveSettings;
        private Button BtnTestConnection;
        private Label TestResultLabel;
        private GroupBox AgentSettingsGroupBox;
        private Button BtnClose;
        private Label BaseUrlNote;
        private LinkLabel BaseUrlLink;
    }
}
