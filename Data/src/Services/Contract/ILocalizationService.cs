/*
 * Declares lookups of localized text by key and of a localized email subject and body.
 */
namespace Data.Services.Contract;

public interface ILocalizationService
{
    /// <summary>
    /// Arguments are params, so callers may list them inline or pass an array.
    /// </summary>
    string GetLocalizedTemplate(string key, params object[] args);
    (string subject, string body) GetLocalizedEmailTemplate(string templateContent, string subject, string language, Dictionary<string, string> dynamicData = null);
}
