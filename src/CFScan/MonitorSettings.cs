/*
 * Keeps the company file monitor's settings in one registry key under HKEY_LOCAL_MACHINE: a
 * multi-string list of monitored drives and a hosting flag. SetMonitorDrive and RemoveMonitorDrive
 * both read the list through GetMonitoredDrives, change a copy and write the whole list back. A
 * missing key or value reads as an empty list or as hosting off, so no reader returns null.
 */
using System;
using System.Collections;
using Microsoft.Win32;

namespace Intuit.SYBEVAN.DataHelper.CFScan
{
    /// <summary>
    /// The company file monitor's settings, kept in the registry under
    /// HKEY_LOCAL_MACHINE\SOFTWARE\Intuit\QuickBooks\QBCFMonitorService.
    /// </summary>
    public class MonitorSettings
    {
        private const string monitorKeyName = @"SOFTWARE\Intuit\QuickBooks\QBCFMonitorService";
        private const string monitoredDrivesValue = "MonitoredDrives";
        // Set to 1 by QuickBooks when multi-user hosting is turned on; absent means off.
        private const string hostingOnValue = "HostingOn";

        public static string[] GetMonitoredDrives()
        {
            using (RegistryKey monitorKey = Registry.LocalMachine.OpenSubKey(monitorKeyName))
            {
                string[] drives = null;
                if (monitorKey != null)
                {
                    // A value of any other kind, such as a single string, comes back as null here
                    // and so counts as no drives.
                    drives = monitorKey.GetValue(monitoredDrivesValue) as string[];
                }
                return drives == null ? new string[0] : drives;
            }
        }

        public static void SetMonitorDrive(string drive)
        {
            ArrayList drives = new ArrayList(GetMonitoredDrives());
            // Contains compares strings exactly, so a drive already listed is not written twice,
            // while "C:\" and "c:\" count as two drives.
            if (!drives.Contains(drive))
            {
                drives.Add(drive);
                using (RegistryKey monitorKey = Registry.LocalMachine.CreateSubKey(monitorKeyName))
                {
                    monitorKey.SetValue(monitoredDrivesValue, drives.ToArray(typeof(string)), RegistryValueKind.MultiString);
                }
            }
        }

        public static void RemoveMonitorDrive(string drive)
        {
            ArrayList drives = new ArrayList(GetMonitoredDrives());
            if (drives.Contains(drive))
            {
                drives.Remove(drive);
                using (RegistryKey monitorKey = Registry.LocalMachine.CreateSubKey(monitorKeyName))
                {
                    monitorKey.SetValue(monitoredDrivesValue, drives.ToArray(typeof(string)), RegistryValueKind.MultiString);
                }
            }
        }

        public static bool IsHostingOn()
        {
            using (RegistryKey monitorKey = Registry.LocalMachine.OpenSubKey(monitorKeyName))
            {
                // GetValue's default of 0 covers a missing value, and any nonzero number counts as
                // on.
                return monitorKey != null && Convert.ToInt32(monitorKey.GetValue(hostingOnValue, 0)) != 0;
            }
        }
    }
}
