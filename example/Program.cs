/*
 * Does the host's part for the add-on: registers the stand-in services of the store platform and the
 * add-on's controller, view and event consumer, installs the add-on at start, and serves /Admin (the
 * plugin list's link to the configure page) and / (a store page whose head the page event filled).
 */
using MelveVo.Plugin.Misc.CookieScript;
using MelveVo.Plugin.Misc.CookieScript.Services;
using Microsoft.Extensions.FileProviders;
using Nop.Core;
using Nop.Core.Domain.Localization;
using Nop.Core.Infrastructure;
using Nop.Data;
using Nop.Services.Configuration;
using Nop.Services.Events;
using Nop.Services.Localization;
using Nop.Web.Framework.Events;
using Nop.Web.Framework.UI;

var builder = WebApplication.CreateBuilder(args);

// The plugin's files lie under Plugins/ of the output folder, which is the host's root.
builder.Services.AddHttpContextAccessor();
builder.Services.AddSingleton<INopFileProvider>(new NopFileProvider(AppContext.BaseDirectory));
builder.Services.AddSingleton<ILanguageService>(new LanguageService(
    new Language { Id = 1, LanguageCulture = "en-US", Published = true },
    new Language { Id = 2, LanguageCulture = "de-DE" }));
builder.Services.AddSingleton<IRepository<LocaleStringResource>, MemoryRepository<LocaleStringResource>>();
builder.Services.AddSingleton<ILocalizationService, LocalizationService>();
builder.Services.AddSingleton<ISettingService, SettingService>();
builder.Services.AddSingleton<IWebHelper, WebHelper>();
// --StoreScope=1 edits store 1's settings on the configure page; none edits those of all stores.
builder.Services.AddSingleton<IStoreContext>(new StoreContext
    { ActiveStoreScopeConfiguration = builder.Configuration.GetValue<int>("StoreScope") });
builder.Services.AddSingleton<IWorkContext, WorkContext>();
builder.Services.AddScoped<IEventPublisher, EventPublisher>();
builder.Services.AddScoped<INopHtmlHelper, NopHtmlHelper>();

builder.Services.AddSingleton<CookieScriptPlugin>();
builder.Services.AddScoped<IConsumer<PageRenderingEvent>, EventConsumer>();
builder.Services.AddControllersWithViews()
    .AddApplicationPart(typeof(CookieScriptPlugin).Assembly)
    .AddRazorRuntimeCompilation(options => options.FileProviders.Add(new PhysicalFileProvider(AppContext.BaseDirectory)));

var app = builder.Build();
EngineContext.Current = new EngineContext(app.Services);

await app.Services.GetRequiredService<CookieScriptPlugin>().InstallAsync();
app.Logger.LogInformation("Installed plugin {SystemName}", PluginInfo.SystemName);

app.MapControllerRoute("areas", "{area:exists}/{controller}/{action}");
app.MapGet("/Admin", (CookieScriptPlugin plugin) => Results.Content(
    $"<!DOCTYPE html><html><body><h1>Plugins</h1><p>{PluginInfo.SystemName} " +
    $"<a href=\"{plugin.GetConfigurationPageUrl()}\">Configure</a></p></body></html>", "text/html"));
app.MapGet("/", async (IEventPublisher eventPublisher, INopHtmlHelper nopHtmlHelper) =>
{
    await eventPublisher.PublishAsync(new PageRenderingEvent(nopHtmlHelper));
    return Results.Content($"<!DOCTYPE html><html><head><title>Store</title>{nopHtmlHelper.GenerateHeadCustom()}" +
        "</head><body><h1>Store</h1></body></html>", "text/html");
});

app.Run();
