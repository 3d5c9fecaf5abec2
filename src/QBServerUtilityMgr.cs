/*
 * Lets only one copy of the program run per machine, reads dash-prefixed command-line switches
 * into static flags, and then either starts a folder scan that prints changed folder names to the
 * console or runs the main window. Main takes a global named mutex first; a second copy instead
 * posts a show-window message to the threads of the other running copies and exits with
 * ERR_RUNNING. ParseArgs must run before RunProgram, because RunProgram only reads the flags
 * ParseArgs sets. The other static helpers report fixed names, a build-based version string,
 * whether the user is an administrator, and the file version of a running database server process.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

using Intuit.SYBEVAN.DataHelper.CFScan;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Diagnostics;
using Intuit.SYBEVAN.ManagedUtilities;

namespace Intuit.SYBEVAN.DataHelper.QBServerUtilityMgr
{
    class QBServerUtilityMgr
    {
        /// <summary>
        /// Simple assembly name that SetForeground uses to find other running copies by process
        /// name, so it only matches when the executable file carries the same name.
        /// </summary>
        static readonly string assemblyName = Assembly.GetExecutingAssembly().GetName().Name;
        /// <summary>
        /// Win32 message code 0x18, posted as-is to the other copy's threads.
        /// </summary>
        private const int WM_SHOWWINDOW = 24;

        /// <summary>
        /// The returned bool is ignored by SetForeground, so a thread that cannot receive the
        /// message is simply passed over.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "PostThreadMessage")]
        private static extern bool PostThreadMessage(int threadId, Int32 message, Int32 wParam, Int32 lParam);

        /// <summary>
        /// These flags are set by ParseArgs and read by RunProgram; each starts false and only
        /// switches to true, never back.
        /// </summary>
        static bool runningScanner = false;
        static bool recurseSubs = false;   
        /// <summary>
        /// Set by any unrecognised switch, and it stops RunProgram from both scanning and showing
        /// the window.
        /// </summary>
        static bool invalidArg = false;
        static bool minimizeToTray = false;
        static bool firstRun = false;
        /// <summary>
        /// Stays empty unless a path switch is given, and is passed to the scanner unchanged.
        /// </summary>
        static string scannerPath = "";
        /// <summary>
        /// Splits a switch from its value, as in "-path=C:\Data".
        /// </summary>
        static char ndParmSep = '=';

        // monitor
        static string[] qbFileTypes = new string[] { "qbw", "qba" };
        private const string qbServerName = "QuickBooksDB17";
        private const string qbMonitorName = "QBCFMonitorService";
        private const string programName = "QuickBooks Database Server Manager";
        private const string qbServerHostOnFileName = "QBDBMgrN";
        private const string qbServerHostOffFileName = "QBDBMgr";
        private const int LavaDBServerMajorVersion = 9;
        private const int CurrentDBServerMajorVersion = 9;
        /// <summary>
        /// Returned by the version helpers when no matching server process is found or reading it
        /// fails.
        /// </summary>
        internal const string UnknownVersion = "Unable to retrieve version";
        static Mutex mutex = null;

        // commandline params
        private const string ndScannerParm = "ndscanner";
        private const string ndScannerPathParm = "path";
        private const string trayParm = "tray";
        private const string firstRunParm = "first";
        private const string ndScannerRecurseSubs = "recursepath";
        private const string watchFolders = "watchfolder";
        /// <summary>
        /// Produces, for example, "R3.1200" from a product minor version of 3 and an assembly build
        /// number of 1200.
        /// </summary>
        private const string QBDBSVRMGR_VERSION_FORMAT = "R{0}.{1}";
        private const string updateURL = "http://updates.example/support/index/ndxw_17_update.html";

        // Error Code
        private const int ERR_PARSING = 1;  // Error parsing input arguments
        private const int ERR_PROG = 2;  // Other Error
        private const int ERR_LOG = 3;  // Couldn't write to Log
        private const int ERR_RUNNING = 4;  // Already running 

        /// <summary>
        /// Windows Forms requires a single-threaded apartment on the UI thread.
        /// </summary>
        [STAThread]
        static int Main(string[] args)
        {
            try
            {
                // The mutex is created without ownership, and the "Global\" prefix makes it
                // visible across user sessions; the name comes from GetName, so changing the
                // assembly title changes the single-instance key.
                using (Mutex m = mutex = new Mutex(false, "Global\\" + GetName()))
                {
                    // A zero timeout tests ownership without blocking; false means another copy
                    // already holds the mutex.
                    if (!m.WaitOne(0, false))
                    {
                        SetForeground();
                        return ERR_RUNNING;
                    }

                    try
                    {
                        // An empty argument makes Substring throw here, and the exception is
                        // logged and turned into ERR_PARSING.
                        ParseArgs(args);
                    }
                    catch (Exception exception)
                    {
                        Logger.WriteToLog(exception.ToString());
                        return ERR_PARSING;
                    }

                    return RunProgram();
                }
            }
            catch (Exception ge)
            {                
                // If the log cannot be written either, the exit code falls back to ERR_LOG.
                try
                {
                    Logger.WriteToLog(ge.ToString());
                    return ERR_PROG;
                }
                catch (Exception)
                {
                    return ERR_LOG;
                }
            }
        }
        
        static void SetForeground()
        {
            Process[] processList = Process.GetProcessesByName(assemblyName);

            foreach (Process p in processList)
            {
                if (p.Id != Process.GetCurrentProcess().Id)
                {

                    // The window-owning thread is not known, so the message is posted to every
                    // thread of the other process.
                    foreach (ProcessThread thread in p.Threads)
                    {
                        PostThreadMessage(thread.Id, WM_SHOWWINDOW, 0, 0);
                    }
                }
            }
        }

        static void ParseArgs(string[] args)
        {
            string strCurArg;

            foreach (string CurArg in args)
            {
                // With no separator, the first character is dropped without checking that it is a
                // dash, so "-tray" and "/tray" both become "tray".
                if (-1 == CurArg.LastIndexOf(ndParmSep))
                {
                    strCurArg = CurArg.Substring(1);
                }
                else
                {
                    // For "-path=C:\Data" the last '=' is at index 5, so Substring(1, 4) yields
                    // "path".
                    strCurArg = CurArg.Substring(1, CurArg.LastIndexOf(ndParmSep) - 1); // starts with -
                }

                // Matching is case-sensitive, so "-Tray" counts as invalid.
                switch (strCurArg)
                {
                    case ndScannerParm:
                        runningScanner = true;
                        break;

                    case ndScannerPathParm:
                        // Skips the dash and the separator: for "-path=C:\Data", 4 + 2 = 6 gives
                        // "C:\Data"; a bare "-path" throws, because 6 is past its length of 5.
                        scannerPath = CurArg.Substring(strCurArg.Length + 2);
                        break;

                    case ndScannerRecurseSubs:
                        recurseSubs = true;
                        break;                    
                    
                    // Accepted so that it does not mark the arguments invalid, but it sets
                    // nothing.
                    case watchFolders:
                        break;

                    case firstRunParm:
                        firstRun = true;
                        break;

                    case trayParm:
                        minimizeToTray = true;
                        break;
                    
                    default:
                        invalidArg = true;
                        break;
                }
            }
        }

        static int RunProgram()
        {
            // Scanner mode takes precedence over the window, and any invalid argument blocks both.
            if (runningScanner && !invalidArg)
            {
                try
                {
                    Console.WriteLine("Starting Scan..");
                    // File types come from CFFinder itself, not from qbFileTypes in this class.
                    CFFinder finder = new CFFinder(scannerPath, CFFinder.qbFileTypes, recurseSubs);
                    finder.FolderChange += new ScannerFolderChangeDelayedHandler(ScannerFolderChanged);

                    // A failed start is only logged; the exit code stays 0.
                    if (!finder.StartScanning())
                    {
                        Logger.WriteToLog("Error Starting scanning");
                    }
                }
                catch (Exception exception)
                {
                    try
                    {
                        Logger.WriteToLog(exception.ToString());
                        return ERR_PROG;
                    }
                    catch (Exception)
                    {
                        return ERR_LOG;
                    }
                }
            }
            else if (!invalidArg)
            {
                try
                {
                    // Blocks until the form closes, after which the method returns 0.
                    Application.Run(new MainForm(firstRun, minimizeToTray));
                }
                catch (Exception exception)
                {
                    try
                    {
                        Logger.WriteToLog(exception.ToString());
                        return ERR_PROG;
                    }
                    catch (Exception)
                    {
                        return ERR_LOG;
                    }
                }
            }
            else
            {
                try
                {
                    // Invalid arguments are only logged; the exit code is 0 unless logging fails.
                    Logger.WriteToLog("Invalid Arguments to program. ");
                }
                catch (Exception)
                {
                    return ERR_LOG;
                }
            }

            return 0; //Success
        }

        static void ScannerFolderChanged(object sender, string folderName)
        {
            Console.WriteLine(folderName);
        }

        public static string GetQBServerName()
        {
            return qbServerName;
        }

        public static string GetQBMonitorName()
        {
            return qbMonitorName;
        }

        public static string[] GetQBFileTypes()
        {
            return qbFileTypes;
        }
        
        public static string GetQBServiceName()
        {
            return "QuickBooks Database Server";
        }

        public static string GetName()
        {
            // Returns the first AssemblyTitleAttribute found and falls back to programName when
            // the assembly has none.
            foreach (Attribute attribute in Assembly.GetExecutingAssembly().GetCustomAttributes(true))
            {
                if (attribute.GetType().Equals(typeof(AssemblyTitleAttribute)))
                {
                    return ((AssemblyTitleAttribute)attribute).Title;
                }
            }

            return programName;
        }

        public static String GetVersion()
        {
            // Combines the minor part of ProductVersion with this assembly's build number.
            ProductVersion adminToolVersion = new ProductVersion();
            string buildVersion = Assembly.GetExecutingAssembly().GetName().Version.Build.ToString();
            return String.Format(QBDBSVRMGR_VERSION_FORMAT,
                                 adminToolVersion.Minor,
                                 buildVersion);
        }

        public static string GetUpdateURL()
        {
            return updateURL;
        }

        public static bool IsUserAdmin()
        {
            WindowsIdentity identity = WindowsIdentity.GetCurrent();
            WindowsPrincipal principal = new WindowsPrincipal(identity);
            // Under UAC, a non-elevated token is not reported as being in the Administrator role,
            // so this returns false until the process is elevated.
            if (principal.IsInRole(WindowsBuiltInRole.Administrator))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public static string GetSybaseVersion()
        {
            string sybaseVersion = UnknownVersion;
            try
            {
                // Processes under the first file name take priority, and the second name is only
                // checked when none is running.
                Process []processList = Process.GetProcessesByName(qbServerHostOnFileName);
                if (processList.Length == 0)
                {
                    Process []processList2 = Process.GetProcessesByName(qbServerHostOffFileName);
                    if (processList2.Length > 0)
                    {
                        sybaseVersion = GetProcessVersion(processList2);
                    }
                }
                else
                {
                    sybaseVersion = GetProcessVersion(processList);
                }
            }
            catch (Exception exception)
            {
                // Failures, such as denied access to another process's main module, are logged and
                // leave UnknownVersion as the result.
                Logger.WriteToLog(exception.ToString());
            }

            return sybaseVersion;
        }

        private static string GetProcessVersion(Process[] processList)
        {
            string sybaseVersion = UnknownVersion;
            // Every process is checked and the last one whose major file version matches wins; if
            // none matches, UnknownVersion is kept.
            foreach (Process p in processList)
            {
                if (p.MainModule.FileVersionInfo.FileMajorPart == LavaDBServerMajorVersion ||
                    p.MainModule.FileVersionInfo.FileMajorPart == CurrentDBServerMajorVersion)
                {
                    sybaseVersion = p.MainModule.FileVersionInfo.FileVersion;
                }
            }
            return sybaseVersion;
        }
        
    }
}
