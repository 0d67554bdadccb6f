/*
 * Stand-in for the store platform: a store language and one text of it.
 */
namespace Nop.Core.Domain.Localization;

public class Language : BaseEntity
{
    /// <summary>
    /// Gets or sets the culture, such as "en-US".
    /// </summary>
    public string LanguageCulture { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether visitors see the language; hidden ones are not.
    /// </summary>
    public bool Published { get; set; }
}

public class LocaleStringResource : BaseEntity
{
    public int LanguageId { get; set; }

    public string ResourceName { get; set; }

    public string ResourceValue { get; set; }
}
