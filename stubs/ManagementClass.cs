// Stand-in for System.Management (WMI), which Mono does not provide on Linux.
// Compiled only when not building on Windows. Only the Win32_LogicalDisk class is stood in for:
// its instances are the machine's drives as DriveInfo reports them.
using System;
using System.Collections;
using System.IO;

namespace System.Management
{
    public class ManagementObject
    {
        internal readonly Hashtable properties = new Hashtable();

        public object this[string propertyName]
        {
            get { return properties[propertyName]; }
        }
    }

    public class ManagementObjectCollection : ArrayList
    {
    }

    public class ManagementClass
    {
        public ManagementClass(string path)
        {
        }

        public ManagementObjectCollection GetInstances()
        {
            ManagementObjectCollection instances = new ManagementObjectCollection();
            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                ManagementObject disk = new ManagementObject();
                disk.properties["Caption"] = drive.Name;
                // System.IO.DriveType numbers are Win32_LogicalDisk's: 3 is a local disk
                disk.properties["DriveType"] = (uint)drive.DriveType;
                instances.Add(disk);
            }
            return instances;
        }
    }
}
