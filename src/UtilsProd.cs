/*
 * Reads and writes string values under a per-user registry path; SetKey first makes sure the
 * subkey exists through CreateKeyIfNotExists, so its reopen for writing does not get null, and
 * IsProduction treats a non-empty InstallKey value as production.
 */
using System;
using UnityEngine;
using Microsoft.Win32;

public class UtilsProd
{
    /// <summary>
    /// Fixed set of registry value names; each property builds a new instance, and LastStatsSend
    /// stores under "LastStatsDateSend".
    /// </summary>
    public class RegistryKeys
    {
        public string Value { get; set; }
        private RegistryKeys(string value)
        {
            this.Value = value;
        }
        public static RegistryKeys Version => new RegistryKeys("Version");
        public static RegistryKeys InstallKey => new RegistryKeys("InstallKey");
        public static RegistryKeys Shell => new RegistryKeys("Shell");
        public static RegistryKeys LastStatsSend => new RegistryKeys("LastStatsDateSend");

    }

    public static string GetKey(RegistryKeys keyName, string path = @"Software\Evlarel\Pritetro")
    {
        try
        {
            // A missing subkey or a non-string value throws inside the try, so callers get "" in
            // those cases, while a missing value name yields null.
            RegistryKey rkTest2 = Registry.CurrentUser.OpenSubKey(path, true);
            string value = (String)rkTest2.GetValue(keyName.Value);
            rkTest2.Close();
            return value;
        }
        catch (Exception)
        {
            return "";
        }

    }

    public static void SetKey(RegistryKeys keyName,string value, string path = @"Software\Evlarel\Pritetro")
    {
        CreateKeyIfNotExists(keyName, value, path);
        RegistryKey rkTest2 = Registry.CurrentUser.OpenSubKey(path, true);
        rkTest2.SetValue(keyName.Value, value);
        rkTest2.Close();
    }

    public static bool IsProduction()
    {
        return !String.IsNullOrEmpty(GetKey(RegistryKeys.InstallKey));
    }

    private static void CreateKeyIfNotExists(RegistryKeys keyName, string value, string path)
    {
        RegistryKey rkTest2 = Registry.CurrentUser.CreateSubKey(path);
        if (rkTest2.GetValue(keyName.Value) == null)
        {
            rkTest2.SetValue(keyName.Value, value);
        }
    }
}
