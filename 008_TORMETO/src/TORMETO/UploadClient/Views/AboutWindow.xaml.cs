using System.Diagnostics;
using System.Reflection;
using System.Windows;

namespace TORMETO.UploadClient.Views
{
    /// <summary>
    /// バージョン情報ウィンドウです。
    /// </summary>
    internal partial class AboutWindow : Window
    {
        public AboutWindow()
        {
            this.InitializeComponent();
            var info = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
            this.TextTitle.Text = App.Title;
            this.TextVersion.Text = "バージョン " + info.FileVersion;
            this.TextCopyright.Text = info.LegalCopyright;
        }
    }
}
