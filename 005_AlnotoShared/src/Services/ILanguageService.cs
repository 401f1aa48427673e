/*
 * Localized text lookup and interface language switching (implemented by LanguageService).
 */
namespace Alnoto.Shared.Services
{
    public interface ILanguageService
    {
        string L(string key, params object[] args);

        void LoadLanguage(string code);
    }
}
