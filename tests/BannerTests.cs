/*
 * The store banner in the head of a store page, as each setting shapes it.
 */
using MelveVo.Plugin.Misc.CookieScript;
using Nop.Services.Configuration;
using Xunit;

namespace CookieScript.Tests;

public class BannerTests
{
    private const string ScriptUrl = "//cdn.cookie-script.com/s/0123456789abcdef0123456789abcdef.js";

    private static async Task<string> StorePageAsync(CookieScriptSettings settings)
    {
        using var host = TestHost.Start();
        var client = host.CreateClient();
        await host.Get<ISettingService>().SaveSettingAsync(settings);

        return await client.GetStringAsync("/");
    }

    [Fact]
    public async Task StorePage_HasConsentDefaultsBeforeBannerInStoreLanguage()
    {
        var page = await StorePageAsync(new()
            { Enabled = true, ScriptUrl = ScriptUrl, UseStoreLanguage = true, GoogleConsentMode = true });

        var consent = page.IndexOf("gtag('consent', 'default', { 'ad_storage': 'denied', 'analytics_storage': 'denied', " +
            "'ad_user_data': 'denied', 'ad_personalization': 'denied' })");
        var banner = page.IndexOf(
            $"<script type=\"text/javascript\" charset=\"UTF-8\" src=\"{ScriptUrl}\" data-cs-lang=\"en\"></script></head>");
        Assert.InRange(consent, 0, banner);
    }

    [Fact]
    public async Task StorePage_NoBannerWhenDisabledOrEmpty_BareTagWhenOptionsOff()
    {
        Assert.DoesNotContain("<script", await StorePageAsync(new()
            { Enabled = false, ScriptUrl = ScriptUrl, UseStoreLanguage = true, GoogleConsentMode = true }));
        Assert.DoesNotContain("<script", await StorePageAsync(new() { Enabled = true, ScriptUrl = string.Empty }));
        Assert.Contains($"<title>Store</title><script type=\"text/javascript\" charset=\"UTF-8\" src=\"{ScriptUrl}\"></script></head>",
            await StorePageAsync(new() { Enabled = true, ScriptUrl = ScriptUrl }));
    }
}
