/*
 * Lets a user browse, read and export service log files kept in a shared application-data folder.
 * On load the form maximizes and lists the files matching service-*.log, sorted by name in
 * descending order. Selecting the first entry raises SelectedIndexChanged, which reads that file
 * into the read-only text box. Both reading and exporting open the log with FileShare.ReadWrite,
 * so a file still being written by another process can be opened. Failures are reported in message
 * boxes rather than thrown.
 */
using System.Text;

namespace CyroDex.Agent.Monitor;

public partial class FrmServiceLogViewer : Form
{
    /// <summary>
    /// Rebuilt on every access; CommonApplicationData is machine-wide, so every user account sees
    /// the same folder.
    /// </summary>
    private string LogDirectory =>
        Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
            "CyroDex",
            "Agent",
            "Logs"
            );

    public FrmServiceLogViewer()
    {
        InitializeComponent();
    }

    private void FrmServiceLogViewer_Load(object sender, EventArgs e)
    {
        this.WindowState = FormWindowState.Maximized;
        LoadLogFileList();
    }

    private void LogFilesListBox_SelectedIndexChanged(object sender, EventArgs e)
    {
        LoadSelectedLogContent();
    }

    private void LoadLogFileList()
    {
        try
        {
            // Creates the folder when it is absent and does nothing when it exists, so GetFiles
            // below does not throw on a first run.
            Directory.CreateDirectory(LogDirectory);

            var logFiles = Directory
                .GetFiles(LogDirectory, "service-*.log")
                .OrderByDescending(Path.GetFileName)
                .ToList();

            // Removes the items set at design time and any left from an earlier load before
            // listing the real files.
            LogFilesListBox.Items.Clear();

            foreach (var file in logFiles)
            {
                var fileInfo = new FileInfo(file);

                LogFilesListBox.Items.Add(fileInfo.Name);
            }

            BtnSaveAs.Enabled = LogFilesListBox.Items.Count > 0;

            if (LogFilesListBox.Items.Count > 0)
            {
                // Setting SelectedIndex raises SelectedIndexChanged, which loads the content, so
                // no direct call is needed here.
                LogFilesListBox.SelectedIndex = 0;
            }
            else
            {
                LogContentRichTextBox.Text = "当前没有找到日志文件。";
            }
        }
        catch (Exception ex)
        {
            MessageBox.Show(
                "加载日志文件列表失败：" + ex.Message,
                "提示",
                MessageBoxButtons.OK,
                MessageBoxIcon.Warning);
        }
    }

    private void LoadSelectedLogContent()
    {
        try
        {
            if (LogFilesListBox.SelectedItem == null)
            {
                LogContentRichTextBox.Clear();
                return;
            }

            var fileName = LogFilesListBox.SelectedItem.ToString();

            // The list holds bare names, so the path is rebuilt; the file may have been deleted
            // since listing, hence the existence check below.
            var filePath = Path.Combine(LogDirectory, fileName!);

            if (string.IsNullOrWhiteSpace(filePath) || !File.Exists(filePath))
            {
                LogContentRichTextBox.Text = "日志文件不存在。";
                return;
            }

            // ReadWrite sharing is needed because the writing process usually keeps the log open;
            // a stricter share mode would fail with a sharing violation.
            using var stream = new FileStream(
                filePath,
                FileMode.Open,
                FileAccess.Read,
                FileShare.ReadWrite);

            // UTF-8 is only the fallback; the true flag lets a byte order mark at the start choose
            // the encoding.
            using var reader = new StreamReader(stream, Encoding.UTF8, true);

            LogContentRichTextBox.Text = reader.ReadToEnd();
        }
        catch (Exception ex)
        {
            MessageBox.Show(
                "读取日志内容失败：" + ex.Message,
                "提示",
                MessageBoxButtons.OK,
                MessageBoxIcon.Warning);
        }
    }

    private void BtnSaveAs_Click(object sender, EventArgs e)
    {
        // The pattern covers both no selection (null) and a non-string item in one test.
        if (LogFilesListBox.SelectedItem is not string selectedFileName)
        {
            MessageBox.Show(
                "请先选择要导出的日志文件。",
                "提示",
                MessageBoxButtons.OK,
                MessageBoxIcon.Information);

            return;
        }

        var sourceFilePath = Path.Combine(LogDirectory, selectedFileName);

        if (!File.Exists(sourceFilePath))
        {
            MessageBox.Show(
                "选中的日志文件已不存在，请重新打开日志窗口。",
                "提示",
                MessageBoxButtons.OK,
                MessageBoxIcon.Warning);

            return;
        }

        using var saveFileDialog = new SaveFileDialog
        {
            Title = "另存服务日志",
            Filter = "日志文件 (*.log)|*.log|文本文件 (*.txt)|*.txt",
            FilterIndex = 1,
            AddExtension = true,
            DefaultExt = "log",
            FileName = selectedFileName,
            InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments),
            OverwritePrompt = true
        };

        if (saveFileDialog.ShowDialog(this) != DialogResult.OK)
            return;

        try
        {
            var targetFilePath = Path.GetFullPath(saveFileDialog.FileName);

            // Both paths are normalized and compared case-insensitively, because FileMode.Create
            // on the source itself would truncate it to zero bytes before anything is copied.
            if (string.Equals(
                Path.GetFullPath(sourceFilePath),
                targetFilePath,
                StringComparison.OrdinalIgnoreCase))
            {
                MessageBox.Show(
                    "不能覆盖正在使用的原始日志文件，请选择其他保存位置。",
                    "提示",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);

                return;
            }

            using var sourceStream = new FileStream(
                sourceFilePath,
                FileMode.Open,
                FileAccess.Read,
                FileShare.ReadWrite);

            // Create truncates an existing target; the dialog's OverwritePrompt has already asked
            // the user to confirm.
            using var targetStream = new FileStream(
                targetFilePath,
                FileMode.Create,
                FileAccess.Write,
                FileShare.None);

            // Copies raw bytes, so the exported file keeps the original encoding and any byte
            // order mark.
            sourceStream.CopyTo(targetStream);

            MessageBox.Show(
                "日志文件已保存：" + targetFilePath,
                "保存成功",
                MessageBoxButtons.OK,
                MessageBoxIcon.Information);
        }
        catch (Exception ex)
        {
            MessageBox.Show(
                "保存日志文件失败：" + ex.Message,
                "错误",
                MessageBoxButtons.OK,
                MessageBoxIcon.Error);
        }
    }

    private void BtnClose_Click(object sender, EventArgs e)
    {
        this.Close();
    }
}
