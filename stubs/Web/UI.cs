/*
 * Stand-in for the store platform: gathers the custom parts of one page's head, in the order they
 * are appended, for the page to render.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Html;

namespace Nop.Web.Framework.UI;

public interface INopHtmlHelper
{
    void AppendHeadCustomParts(string part);

    IHtmlContent GenerateHeadCustom();
}

public class NopHtmlHelper : INopHtmlHelper
{
    private readonly List<string> _headCustomParts = new();

    public void AppendHeadCustomParts(string part) => _headCustomParts.Add(part);

    public IHtmlContent GenerateHeadCustom() => new HtmlString(string.Join(Environment.NewLine, _headCustomParts));
}
