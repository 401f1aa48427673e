/*
 * Stores per-user boolean and string settings as named values under one fixed key in the current
 * user hive. Writes create the key when it is missing, and every method swallows registry errors.
 */
using Microsoft.Win32;
using System;

namespace Alnoto.Uninstaller.Helpers;

public class RegistryHelper
{
    public const string DefaultSubKeyPath = @"SOFTWARE\Alnoto\Alnoto";

    public static void WriteBooleanToRegistry(string valueName, bool value)
    {
        try
        {
            using var key = Registry.CurrentUser.CreateSubKey(DefaultSubKeyPath);

            if (key != null)
            {
                // Booleans are kept as DWORD 1 or 0.
                var intValue = value ? 1 : 0;
                key.SetValue(valueName, intValue, RegistryValueKind.DWord);
            }
        }
        catch (Exception)
        {
            //ignore
        }
    }

    public static bool ReadBooleanFromRegistry(string valueName, bool defaultValue = false)
    {
        try
        {
            using var key = Registry.CurrentUser.OpenSubKey(DefaultSubKeyPath);
            
            // Any nonzero DWORD reads as true. A missing key, a missing value or a non-integer
            // value falls through to defaultValue, while an exception returns false whatever
            // defaultValue is.
            if (key?.GetValue(valueName) is int intValue)
                return intValue != 0;
        }
        catch (Exception)
        {
            return false;
        }
        
        return defaultValue;
    }

    public static void RemoveItemFromRegistry(string valueName)
    {
        try
        {
            using var key = Registry.CurrentUser.OpenSubKey(DefaultSubKeyPath, true);
            // The key is opened writable, and passing false makes a missing value a no-op rather
            // than an error.
            key?.DeleteValue(valueName, false);
            key?.Close();
        }
        catch (Exception)
        {
            //ignore
        }
    }

    public static void WriteStringToRegistry(string valueName, string value)
    {
        try
        {
            using var key = Registry.CurrentUser.CreateSubKey(DefaultSubKeyPath);
            key?.SetValue(valueName, value, RegistryValueKind.String);
        }
        catch (Exception)
        {
            //ignore
        }
    }

    public static string ReadStringFromRegistry(string valueName)
    {
        try
        {
            using var key = Registry.CurrentUser.OpenSubKey(DefaultSubKeyPath);

            // Yields null when the key or value is missing or when the value is not a string.
            return key?.GetValue(valueName) as string;
        }
        catch (Exception)
        {
            return null;
        }
    }
}
