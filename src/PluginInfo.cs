/*
 * Fixed identifiers: the add-on's system name and the plugin folder derived from it.
 */

namespace MelveVo.Plugin.Misc.CookieScript;

public static class PluginInfo
{
    public const int ReleaseVersion = 100;
    public static string SystemName => "MelveVo.CookieScript";
    public static string Folder => $"~/Plugins/{SystemName}/";
}
