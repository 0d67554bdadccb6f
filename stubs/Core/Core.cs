/*
 * Stand-in for the store platform: the core types. Entities get an Id; the web helper reads the
 * store location from the current request; the store context holds the current store and the admin's
 * store scope that the host sets; the work context's language is the first published one.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Nop.Core.Domain.Localization;
using Nop.Core.Domain.Stores;
using Nop.Services.Localization;

namespace Nop.Core;

/// <summary>
/// Base class for stored entities.
/// </summary>
public abstract class BaseEntity
{
    public int Id { get; set; }
}

/// <summary>
/// Error raised by the store platform and its plugins.
/// </summary>
public class NopException : Exception
{
    public NopException(string message) : base(message)
    {
    }
}

public interface IWebHelper
{
    /// <summary>
    /// Gets the scheme, host and path base of the current request, ending in "/".
    /// </summary>
    string GetStoreLocation();
}

public class WebHelper : IWebHelper
{
    private readonly IHttpContextAccessor _httpContextAccessor;

    public WebHelper(IHttpContextAccessor httpContextAccessor)
    {
        _httpContextAccessor = httpContextAccessor;
    }

    public string GetStoreLocation()
    {
        var request = _httpContextAccessor.HttpContext.Request;
        return $"{request.Scheme}://{request.Host}{request.PathBase}/";
    }
}

public interface IStoreContext
{
    Task<Store> GetCurrentStoreAsync();

    /// <summary>
    /// Gets the store whose settings the admin edits; 0 means all stores.
    /// </summary>
    Task<int> GetActiveStoreScopeConfigurationAsync();
}

public class StoreContext : IStoreContext
{
    public Store CurrentStore { get; } = new() { Id = 1 };

    public int ActiveStoreScopeConfiguration { get; set; }

    public Task<Store> GetCurrentStoreAsync() => Task.FromResult(CurrentStore);

    public Task<int> GetActiveStoreScopeConfigurationAsync() => Task.FromResult(ActiveStoreScopeConfiguration);
}

public interface IWorkContext
{
    Task<Language> GetWorkingLanguageAsync();
}

public class WorkContext : IWorkContext
{
    private readonly ILanguageService _languageService;

    public WorkContext(ILanguageService languageService)
    {
        _languageService = languageService;
    }

    public async Task<Language> GetWorkingLanguageAsync() => (await _languageService.GetAllLanguagesAsync()).First();
}
