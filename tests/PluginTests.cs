/*
 * Install, update and uninstall, as the host calls them on the add-on, and the rules by which the
 * Resources files are read.
 */
using MelveVo.Plugin.Misc.CookieScript;
using Nop.Core.Domain.Localization;
using Nop.Data;
using Nop.Services.Configuration;
using Nop.Services.Localization;
using Xunit;

namespace CookieScript.Tests;

public class PluginTests
{
    /// <summary>
    /// The key the Resources helper writes; Enabled and ScriptUrl below are keys that the shipped
    /// Resources file installs for language 1.
    /// </summary>
    private const string Name = "Admin.MelveVo.Plugin.Misc.CookieScript.Test";
    private const string Enabled = "Admin.MelveVo.Plugin.Misc.CookieScript.Settings.Enabled";
    private const string ScriptUrl = "Admin.MelveVo.Plugin.Misc.CookieScript.Settings.ScriptUrl";
    /// <summary>
    /// Language id 1 with culture en-US, the id the tests read resources back with.
    /// </summary>
    private static readonly Language English = new() { Id = 1, LanguageCulture = "en-US", Published = true };

    /// <summary>
    /// Builds a file with one entry; the value goes in as is, so it must already be valid XML text.
    /// </summary>
    private static string Resources(string value) =>
        $"<Language><LocaleResource Name=\"{Name}\"><Value>{value}</Value></LocaleResource></Language>";

    [Fact]
    public async Task Install_WritesBestTextForEveryLanguageAndDefaultSettings()
    {
        // de-AT has no file of its own, yet language 2 must get "Hallo", so install has to fall
        // back to the de-DE file for the same language.
        using var host = TestHost.Start(new() { ["en-US"] = Resources("Hello"), ["de-DE"] = Resources("Hallo") },
            English, new Language { Id = 2, LanguageCulture = "de-AT" });

        var localization = host.Get<ILocalizationService>();
        Assert.Equal("Hello", (await localization.GetLocaleStringResourceByNameAsync(Name, 1)).ResourceValue);
        Assert.Equal("Hallo", (await localization.GetLocaleStringResourceByNameAsync(Name, 2)).ResourceValue);
        var settings = await host.Get<ISettingService>().LoadSettingAsync<CookieScriptSettings>();
        // After install, all three flags default to true and ScriptUrl to an empty string.
        Assert.True(settings.Enabled && settings.UseStoreLanguage && settings.GoogleConsentMode);
        Assert.Equal(string.Empty, settings.ScriptUrl);
    }

    [Fact]
    public async Task Update_KeepsEditedTextAndAddsMissingOne_ReinstallOverwrites()
    {
        using var host = TestHost.Start();
        var localization = host.Get<ILocalizationService>();
        // One shipped text is edited and another deleted, so the update must keep the edit and
        // restore the missing text.
        var edited = await localization.GetLocaleStringResourceByNameAsync(Enabled, 1);
        edited.ResourceValue = "Switched on";
        await localization.UpdateLocaleStringResourceAsync(edited);
        await host.Get<IRepository<LocaleStringResource>>()
            .DeleteAsync(await localization.GetLocaleStringResourceByNameAsync(ScriptUrl, 1));

        var plugin = host.Get<CookieScriptPlugin>();
        await plugin.UpdateAsync("1.00", "1.01");
        Assert.Equal("Switched on", await localization.GetResourceAsync(Enabled));
        Assert.Equal("Banner ID or embed code", await localization.GetResourceAsync(ScriptUrl));

        // Install, unlike update, writes the shipped text back over the edit, so "Switched on"
        // turns into "Enabled".
        await plugin.InstallAsync();
        Assert.Equal("Enabled", await localization.GetResourceAsync(Enabled));
    }

    [Fact]
    public async Task Uninstall_RemovesAddOnTextsAndSettingsOnly()
    {
        using var host = TestHost.Start();
        // A resource outside the add-on's keys, which uninstall must leave in place.
        await host.Get<ILocalizationService>().InsertLocaleStringResourceAsync(
            new LocaleStringResource { LanguageId = 1, ResourceName = "Admin.Common.Save", ResourceValue = "Save" });

        await host.Get<CookieScriptPlugin>().UninstallAsync();

        // Single passes only if that row is the whole table, so every add-on text is gone.
        Assert.Equal("Admin.Common.Save", Assert.Single(host.Get<IRepository<LocaleStringResource>>().Table).ResourceName);
        // The Enabled setting is checked as a sign that the settings were deleted.
        Assert.False(await host.Get<ISettingService>().SettingExistsAsync(new CookieScriptSettings(), x => x.Enabled));
    }

    [Fact]
    public async Task Install_SkipsResourceWithoutNameAndReadsCData()
    {
        // The first entry has no Name and must be skipped; the second holds markup in CDATA, which
        // must be read as plain text.
        using var host = TestHost.Start(new()
        {
            ["en-US"] = "<Language><LocaleResource><Value>Orphan</Value></LocaleResource>" +
                $"<LocaleResource Name=\"{Name}\"><Value><![CDATA[<b>Hi</b>]]></Value></LocaleResource></Language>"
        }, English);

        // Exactly one row shows the nameless entry wrote nothing.
        var row = Assert.Single(host.Get<IRepository<LocaleStringResource>>().Table);
        Assert.Equal((Name, "<b>Hi</b>"), (row.ResourceName, row.ResourceValue));
    }
}
