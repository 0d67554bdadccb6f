/*
 * The configure page: opened from the plugin's link, saved for all stores or for one store, and
 * the rules by which a pasted banner ID or snippet becomes the stored address.
 */
using System.Text.RegularExpressions;
using MelveVo.Plugin.Misc.CookieScript;
using Nop.Core;
using Nop.Services.Configuration;
using Xunit;

namespace CookieScript.Tests;

public class ConfigureTests
{
    private const string Id = "0123456789abcdef0123456789abcdef";

    [Fact]
    public async Task AdminLink_OpensPageWithInstalledLabels()
    {
        using var host = TestHost.Start();
        var client = host.CreateClient();

        var link = Regex.Match(await client.GetStringAsync("/Admin"), "href=\"([^\"]+)\"").Groups[1].Value;
        Assert.Equal("http://localhost/Admin/CookieScriptSettings/Configure", link);
        var page = await client.GetStringAsync(link);
        Assert.Contains("<label for=\"ScriptUrl\">Banner ID or embed code</label>", page);
        Assert.Contains("<label for=\"GoogleConsentMode\">Google Consent Mode v2</label>", page);
        Assert.DoesNotContain("_OverrideForStore", page);
    }

    [Fact]
    public async Task Save_StoresNormalisedSnippet_OtherTextShowsErrorAndSavesNothing()
    {
        using var host = TestHost.Start();
        var client = host.CreateClient();
        var settings = host.Get<ISettingService>();

        await client.PostConfigureAsync(new()
            { ["ScriptUrl"] = $"<script src=\"https://cdn.cookie-script.com/s/{Id}.js?region=eu\"></script>" });
        var saved = await settings.LoadSettingAsync<CookieScriptSettings>();
        Assert.Equal($"//cdn.cookie-script.com/s/{Id}.js?region=eu", saved.ScriptUrl);
        Assert.False(saved.Enabled);

        var page = await client.PostConfigureAsync(new() { ["ScriptUrl"] = "not a banner", ["Enabled"] = "true" });
        Assert.Contains("Enter the 32-character banner ID", page);
        Assert.Contains("not a banner</textarea>", page);
        Assert.Equivalent(saved, await settings.LoadSettingAsync<CookieScriptSettings>());
    }

    [Fact]
    public async Task Save_ForStore_KeepsOverriddenSettingForStoreAndDropsOthers()
    {
        using var host = TestHost.Start();
        var client = host.CreateClient();
        ((StoreContext)host.Get<IStoreContext>()).ActiveStoreScopeConfiguration = 1;
        var settings = host.Get<ISettingService>();
        await settings.SaveSettingAsync(new CookieScriptSettings(), 1);

        var page = await client.PostConfigureAsync(new() { ["Enabled_OverrideForStore"] = "true" });

        var store = await settings.LoadSettingAsync<CookieScriptSettings>(1);
        Assert.False(store.Enabled);
        Assert.True(store.UseStoreLanguage);
        Assert.True((await settings.LoadSettingAsync<CookieScriptSettings>()).Enabled);
        Assert.Matches("checked=\"checked\"[^>]* id=\"Enabled_OverrideForStore\"", page);
        Assert.DoesNotMatch("checked=\"checked\"[^>]* id=\"UseStoreLanguage_OverrideForStore\"", page);
    }

    [Fact]
    public void TryNormalizeScriptUrl_AcceptsIdsAndSnippets()
    {
        static string Normalize(string value) =>
            CookieScriptDefaults.TryNormalizeScriptUrl(value, out var scriptUrl) ? scriptUrl : null;

        var expected = $"//cdn.cookie-script.com/s/{Id}.js";
        Assert.Equal(expected, Normalize(Id.ToUpperInvariant()));
        Assert.Equal($"//eu.cookie-script.com/s/{Id}.js", Normalize($"<script src=\"//EU.cookie-script.com/s/{Id}.js\">"));
        Assert.Equal(expected, Normalize($"https://cdn.cookie-script.com/s/{Id}.js"));
        Assert.Equal(expected, Normalize($"&lt;script src=&quot;//cdn.cookie-script.com/s/{Id}.js&quot;&gt;"));
        Assert.Equal(expected, Normalize($"//cdn.cookie-script.com/s/{Id}.js?"));
        Assert.Equal(string.Empty, Normalize("  "));
        Assert.Null(Normalize(Id + "0"));
    }
}
