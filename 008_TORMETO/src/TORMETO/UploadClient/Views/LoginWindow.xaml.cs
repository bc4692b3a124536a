/*
 * A WPF login dialog that fills its view model with the stored profile's subdomain, gives the
 * model a reference back to the window, and exposes the model's subdomain.
 */
using System.Windows;
using TORMETO.UploadClient.ViewModels;

namespace TORMETO.UploadClient.Views
{
    /// <summary>
    /// ログイン ウィンドウです。ログインに成功すると DialogResult が true になります。
    /// </summary>
    internal partial class LoginWindow : Window
    {
        private readonly LoginViewModel m_ViewModel = new();

        public LoginWindow()
        {
            this.InitializeComponent();
            this.m_ViewModel.Subdomain = UserProfile.Get().Subdomain;
            this.m_ViewModel.Window = this;
            // Assigned after the view model is filled in, so bindings see the stored subdomain
            // when they first evaluate.
            this.DataContext = this.m_ViewModel;
        }

        /// <summary>
        /// 入力されたサブドメイン (正規化したエンドポイント URL)
        /// </summary>
        public string? Subdomain => this.m_ViewModel.Subdomain;
    }
}
