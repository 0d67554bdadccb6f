/*
 * Loads the add-on's translated texts from XML files in the plugin's Resources folder and writes
 * them for every store language. InstallLanguageResourceAsync gathers each resource name with its
 * values per language code from all files. It then hands each name to
 * AddOrUpdatePluginLocaleResourceAsync, which picks the best value for each language. InstallAsync
 * overwrites texts that already exist, while UpdateAsync only adds missing ones. UnInstallAsync
 * deletes rows by name substring.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Nop.Core;
using Nop.Core.Domain.Localization;
using Nop.Core.Infrastructure;
using Nop.Data;
using Nop.Services.Localization;
using System.Threading.Tasks;
using System.IO;

namespace MelveVo.Plugin.Misc.CookieScript;

public class InstallLocaleResources
{
    /// <summary>
    /// Builds a resource tree from an XmlNode in which each child's name is prefixed by its
    /// parent's full name.
    /// </summary>
    private class LocaleStringResourceParent : LocaleStringResource
    {
        public LocaleStringResourceParent(XmlNode localStringResource, string nameSpace = "")
        {
            Namespace = nameSpace;

            var resNameAttribute = localStringResource.Attributes["Name"];
            var resValueNode = localStringResource.SelectSingleNode("Value");

            if (resNameAttribute == null)
                throw new NopException("All language resources must have an attribute Name=\"Value\".");

            var resName = resNameAttribute.Value.Trim();
            if (string.IsNullOrEmpty(resName))
                throw new NopException("All languages resource attributes 'Name' must have a value.'");

            ResourceName = resName;
            // A node without a non-blank Value is marked not persistable but still passes its name
            // on to its children.
            if (resValueNode == null || string.IsNullOrEmpty(resValueNode.InnerText.Trim()))
            {
                IsPersistable = false;
            }
            else
            {
                IsPersistable = true;
                ResourceValue = resValueNode.InnerText.Trim();
            }

            var childNodes = localStringResource.SelectNodes("Children/LocaleResource");
            if (childNodes != null)
                foreach (XmlNode childNode in childNodes)
                    ChildLocaleStringResources.Add(new LocaleStringResourceParent(childNode, NameWithNamespace));
        }

        public string Namespace { get; set; }

        /// <summary>
        /// This is a field initializer, so it runs before the constructor body and the list already
        /// exists when children are added at the end of the constructor.
        /// </summary>
        public IList<LocaleStringResourceParent> ChildLocaleStringResources =
            new List<LocaleStringResourceParent>();

        public bool IsPersistable { get; set; }

        /// <summary>
        /// For example, Namespace "Admin" and ResourceName "Title" give "Admin.Title", and an empty
        /// Namespace gives just "Title".
        /// </summary>
        public string NameWithNamespace
        {
            get
            {
                var nameWithNamespace = Namespace;
                if (!string.IsNullOrEmpty(nameWithNamespace))
                    nameWithNamespace += ".";

                return nameWithNamespace + ResourceName;
            }
        }
    }

    /// <summary>
    /// Wraps a Comparison delegate as both the generic and the non-generic IComparer; the
    /// non-generic overload casts its arguments to T and throws if they are another type.
    /// </summary>
    private class ComparisonComparer<T> : IComparer<T>, System.Collections.IComparer
    {
        private readonly Comparison<T> _comparison;

        public ComparisonComparer(Comparison<T> comparison)
        {
            _comparison = comparison;
        }

        public int Compare(T x, T y)
        {
            return _comparison(x, y);
        }

        public int Compare(object o1, object o2)
        {
            return _comparison((T)o1, (T)o2);
        }
    }

    /// <summary>
    /// For one resource name, chooses a value for every language and inserts it, or updates it if
    /// the row exists and isUpdateIfFound is true.
    /// </summary>
    private static async Task AddOrUpdatePluginLocaleResourceAsync(ILocalizationService localizationService,
        ILanguageService languageService,
        string resourceName,
        List<LocalizedValue> localizedValues, bool isUpdateIfFound = true)
    {
        if (string.IsNullOrWhiteSpace(resourceName))
            return;
        if (!localizedValues.Any())
            return;
        // Passing true includes languages that are not published, so hidden languages get texts
        // too.
        foreach (var language in await languageService.GetAllLanguagesAsync(true))
        {
            var lsr = await localizationService.GetLocaleStringResourceByNameAsync(resourceName, language.Id, false);

            var languageCulture = language.LanguageCulture ?? "";
            // The first choice is an exact culture match, for example "pl-PL" to "pl-PL"; if a
            // file contributed a culture twice, the first entry wins.
            var resourceValue = localizedValues.FirstOrDefault(l => l.LanguageCode.Equals(languageCulture, StringComparison.InvariantCultureIgnoreCase))?.ResourceValue; // pl-PL

            // The second choice is the same two-letter language: a "de-AT" store takes the "de-DE"
            // value. The length check keeps the range slice from throwing on short or empty
            // cultures.
            if (string.IsNullOrWhiteSpace(resourceValue) && languageCulture.Length >= 2)
                resourceValue = localizedValues.FirstOrDefault(l => l.LanguageCode.StartsWith(languageCulture[..2] + "-", StringComparison.InvariantCultureIgnoreCase))?.ResourceValue; //get lang code pl

            // The last fallback is "en-us", and if that is absent, whichever language was read
            // first.
            if (string.IsNullOrWhiteSpace(resourceValue))
                resourceValue = (localizedValues.FirstOrDefault(l => l.LanguageCode.Equals("en-us", StringComparison.InvariantCultureIgnoreCase)) ?? localizedValues.FirstOrDefault())?.ResourceValue;

            // Languages that still have no value are skipped, so no blank rows are written.
            if (string.IsNullOrWhiteSpace(resourceValue))
                continue;
            if (lsr == null)
            {
                lsr = new LocaleStringResource
                {
                    LanguageId = language.Id,
                    ResourceName = resourceName,
                    ResourceValue = resourceValue
                };
                await localizationService.InsertLocaleStringResourceAsync(lsr);
            }
            else
            {
                if (!isUpdateIfFound)
                    continue;
                lsr.ResourceValue = resourceValue;
                await localizationService.UpdateLocaleStringResourceAsync(lsr);
            }
        }
    }

    private class LocalizedValue
    {
        public string LanguageCode { get; set; }
        public string ResourceValue { get; set; }
    }

    /// <summary>
    /// Parses every "Resources.*.xml" file, groups the values by resource name, and only then
    /// writes them, so each name's fallback choice sees all languages.
    /// </summary>
    private static async Task InstallLanguageResourceAsync(bool isUpdateIfFound)
    {
        // This resolves to "~/Plugins/MelveVo.CookieScript/Resources/".
        var fileFolder = PluginInfo.Folder + "Resources/";

        var languageService = EngineContext.Current.Resolve<ILanguageService>();
        var localizationService =
            EngineContext.Current.Resolve<ILocalizationService>();
        var fileProvider = EngineContext.Current.Resolve<INopFileProvider>();

        var resources = new Dictionary<string, List<LocalizedValue>>();
        foreach (var filePath in fileProvider.EnumerateFiles(fileProvider.MapPath(fileFolder), "*.xml"))
        {
            var filename = Path.GetFileName(filePath);
            // The minimum length of 19 is "Resources." (10), a 5-character culture and ".xml" (4);
            // for example "Resources.pl-PL.xml" gives "pl-PL" at offset 10.
            if (filename.StartsWith("Resources.", StringComparison.InvariantCultureIgnoreCase) &&
                filename.Length >= 10 + 5 + 4)
            {
                var languageCode = filename.Substring(10, 5);
                var resourceName = "";
                var resourceString = "";
                using var xmlReader = new XmlTextReader(filePath);
                // DTDs are ignored, so a DOCTYPE in a file is skipped and not processed.
                xmlReader.DtdProcessing = DtdProcessing.Ignore;
                while (xmlReader.Read())
                    switch (xmlReader.NodeType)
                    {
                        case XmlNodeType.Element:
                            // The name is taken when a LocaleResource element opens; other
                            // elements, such as a nested Value, leave it untouched.
                            if (xmlReader.Name == "LocaleResource")
                            {
                                var name = xmlReader.GetAttribute("Name");
                                // This continue belongs to the while loop, so a LocaleResource
                                // with a blank Name is skipped and the name from before stays in
                                // place.
                                if (string.IsNullOrWhiteSpace(name))
                                    continue;
                                resourceName = name.Trim();
                            }

                            break;
                        // The first non-blank text or CDATA after a name becomes that name's
                        // value, whether it is direct or inside a child element.
                        case XmlNodeType.Text:
                        case XmlNodeType.CDATA:
                            if (!string.IsNullOrWhiteSpace(xmlReader.Value))
                            {
                                resourceString = xmlReader.Value.Trim();
                                if (!string.IsNullOrWhiteSpace(resourceName))
                                {
                                    var lv = new LocalizedValue
                                        { LanguageCode = languageCode, ResourceValue = resourceString };
                                    if (resources.ContainsKey(resourceName))
                                        resources[resourceName].Add(lv);
                                    else
                                        resources.Add(resourceName, new List<LocalizedValue> { lv });
                                }
                            }

                            // Both buffers are cleared after any text node, so each name takes
                            // exactly one value.
                            resourceName = "";
                            resourceString = "";

                            break;
                        // Any end tag clears the name, so a resource without text cannot take the
                        // text of a later element.
                        case XmlNodeType.EndElement:
                            resourceName = "";
                            resourceString = "";

                            break;
                    }
            }
        }

        foreach (var kvp in resources)
            await AddOrUpdatePluginLocaleResourceAsync(localizationService, languageService, kvp.Key, kvp.Value,
                isUpdateIfFound);
    }

    /// <summary>
    /// Overwrites existing rows with the file values.
    /// </summary>
    public static async Task InstallAsync()
    {
        await InstallLanguageResourceAsync(true);
    }

    /// <summary>
    /// Adds only the rows that are missing and leaves existing rows as they are.
    /// </summary>
    public static async Task UpdateAsync()
    {
        await InstallLanguageResourceAsync(false);
    }

    public static async Task UnInstallAsync(string languageResourceMask)
    {
        // The guard matters because a Contains check with an empty mask would match, and delete,
        // every resource in the store.
        if (string.IsNullOrWhiteSpace(languageResourceMask))
            return;
        var lsrRepository = EngineContext.Current.Resolve<IRepository<LocaleStringResource>>();
        var lsrCollection = lsrRepository.Table.Where(l => l.ResourceName.Contains(languageResourceMask)).ToList();
        // Rows are deleted one at a time after the query has been materialized with ToList.
        foreach (var lsr in lsrCollection) await lsrRepository.DeleteAsync(lsr);
    }
}
