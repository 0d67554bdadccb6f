/*
 * Turns what an admin pastes into a banner script address that the add-on can store.
 * TryNormalizeScriptUrl first HTML-decodes and trims the input. It then tries the snippet regex,
 * which keeps the host, the ID and any query string, and after that the bare-ID regex, which uses
 * the fixed CDN host. Both paths fill the same protocol-relative ScriptUrlFormat, so every stored
 * address starts with "//" and has no scheme. The other members are fixed addresses and anchors.
 */
using System.Net;
using System.Text.RegularExpressions;

namespace MelveVo.Plugin.Misc.CookieScript;

public static class CookieScriptDefaults
{
    /// <summary>Pattern that matches the script URL inside a CookieScript embed snippet.</summary>
    public const string SnippetPattern = @"(?:(?:https?:)?//|^)((?:[a-z0-9-]+\.)*cookie-script\.com)/s/([a-f0-9]{32})\.js(\?[A-Za-z0-9=&%_.,+~\-]*)?";

    /// <summary>Pattern that matches a bare 32-character hexadecimal banner ID.</summary>
    public const string IdPattern = "^[a-f0-9]{32}$";

    /// <summary>
    /// Matches CookieScript embed snippets and captures the host, the 32-char banner ID and
    /// the optional query string of the <c>{host}/s/{ID}.js</c> URL.
    /// </summary>
    private static readonly Regex SnippetRegex = new(SnippetPattern, RegexOptions.IgnoreCase | RegexOptions.Compiled);

    /// <summary>Matches a bare 32-character hexadecimal banner ID.</summary>
    private static readonly Regex IdRegex = new(IdPattern, RegexOptions.IgnoreCase | RegexOptions.Compiled);

    /// <summary>Gets the CDN host that serves the banner scripts.</summary>
    public static string CdnHost => "cdn.cookie-script.com";

    /// <summary>Format of the direct script URL (protocol-relative, no port).</summary>
    public static string ScriptUrlFormat => "//{0}/s/{1}.js";

    /// <summary>
    /// Normalizes user input — a bare 32-character banner ID or a full embed snippet — into a
    /// direct script URL.
    /// </summary>
    /// <param name="value">Banner ID or embed snippet.</param>
    /// <param name="scriptUrl">The normalized URL, or empty when <paramref name="value"/> is empty.</param>
    /// <returns>False when the value is neither a banner ID nor a recognizable snippet.</returns>
    public static bool TryNormalizeScriptUrl(string value, out string scriptUrl)
    {
        // Reset first so that every return path, including the false one, leaves the out value
        // empty unless a match writes it.
        scriptUrl = string.Empty;

        // Decode first: the value may arrive HTML-escaped (forms, the textarea round-trip).
        value = WebUtility.HtmlDecode(value ?? string.Empty).Trim();

        // An empty or all-whitespace input counts as valid and yields an empty URL, so an admin
        // can clear the banner address this way.
        if (string.IsNullOrEmpty(value))
            return true;

        // The snippet is tried before the ID, because a full snippet also contains the 32-hex ID
        // and needs its host and query kept.
        var snippetMatch = SnippetRegex.Match(value);
        if (snippetMatch.Success)
        {
            var query = snippetMatch.Groups[3].Value;
            // The optional query group can capture a lone "?", which is dropped so the address
            // does not end in a bare "?".
            if (query == "?")
                query = string.Empty;

            scriptUrl = string.Format(ScriptUrlFormat, snippetMatch.Groups[1].Value.ToLowerInvariant(),
                snippetMatch.Groups[2].Value.ToLowerInvariant()) + query;

            return true;
        }

        // The ID regex is anchored, so the whole trimmed value must be exactly 32 hex characters;
        // uppercase input is accepted and then lowercased.
        if (IdRegex.IsMatch(value))
        {
            scriptUrl = string.Format(ScriptUrlFormat, CdnHost, value.ToLowerInvariant());
            return true;
        }

        return false;
    }

    /// <summary>Gets the URL of the CookieScript management panel.</summary>
    public static string DashboardUrl => "https://cookie-script.com";

    /// <summary>Gets the CookieScript public Knowledge Base.</summary>
    public static string HelpUrl => "https://help.cookie-script.com";

    /// <summary>Gets the anchor the CookieScript script turns into an open-settings link.</summary>
    public static string SettingsLinkAnchor => "#cookie-settings";

    /// <summary>Gets the anchor the CookieScript script turns into an open-declaration link.</summary>
    public static string DeclarationLinkAnchor => "#cookie-declaration";
}
