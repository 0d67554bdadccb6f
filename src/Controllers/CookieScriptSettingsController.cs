/*
 * Serves the admin configure page. GET shows the settings of the active store scope, with each
 * setting's per-store override flag when one store is the scope. POST normalises the pasted banner
 * ID or embed snippet: input that is neither gets an error beside the field and nothing is saved;
 * otherwise each setting is saved for the scope, or its store value removed, as its flag says.
 */
using System.Threading.Tasks;
using MelveVo.Plugin.Misc.CookieScript.Models;
using Microsoft.AspNetCore.Mvc;
using Nop.Core;
using Nop.Services.Configuration;
using Nop.Services.Localization;
using Nop.Web.Framework;
using Nop.Web.Framework.Controllers;

namespace MelveVo.Plugin.Misc.CookieScript.Controllers;

[AuthorizeAdmin]
[Area(AreaNames.ADMIN)]
[AutoValidateAntiforgeryToken]
public class CookieScriptSettingsController : BasePluginController
{
    #region Fields

    private readonly ILocalizationService _localizationService;
    private readonly ISettingService _settingService;
    private readonly IStoreContext _storeContext;

    private static string ViewPath => $"{PluginInfo.Folder}Views/Configure.cshtml";

    #endregion

    #region Ctor

    public CookieScriptSettingsController(ILocalizationService localizationService, ISettingService settingService,
        IStoreContext storeContext)
    {
        _localizationService = localizationService;
        _settingService = settingService;
        _storeContext = storeContext;
    }

    #endregion

    #region Methods

    /// <summary>
    /// Shows the settings of the active store scope.
    /// </summary>
    public async Task<IActionResult> Configure()
    {
        var storeScope = await _storeContext.GetActiveStoreScopeConfigurationAsync();
        var settings = await _settingService.LoadSettingAsync<CookieScriptSettings>(storeScope);

        var model = new ConfigureModel
        {
            ActiveStoreScopeConfiguration = storeScope,
            Enabled = settings.Enabled,
            ScriptUrl = settings.ScriptUrl,
            UseStoreLanguage = settings.UseStoreLanguage,
            GoogleConsentMode = settings.GoogleConsentMode
        };

        if (storeScope > 0)
        {
            model.Enabled_OverrideForStore = await _settingService.SettingExistsAsync(settings, x => x.Enabled, storeScope);
            model.ScriptUrl_OverrideForStore = await _settingService.SettingExistsAsync(settings, x => x.ScriptUrl, storeScope);
            model.UseStoreLanguage_OverrideForStore = await _settingService.SettingExistsAsync(settings, x => x.UseStoreLanguage, storeScope);
            model.GoogleConsentMode_OverrideForStore = await _settingService.SettingExistsAsync(settings, x => x.GoogleConsentMode, storeScope);
        }

        return View(ViewPath, model);
    }

    /// <summary>
    /// Saves the settings for the active store scope, with the banner address normalised.
    /// </summary>
    [HttpPost]
    public async Task<IActionResult> Configure(ConfigureModel model)
    {
        var storeScope = await _storeContext.GetActiveStoreScopeConfigurationAsync();

        if (!CookieScriptDefaults.TryNormalizeScriptUrl(model.ScriptUrl, out var scriptUrl))
        {
            ModelState.AddModelError(nameof(model.ScriptUrl),
                await _localizationService.GetResourceAsync("Admin.MelveVo.Plugin.Misc.CookieScript.Settings.ScriptUrl.Invalid"));
            model.ActiveStoreScopeConfiguration = storeScope;

            return View(ViewPath, model);
        }

        var settings = await _settingService.LoadSettingAsync<CookieScriptSettings>(storeScope);
        settings.Enabled = model.Enabled;
        settings.ScriptUrl = scriptUrl;
        settings.UseStoreLanguage = model.UseStoreLanguage;
        settings.GoogleConsentMode = model.GoogleConsentMode;

        await _settingService.SaveSettingOverridablePerStoreAsync(settings, x => x.Enabled, model.Enabled_OverrideForStore, storeScope);
        await _settingService.SaveSettingOverridablePerStoreAsync(settings, x => x.ScriptUrl, model.ScriptUrl_OverrideForStore, storeScope);
        await _settingService.SaveSettingOverridablePerStoreAsync(settings, x => x.UseStoreLanguage, model.UseStoreLanguage_OverrideForStore, storeScope);
        await _settingService.SaveSettingOverridablePerStoreAsync(settings, x => x.GoogleConsentMode, model.GoogleConsentMode_OverrideForStore, storeScope);

        // The page shows what was stored, the normalised address among it, not what was typed.
        ModelState.Clear();

        return await Configure();
    }

    #endregion
}
