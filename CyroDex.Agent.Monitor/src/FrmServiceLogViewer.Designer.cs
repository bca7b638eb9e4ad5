namespace CyroDex.Agent.Monitor
{
    partial class FrmServiceLogViewer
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmServiceLogViewer));
            LogFilesListBox = new System.Windows.Forms.ListBox();
            LogFilesGroupBox = new System.Windows.Forms.GroupBox();
            LogContentGroupBox = new System.Windows.Forms.GroupBox();
            BtnSaveAs = new System.Windows.Forms.Button();
            LogContentRichTextBox = new System.Windows.Forms.RichTextBox();
            BtnClose = new System.Windows.Forms.Button();
            LogFilesGroupBox.SuspendLayout();
            LogContentGroupBox.SuspendLayout();
            SuspendLayout();
            // 
            // LogFilesListBox
            // 
            LogFilesListBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            LogFilesListBox.BackColor = System.Drawing.Color.White;
            LogFilesListBox.FormattingEnabled = true;
            LogFilesListBox.Items.AddRange(new object[] { "service-20260402.log", "service-20260403.log" });
            LogFilesListBox.Location = new System.Drawing.Point(19, 29);
            LogFilesListBox.Name = "LogFilesListBox";
            LogFilesListBox.ScrollAlwaysVisible = true;
            LogFilesListBox.Size = new System.Drawing.Size(287, 820);
            LogFilesListBox.TabIndex = 1;
            LogFilesListBox.SelectedIndexChanged += LogFilesListBox_SelectedIndexChanged;
            // 
            // LogFilesGroupBox
            // 
            LogFilesGroupBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            LogFilesGroupBox.Controls.Add(LogFilesListBox);
            LogFilesGroupBox.Location = new System.Drawing.Point(12, 12);
            LogFilesGroupBox.Name = "LogFilesGroupBox";
            LogFilesGroupBox.Size = new System.Drawing.Size(326, 880);
            LogFilesGroupBox.TabIndex = 0;
            LogFilesGroupBox.TabStop = false;
            LogFilesGroupBox.Text = "日志文件列表";
            // 
            // LogContentGroupBox
            // 
            LogContentGroupBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            LogContentGroupBox.Controls.Add(BtnClose);
            LogContentGroupBox.Controls.Add(BtnSaveAs);
            LogContentGroupBox.Controls.Add(LogContentRichTextBox);
            LogContentGroupBox.Location = new System.Drawing.Point(360, 12);
            LogContentGroupBox.Name = "LogContentGroupBox";
            LogContentGroupBox.Size = new System.Drawing.Size(886, 880);
            LogContentGroupBox.TabIndex = 0;
            LogContentGroupBox.TabStop = false;
            LogContentGroupBox.Text = "日志文件内容";
            // 
            // BtnSaveAs
            // 
            BtnSaveAs.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            BtnSaveAs.BackColor = System.Drawing.SystemColors.Control;
            BtnSaveAs.Location = new System.Drawing.Point(21, 803);
            BtnSaveAs.Name = "BtnSaveAs";
            BtnSaveAs.Size = new System.Drawing.Size(185, 46);
            BtnSaveAs.TabIndex = 3;
            BtnSaveAs.Text = "另存为...";
            BtnSaveAs.UseVisualStyleBackColor = false;
            BtnSaveAs.Click += BtnSaveAs_Click;
            // 
            // LogContentRichTextBox
            // 
            LogContentRichTextBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            LogContentRichTextBox.BackColor = System.Drawing.Color.White;
            LogContentRichTextBox.DetectUrls = false;
            LogContentRichTextBox.Location = new System.Drawing.Point(21, 29);
            LogContentRichTextBox.Name = "LogContentRichTextBox";
            LogContentRichTextBox.ReadOnly = true;
            LogContentRichTextBox.Size = new System.Drawing.Size(847, 746);
            LogContentRichTextBox.TabIndex = 2;
            LogContentRichTextBox.Text = "";
            LogContentRichTextBox.WordWrap = false;
            // 
            // BtnClose
            // 
            BtnClose.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            BtnClose.BackColor = System.Drawing.SystemColors.Control;
            BtnClose.Location = new System.Drawing.Point(259, 803);
            BtnClose.Name = "BtnClose";
            BtnClose.Size = new System.Drawing.Size(194, 46);
            BtnClose.TabIndex = 3;
            BtnClose.Text = "关闭日志查看器";
            BtnClose.UseVisualStyleBackColor = false;
            BtnClose.Click += BtnClose_Click;
            // 
            // FrmServiceLogViewer
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(11F, 24F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColor = System.Drawing.Color.WhiteSmoke;
            ClientSize = new System.Drawing.Size(1258, 904);
            Controls.Add(LogContentGroupBox);
            Controls.Add(LogFilesGroupBox);
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            Name = "FrmServiceLogViewer";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Text = "查看服务日志";
            Load += FrmServiceLogViewer_Load;
            LogFilesGroupBox.ResumeLayout(false);
            LogContentGroupBox.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.ListBox LogFilesListBox;
        private System.Windows.Forms.GroupBox LogFilesGroupBox;
        private System.Windows.Forms.GroupBox LogContentGroupBox;
        private System.Windows.Forms.RichTextBox LogContentRichTextBox;
        private System.Windows.Forms.Button BtnSaveAs;
        private System.Windows.Forms.Button BtnClose;
    }
}
