/*
 * Backs the network settings page. The constructor copies the upload concurrency and proxy
 * settings from user settings into bindable properties, and CopyTo writes them back into the given
 * settings' ProxySettings.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using TORMETO.Hub;

namespace TORMETO.UploadClient.ViewModels;

internal partial class NetworkPageViewModel : ObservableObject
{
    [ObservableProperty] private string? customProxyAddress;
    [ObservableProperty] private uint customProxyPort;

    [ObservableProperty, NotifyPropertyChangedFor(nameof(BasicCredentialUserEnabled))] private bool useCredential;
    [ObservableProperty] private string? basicCredentialUserName;
    [ObservableProperty] private string? basicCredentialPassword;

    /// <summary>
    /// The initial 1 is overwritten by the stored value in the constructor.
    /// </summary>
    [ObservableProperty] private int maxUploadCount = 1;

    /// <summary>
    /// ProxyMode and UseCredential both notify BasicCredentialUserEnabled, since that property is
    /// computed from them.
    /// </summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(BasicCredentialUserEnabled))] private WebProxyMode proxyMode = WebProxyMode.Autodetect;

    public NetworkPageViewModel()
    {
        var userSettings = ClientContext.Default.GetUserSettings();
        MaxUploadCount = userSettings.MaxUploadCount;

        var proxySettings = userSettings.ProxySettings;
        ProxyMode = proxySettings.Mode;
        CustomProxyAddress = proxySettings.CustomProxyAddress;
        CustomProxyPort = proxySettings.CustomProxyPort;
        UseCredential = proxySettings.UseCredential;
        BasicCredentialUserName = proxySettings.BasicCredentialUserName;
        BasicCredentialPassword = proxySettings.BasicCredentialPassword;
    }

    /// <summary>
    /// Credential fields are enabled only when a proxy may be used and credentials are on; Direct
    /// mode disables them even with UseCredential set.
    /// </summary>
    public bool BasicCredentialUserEnabled => ProxyMode != WebProxyMode.Direct && UseCredential;

    /// <summary>
    /// Values are copied as edited, with no validation here.
    /// </summary>
    public void CopyTo(UserSettings settings)
    {
        settings.MaxUploadCount = MaxUploadCount;

        var proxySettings = settings.ProxySettings;
        proxySettings.Mode = ProxyMode;
        proxySettings.CustomProxyAddress = CustomProxyAddress;
        proxySettings.CustomProxyPort = CustomProxyPort;
        proxySettings.UseCredential = UseCredential;
        proxySettings.BasicCredentialUserName = BasicCredentialUserName;
        proxySettings.BasicCredentialPassword = BasicCredentialPassword;
    }
}
