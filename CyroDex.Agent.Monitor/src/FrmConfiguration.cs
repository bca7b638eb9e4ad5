/*
 * Lets the user edit the agent's connection settings: a base URL, an access key id and an access
 * key secret. On load the text boxes are filled from the settings store when stored settings
 * exist, and otherwise with a default URL and empty keys. Save builds settings from the trimmed
 * box text and writes them through the same store instance. Test builds identical settings without
 * saving them, asks the API client for an access token, and shows the outcome in the result label.
 */
using CyroDex.Agent.Core.Clients;
using CyroDex.Agent.Core.Infrastructure;
using CyroDex.Agent.Core.Settings;
using System.Net.Http;


namespace CyroDex.Agent.Monitor
{
    public partial class FrmConfiguration : Form
    {
        // 负责读取和保存节点配置的对象
        private readonly AgentSettingsStore _agent_settings_store = new AgentSettingsStore();

        public FrmConfiguration()
        {
            // This wires up the Load and click handlers, so it must run before any control is
            // used.
            InitializeComponent();
        }

        // 页面加载时
        private void FrmConfiguration_Load(object sender, EventArgs e)
        {
            // Clears the designer's placeholder success text, so no result shows until a test
            // runs.
            TestResultLabel.Text = string.Empty;

            if (_agent_settings_store.Exists())
            {
                AgentSettings agent_settings = _agent_settings_store.Read();
                BaseUrlTextBox.Text = agent_settings.BaseUrl;
                AccessKeyIdTextBox.Text = agent_settings.AccessKeyId;
                AccessKeySecretTextBox.Text = agent_settings.AccessKeySecret;
            }
            else
            {
                // This default matches the one the link handler fills in, so keep the two in step.
                BaseUrlTextBox.Text = "https://api.demo-certs.example";
                AccessKeyIdTextBox.Text = string.Empty;
                AccessKeySecretTextBox.Text = string.Empty;
            }
        }

        // 点击“填入”链接，会把默认地址填入输入框
        private void BaseUrlLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            BaseUrlTextBox.Text = "https://api.demo-certs.example";
        }

        // 保存配置
        private void BtnSaveSettings_Click(object sender, EventArgs e)
        {
            try
            {
                // Values are trimmed. This handler does no other checks, so empty boxes are saved
                // as empty strings.
                AgentSettings agent_settings = new AgentSettings
                {
                    BaseUrl = BaseUrlTextBox.Text.Trim(),
                    AccessKeyId = AccessKeyIdTextBox.Text.Trim(),
                    AccessKeySecret = AccessKeySecretTextBox.Text.Trim()
                };

                _agent_settings_store.Write(agent_settings);

                MessageBox.Show("配置保存成功！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                // When the form is shown as a dialog, this closes it and reports OK to the caller.
                // The catch path leaves the form open.
                this.DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                MessageBox.Show("保存配置失败：" + ex.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        // 点击测试连接
        private async void BtnTestConnection_Click(object sender, EventArgs e)
        {
            try
            {
                // The test uses what is currently typed rather than what is stored, so a test can
                // pass before anything is saved.
                AgentSettings agent_settings = new AgentSettings
                {
                    BaseUrl = BaseUrlTextBox.Text.Trim(),
                    AccessKeyId = AccessKeyIdTextBox.Text.Trim(),
                    AccessKeySecret = AccessKeySecretTextBox.Text.Trim()
                };

                using HttpClient http_client = new HttpClient();
                AgentApiClient agent_api_client = new AgentApiClient(http_client, agent_settings);

                string access_token = await agent_api_client.GetAccessTokenAsync();

                // A blank or whitespace token counts as failure, just like an exception.
                if (string.IsNullOrWhiteSpace(access_token))
                {
                    TestResultLabel.Text = "连接失败";
                    TestResultLabel.ForeColor = Color.Red;

                    MessageBox.Show(
                        "测试连接失败：填写的凭据信息有误，平台未返回有效Token。",
                        "错误",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);

                    return;
                }

                TestResultLabel.Text = "连接成功";
                TestResultLabel.ForeColor = Color.Green;
            }
            catch (Exception ex)
            {
                // Any exception from building the client or requesting the token ends up here.
                TestResultLabel.Text = "连接失败";
                TestResultLabel.ForeColor = Color.Red;

                MessageBox.Show(
                    "测试连接失败：" + ex.Message,
                    "错误",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }

        // 点击关闭，直接关闭窗口
        private void BtnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
