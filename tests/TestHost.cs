/*
 * Starts the example host, which installs the add-on at start: with the shipped Resources file and
 * the example's languages, or with the given Resources files and languages in their place. Tests
 * run one at a time, since the host sets the static EngineContext.Current.
 */
using System.Text.RegularExpressions;
using MelveVo.Plugin.Misc.CookieScript;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.TestHost;
using Microsoft.Extensions.DependencyInjection;
using Nop.Core.Domain.Localization;
using Nop.Core.Infrastructure;
using Nop.Services.Localization;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CookieScript.Tests;

internal static class TestHost
{
    public static WebApplicationFactory<Program> Start(Dictionary<string, string> resourceFiles = null,
        params Language[] languages)
    {
        var host = new WebApplicationFactory<Program>();
        if (resourceFiles == null)
            return host;

        var root = Directory.CreateTempSubdirectory().FullName;
        var folder = Directory.CreateDirectory(Path.Combine(root, "Plugins", PluginInfo.SystemName, "Resources"));
        foreach (var (culture, xml) in resourceFiles)
            File.WriteAllText(Path.Combine(folder.FullName, $"Resources.{culture}.xml"), xml);

        return host.WithWebHostBuilder(builder => builder.ConfigureTestServices(services =>
        {
            services.AddSingleton<INopFileProvider>(new NopFileProvider(root));
            services.AddSingleton<ILanguageService>(new LanguageService(languages));
        }));
    }

    public static T Get<T>(this WebApplicationFactory<Program> host) => host.Services.GetRequiredService<T>();

    /// <summary>
    /// Opens the configure page, then posts the form with its antiforgery token and returns the page.
    /// </summary>
    public static async Task<string> PostConfigureAsync(this HttpClient client, Dictionary<string, string> form)
    {
        const string url = "/Admin/CookieScriptSettings/Configure";
        var page = await client.GetStringAsync(url);
        form["__RequestVerificationToken"] =
            Regex.Match(page, "name=\"__RequestVerificationToken\" type=\"hidden\" value=\"([^\"]+)\"").Groups[1].Value;
        var response = await client.PostAsync(url, new FormUrlEncodedContent(form));
        response.EnsureSuccessStatusCode();

        return await response.Content.ReadAsStringAsync();
    }
}
