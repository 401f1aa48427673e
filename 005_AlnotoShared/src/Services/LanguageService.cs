/*
 * Looks up localized text and switches the interface language. L fetches a string resource and
 * fills its placeholders; LoadLanguage loads a code's resources into the shared dictionary, then
 * saves that code as the user's choice.
 */
using Alnoto.Shared.Helpers.Core;
using System;

namespace Alnoto.Shared.Services
{
    public class LanguageService : ILanguageService
    {
        private IResourceService _resourceService;

        public LanguageService(IResourceService resourceService)
        {
            _resourceService = resourceService;
        }

        /// <summary>
        /// 获取本地化文本
        /// </summary>
        public virtual string L(string key, params object[] args)
        {
            string text = _resourceService.Get<string>(key);

            // An empty resource, or one that is not a string, gives string.Empty rather than an
            // exception.
            if (!string.IsNullOrEmpty(text))
            {
                // Even with no args the text is still parsed, so a resource holding placeholders
                // or unescaped braces throws FormatException.
                return string.Format(text, args);
            }

            return string.Empty;
        }

        /// <summary>
        /// 加载语言
        /// </summary>
        /// <param name="code">语言代码</param>
        /// <exception cref="ArgumentException"></exception>
        public void LoadLanguage(string code)
        {
            if (string.IsNullOrEmpty(code))
            {
                throw new ArgumentException("Language code cannot be null or empty.", nameof(code));
            }

            LocalizationHelper.LoadLocalizationResource(_resourceService.GetResourceDictionary(), code);
            LocalizationHelper.SaveUserLanguageCode(code);
        }
    }
}
