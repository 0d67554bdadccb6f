/*
 * Plugs the consent add-on into the store's plugin lifecycle. It points the admin to the configure
 * page. On install it loads translated texts and then saves the default settings; on uninstall it
 * removes both.
 */
using System.Threading.Tasks;
using Nop.Core;
using Nop.Services.Configuration;
using Nop.Services.Plugins;

namespace MelveVo.Plugin.Misc.CookieScript;

/// <summary>
/// Embeds CookieScript consent banner into the store and enables Google Consent Mode v2.
/// </summary>
public class CookieScriptPlugin : BasePlugin, IMiscPlugin
{
    #region Fields

    private readonly ISettingService _settingService;
    private readonly IWebHelper _webHelper;

    #endregion

    #region Ctor

    public CookieScriptPlugin(ISettingService settingService, IWebHelper webHelper)
    {
        _settingService = settingService;
        _webHelper = webHelper;
    }

    #endregion

    #region Methods

    /// <summary>
    /// Gets a configuration page URL.
    /// </summary>
    public override string GetConfigurationPageUrl()
    {
        // The controller path is appended straight after the store location, so that location has
        // to end with a slash.
        return $"{_webHelper.GetStoreLocation()}Admin/CookieScriptSettings/Configure";
    }

    /// <summary>
    /// Install the plugin.
    /// </summary>
    /// <returns>A task that represents the asynchronous operation.</returns>
    public override async Task InstallAsync()
    {
        // Texts are loaded with overwrite on, so reinstalling resets any translations an admin has
        // edited.
        await InstallLocaleResources.InstallAsync();

        // Settings
        await _settingService.SaveSettingAsync(new CookieScriptSettings
        {
            Enabled = true,
            ScriptUrl = string.Empty,
            UseStoreLanguage = true,
            GoogleConsentMode = true
        });

        await base.InstallAsync();
    }

    /// <summary>
    /// Update the plugin: adds the missing texts and keeps those an admin edited.
    /// </summary>
    /// <returns>A task that represents the asynchronous operation.</returns>
    public override async Task UpdateAsync(string currentVersion, string targetVersion)
    {
        await InstallLocaleResources.UpdateAsync();

        await base.UpdateAsync(currentVersion, targetVersion);
    }

    /// <summary>
    /// Uninstall the plugin.
    /// </summary>
    /// <returns>A task that represents the asynchronous operation.</returns>
    public override async Task UninstallAsync()
    {
        // Removal matches by substring, so it deletes every resource whose name contains this
        // namespace, such as "Admin.MelveVo.Plugin.Misc.CookieScript.Settings.Enabled".
        await InstallLocaleResources.UnInstallAsync("MelveVo.Plugin.Misc.CookieScript");

        // Settings
        await _settingService.DeleteSettingAsync<CookieScriptSettings>();

        await base.UninstallAsync();
    }

    #endregion
}
