/*
 * Stand-in for the store platform: the base of a plugin, whose lifecycle members the host calls.
 */
using System.Threading.Tasks;

namespace Nop.Services.Plugins;

public abstract class BasePlugin
{
    /// <summary>
    /// Gets the address of the plugin's configure page; none by default.
    /// </summary>
    public virtual string GetConfigurationPageUrl() => null;

    public virtual Task InstallAsync() => Task.CompletedTask;

    public virtual Task UninstallAsync() => Task.CompletedTask;

    /// <summary>
    /// Called by the host when the plugin's version changes.
    /// </summary>
    public virtual Task UpdateAsync(string currentVersion, string targetVersion) => Task.CompletedTask;
}

/// <summary>
/// Marks a plugin of the Misc group.
/// </summary>
public interface IMiscPlugin
{
}
