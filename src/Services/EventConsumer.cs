/*
 * Puts the consent banner into the head of every store page. On the page-rendering event it reads
 * the current store's settings; when the add-on is enabled and has a banner address, it adds the
 * Google Consent Mode v2 defaults (when GoogleConsentMode) and then the banner script tag, which
 * carries the working language's two-letter code when UseStoreLanguage.
 */
using System.Globalization;
using System.Threading.Tasks;
using Nop.Core;
using Nop.Services.Configuration;
using Nop.Services.Events;
using Nop.Web.Framework.Events;

namespace MelveVo.Plugin.Misc.CookieScript.Services;

public class EventConsumer : IConsumer<PageRenderingEvent>
{
    #region Fields

    private readonly ISettingService _settingService;
    private readonly IStoreContext _storeContext;
    private readonly IWorkContext _workContext;

    #endregion

    #region Ctor

    public EventConsumer(ISettingService settingService, IStoreContext storeContext, IWorkContext workContext)
    {
        _settingService = settingService;
        _storeContext = storeContext;
        _workContext = workContext;
    }

    #endregion

    #region Methods

    /// <summary>
    /// Adds the banner's parts to the head of the page being rendered.
    /// </summary>
    public async Task HandleEventAsync(PageRenderingEvent eventMessage)
    {
        var store = await _storeContext.GetCurrentStoreAsync();
        var settings = await _settingService.LoadSettingAsync<CookieScriptSettings>(store.Id);
        if (!settings.Enabled || string.IsNullOrEmpty(settings.ScriptUrl))
            return;

        // The defaults go first, so that they are in force before the banner's script runs.
        if (settings.GoogleConsentMode)
            eventMessage.Helper.AppendHeadCustomParts("<script>window.dataLayer = window.dataLayer || []; " +
                "function gtag() { dataLayer.push(arguments); } gtag('consent', 'default', { 'ad_storage': 'denied', " +
                "'analytics_storage': 'denied', 'ad_user_data': 'denied', 'ad_personalization': 'denied' });</script>");

        var language = string.Empty;
        if (settings.UseStoreLanguage)
        {
            var culture = (await _workContext.GetWorkingLanguageAsync()).LanguageCulture;
            language = $" data-cs-lang=\"{new CultureInfo(culture).TwoLetterISOLanguageName}\"";
        }

        eventMessage.Helper.AppendHeadCustomParts(
            $"<script type=\"text/javascript\" charset=\"UTF-8\" src=\"{settings.ScriptUrl}\"{language}></script>");
    }

    #endregion
}
