/*
 * Loads an interface language and keeps the user's choice. A language is a ResourceDictionary of
 * L.* strings at Languages/{code}.xaml in the Alnoto program; loading one replaces the language
 * merged before it. The choice is kept as the LanguageCode value under HKCU\SOFTWARE\Alnoto\Alnoto,
 * the key the program's other settings use.
 */
using System;
using System.Linq;
using System.Windows;
using Microsoft.Win32;

namespace Alnoto.Shared.Helpers.Core;

public static class LocalizationHelper
{
    private const string LanguageFolder = "/Alnoto;component/Languages/";
    private const string SettingsKeyPath = @"SOFTWARE\Alnoto\Alnoto";
    private const string LanguageCodeValueName = "LanguageCode";

    /// <summary>
    /// 将语言资源合并到指定资源字典
    /// </summary>
    public static void LoadLocalizationResource(ResourceDictionary resources, string code)
    {
        var language = new ResourceDictionary
        {
            Source = new Uri($"pack://application:,,,{LanguageFolder}{code}.xaml", UriKind.Absolute)
        };

        var loaded = resources.MergedDictionaries
            .FirstOrDefault(d => d.Source?.OriginalString.Contains(LanguageFolder) == true);
        if (loaded != null)
        {
            resources.MergedDictionaries.Remove(loaded);
        }

        resources.MergedDictionaries.Add(language);
    }

    /// <summary>
    /// 保存用户选择的语言代码
    /// </summary>
    public static void SaveUserLanguageCode(string code)
    {
        using var key = Registry.CurrentUser.CreateSubKey(SettingsKeyPath);
        key.SetValue(LanguageCodeValueName, code, RegistryValueKind.String);
    }
}
