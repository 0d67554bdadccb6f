/*
 * Carries the settings to and from the admin configure page. Each setting has an _OverrideForStore
 * flag that marks a store-level value, used together with ActiveStoreScopeConfiguration. The
 * display names are resource keys that contain the plugin namespace, so UnInstallAsync's substring
 * mask removes them as well.
 */
using Nop.Web.Framework.Models;
using Nop.Web.Framework.Mvc.ModelBinding;

namespace MelveVo.Plugin.Misc.CookieScript.Models;

public record ConfigureModel : BaseNopModel
{
    public int ActiveStoreScopeConfiguration { get; set; }
    [NopResourceDisplayName("Admin.MelveVo.Plugin.Misc.CookieScript.Settings.Enabled")]
    public bool Enabled { get; set; }
    public bool Enabled_OverrideForStore { get; set; }
    [NopResourceDisplayName("Admin.MelveVo.Plugin.Misc.CookieScript.Settings.ScriptUrl")]
    public string ScriptUrl { get; set; }
    public bool ScriptUrl_OverrideForStore { get; set; }
    [NopResourceDisplayName("Admin.MelveVo.Plugin.Misc.CookieScript.Settings.UseStoreLanguage")]
    public bool UseStoreLanguage { get; set; }
    public bool UseStoreLanguage_OverrideForStore { get; set; }
    [NopResourceDisplayName("Admin.MelveVo.Plugin.Misc.CookieScript.Settings.GoogleConsentMode")]
    public bool GoogleConsentMode { get; set; }
    public bool GoogleConsentMode_OverrideForStore { get; set; }
}
