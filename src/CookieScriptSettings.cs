/*
 * Holds the add-on's stored options, which are read and written through ISettingService. The
 * plugin saves defaults on install and deletes them on uninstall. ScriptUrl holds the normalized
 * address.
 */
using Nop.Core.Configuration;

namespace MelveVo.Plugin.Misc.CookieScript;

public class CookieScriptSettings : ISettings
{
    /// <summary>
    /// Gets or sets a value indicating whether the plugin is enabled.
    /// </summary>
    public bool Enabled { get; set; }

    /// <summary>
    /// Gets or sets the banner script URL.
    /// </summary>
    public string ScriptUrl { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether to use the store language.
    /// </summary>
    public bool UseStoreLanguage { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether to apply Google Consent Mode.
    /// </summary>
    public bool GoogleConsentMode { get; set; }
}
