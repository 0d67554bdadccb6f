/*
 * Stand-in for the store platform: the event published while a store page is rendered.
 */
using Nop.Web.Framework.UI;

namespace Nop.Web.Framework.Events;

public class PageRenderingEvent
{
    public PageRenderingEvent(INopHtmlHelper helper)
    {
        Helper = helper;
    }

    /// <summary>
    /// Gets the helper that gathers the parts of the page being rendered.
    /// </summary>
    public INopHtmlHelper Helper { get; }
}
