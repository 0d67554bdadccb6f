/*
 * Stand-in for the store platform: the store's languages, and its texts kept as rows of the
 * LocaleStringResource repository, the same one that the add-on's uninstall deletes from.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Nop.Core;
using Nop.Core.Domain.Localization;
using Nop.Data;

namespace Nop.Services.Localization;

public interface ILanguageService
{
    /// <summary>
    /// Gets the published languages, and the hidden ones too when showHidden.
    /// </summary>
    Task<IList<Language>> GetAllLanguagesAsync(bool showHidden = false);
}

public class LanguageService : ILanguageService
{
    private readonly IList<Language> _languages;

    public LanguageService(params Language[] languages)
    {
        _languages = languages;
    }

    public Task<IList<Language>> GetAllLanguagesAsync(bool showHidden = false) =>
        Task.FromResult<IList<Language>>(_languages.Where(language => showHidden || language.Published).ToList());
}

public interface ILocalizationService
{
    Task<LocaleStringResource> GetLocaleStringResourceByNameAsync(string resourceName, int languageId,
        bool logIfNotFound = true);

    Task InsertLocaleStringResourceAsync(LocaleStringResource localeStringResource);

    Task UpdateLocaleStringResourceAsync(LocaleStringResource localeStringResource);

    /// <summary>
    /// Gets the working language's text of the key, or the key itself when there is none.
    /// </summary>
    Task<string> GetResourceAsync(string resourceKey);
}

public class LocalizationService : ILocalizationService
{
    private readonly IRepository<LocaleStringResource> _lsrRepository;
    private readonly IWorkContext _workContext;

    public LocalizationService(IRepository<LocaleStringResource> lsrRepository, IWorkContext workContext)
    {
        _lsrRepository = lsrRepository;
        _workContext = workContext;
    }

    public Task<LocaleStringResource> GetLocaleStringResourceByNameAsync(string resourceName, int languageId,
        bool logIfNotFound = true) =>
        Task.FromResult(_lsrRepository.Table.FirstOrDefault(lsr => lsr.LanguageId == languageId &&
            lsr.ResourceName.Equals(resourceName, StringComparison.InvariantCultureIgnoreCase)));

    public Task InsertLocaleStringResourceAsync(LocaleStringResource localeStringResource) =>
        _lsrRepository.InsertAsync(localeStringResource);

    public Task UpdateLocaleStringResourceAsync(LocaleStringResource localeStringResource) =>
        _lsrRepository.UpdateAsync(localeStringResource);

    public async Task<string> GetResourceAsync(string resourceKey)
    {
        var language = await _workContext.GetWorkingLanguageAsync();
        return (await GetLocaleStringResourceByNameAsync(resourceKey, language.Id))?.ResourceValue ?? resourceKey;
    }
}
