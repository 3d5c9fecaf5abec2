// Stand-in for System.ServiceProcess, the Windows Service Control Manager, which Mono
// does not provide on Linux. Compiled only when not building on Windows.
// Each service is a file in the folder named by the environment variable QB_SERVICES_DIR:
// the file is named after the service and holds its status word (Running or Stopped).
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace System.ServiceProcess
{
    public enum ServiceControllerStatus
    {
        Stopped = 1,
        StartPending = 2,
        StopPending = 3,
        Running = 4,
        ContinuePending = 5,
        PausePending = 6,
        Paused = 7,
    }

    public class TimeoutException : SystemException
    {
        public TimeoutException(string message) : base(message)
        {
        }
    }

    public class ServiceController
    {
        private readonly string serviceName;
        private readonly string machineName;
        private readonly string statusFile;

        private ServiceController(string serviceName, string machineName, string statusFile)
        {
            this.serviceName = serviceName;
            this.machineName = machineName;
            this.statusFile = statusFile;
        }

        public static ServiceController[] GetServices(string machineName)
        {
            string folder = Environment.GetEnvironmentVariable("QB_SERVICES_DIR");
            if (folder == null || !Directory.Exists(folder))
            {
                return new ServiceController[0];
            }

            string[] files = Directory.GetFiles(folder);
            ServiceController[] services = new ServiceController[files.Length];
            for (int i = 0; i < files.Length; i++)
            {
                services[i] = new ServiceController(Path.GetFileName(files[i]), machineName, files[i]);
            }
            return services;
        }

        public string ServiceName
        {
            get { return serviceName; }
        }

        public string MachineName
        {
            get { return machineName; }
        }

        // Read from the service's file each time, so Refresh has nothing to do.
        public ServiceControllerStatus Status
        {
            get { return (ServiceControllerStatus)Enum.Parse(typeof(ServiceControllerStatus), File.ReadAllText(statusFile).Trim()); }
        }

        public bool CanStop
        {
            get { return Status == ServiceControllerStatus.Running; }
        }

        public void Refresh()
        {
        }

        public void Start()
        {
            File.WriteAllText(statusFile, ServiceControllerStatus.Running.ToString());
        }

        public void Stop()
        {
            File.WriteAllText(statusFile, ServiceControllerStatus.Stopped.ToString());
        }

        public void WaitForStatus(ServiceControllerStatus desiredStatus)
        {
            WaitForStatus(desiredStatus, TimeSpan.MaxValue);
        }

        public void WaitForStatus(ServiceControllerStatus desiredStatus, TimeSpan timeout)
        {
            Stopwatch waited = Stopwatch.StartNew();
            while (Status != desiredStatus)
            {
                if (waited.Elapsed > timeout)
                {
                    throw new TimeoutException("Time out has expired and the operation has not been completed.");
                }
                Thread.Sleep(250);
            }
        }
    }
}
