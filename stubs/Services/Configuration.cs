/*
 * Stand-in for the store platform: settings kept in memory, one value per property name and store.
 * Store 0 holds the shared value; a store's own value, where there is one, wins over it on load.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Nop.Core.Configuration;

namespace Nop.Services.Configuration;

public interface ISettingService
{
    Task<T> LoadSettingAsync<T>(int storeId = 0) where T : ISettings, new();

    Task SaveSettingAsync<T>(T settings, int storeId = 0) where T : ISettings, new();

    /// <summary>
    /// Saves one setting for the store when overrideForStore (or for all stores when storeId is 0);
    /// else removes the store's own value, so that the shared one applies.
    /// </summary>
    Task SaveSettingOverridablePerStoreAsync<T, TPropType>(T settings, Expression<Func<T, TPropType>> keySelector,
        bool overrideForStore, int storeId = 0) where T : ISettings, new();

    Task<bool> SettingExistsAsync<T, TPropType>(T settings, Expression<Func<T, TPropType>> keySelector,
        int storeId = 0) where T : ISettings, new();

    Task DeleteSettingAsync<T>() where T : ISettings, new();
}

public class SettingService : ISettingService
{
    private readonly ConcurrentDictionary<(string Key, int StoreId), object> _settings = new();

    private static string GetKey<T>(string propertyName) => $"{typeof(T).Name}.{propertyName}".ToLowerInvariant();

    private static string GetKey<T, TPropType>(Expression<Func<T, TPropType>> keySelector) =>
        GetKey<T>(((MemberExpression)keySelector.Body).Member.Name);

    public Task<T> LoadSettingAsync<T>(int storeId = 0) where T : ISettings, new()
    {
        var settings = new T();
        foreach (var property in typeof(T).GetProperties())
            if (_settings.TryGetValue((GetKey<T>(property.Name), storeId), out var value) ||
                _settings.TryGetValue((GetKey<T>(property.Name), 0), out value))
                property.SetValue(settings, value);

        return Task.FromResult(settings);
    }

    public Task SaveSettingAsync<T>(T settings, int storeId = 0) where T : ISettings, new()
    {
        foreach (var property in typeof(T).GetProperties())
            _settings[(GetKey<T>(property.Name), storeId)] = property.GetValue(settings);

        return Task.CompletedTask;
    }

    public Task SaveSettingOverridablePerStoreAsync<T, TPropType>(T settings,
        Expression<Func<T, TPropType>> keySelector, bool overrideForStore, int storeId = 0) where T : ISettings, new()
    {
        if (overrideForStore || storeId == 0)
            _settings[(GetKey(keySelector), storeId)] = keySelector.Compile()(settings);
        else
            _settings.TryRemove((GetKey(keySelector), storeId), out _);

        return Task.CompletedTask;
    }

    public Task<bool> SettingExistsAsync<T, TPropType>(T settings, Expression<Func<T, TPropType>> keySelector,
        int storeId = 0) where T : ISettings, new() =>
        Task.FromResult(_settings.ContainsKey((GetKey(keySelector), storeId)));

    public Task DeleteSettingAsync<T>() where T : ISettings, new()
    {
        foreach (var key in _settings.Keys.Where(key => key.Key.StartsWith(GetKey<T>(string.Empty))))
            _settings.TryRemove(key, out _);

        return Task.CompletedTask;
    }
}
