using System.Drawing;
using System.Windows.Forms;

namespace Obsalin
{
    /// <summary>
    /// The main window: it holds the tool's page and shows in its title which tool runs for whom.
    /// </summary>
    public class FrmMenu : Form
    {
        public FrmMenu(Account account)
        {
            Account = account;
            Api = new ApiClient(account.ServerUrl);
            Text = "Obsalin";
            ClientSize = new Size(960, 650);
            Page = new FrmClassifiedsCoZw(this) { TopLevel = false, FormBorderStyle = FormBorderStyle.None, Dock = DockStyle.Fill };
            Controls.Add(Page);
            Page.Show();
        }

        public Account Account { get; }
        public ApiClient Api { get; }
        public FrmClassifiedsCoZw Page { get; }

        public void Lorsanex_ClassifiedsCoZw(Account account, string text)
        {
            Text = $"Obsalin - {FrmClassifiedsCoZw.ToolCode} running for {account.UserName} {text}";
        }
    }
}
