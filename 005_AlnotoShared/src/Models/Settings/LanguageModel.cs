/*
 * Holds one selectable interface language as a code and a display name, exposed through generated
 * change-notifying properties.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace Alnoto.Shared.Models.Settings
{
    public partial class LanguageModel : ObservableObject
    {
        [ObservableProperty]
        private string _languageCode;

        [ObservableProperty]
        private string _languageName;

        public LanguageModel(string languageCode, string languageName)
        {
            _languageCode = languageCode;
            _languageName = languageName;
        }
    }
}
