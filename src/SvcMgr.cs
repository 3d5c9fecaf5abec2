/*
 * Finds a Windows service by name on the local machine, reports whether it is running, resolves
 * the host's IP addresses, and starts, stops or restarts it with an optional wait. Start and stop
 * catch exceptions and return smReturnCodes values instead. The timeout is in seconds, and
 * int.MinValue means waiting without limit. RestartService combines the two and returns the start
 * result.
 */
using System;
using System.Windows.Forms;
using Intuit.SYBEVAN.DataHelper.CFScan;
using System.ServiceProcess;
using System.Net;

namespace Intuit.SYBEVAN.DataHelper.QBServerUtilityMgr
{
  class SvcMgr
  {
    public enum smReturnCodes
    {
      GeneralFailure = 0,
      Success = 1,
      Timeout = 2,
      NotAuthorized = 3,
      AlreadyStarted = 4,
      AlreadyStopped = 5,
    }

    public static bool isRunning(ServiceController service)
    {
      if (service != null)
      {
        // Compares the status name as a string, so pending states such as StartPending count as
        // not running.
        if (service.Status.ToString().Equals("Running"))
        {
          return true;
        }
      }
      return false;
    }

    public static ServiceController GetServiceControlObject(string serviceName)
    {
      // Service names are compared case-sensitively, and null is returned when none matches.
      ServiceController[] currentSvcs = ServiceController.GetServices(Environment.MachineName);

      foreach (ServiceController currentSvc in currentSvcs)
      {
        if (currentSvc.ServiceName.Equals(serviceName))
        {
          return currentSvc;
        }
      }
      return null;
    }


    public static string[] GetIpAddrs(ServiceController service)
    {
      IPHostEntry ipEntry = Dns.GetHostByName(service.MachineName);
      string[] ipAddrs = new string[ipEntry.AddressList.Length];
      int i = 0;
      foreach (IPAddress addr in ipEntry.AddressList)
      {
        ipAddrs[i] = addr.ToString();
        i++;
      }
      return ipAddrs;
    }

    public static smReturnCodes StartService(ServiceController service, int timeout)
    {
      // Only a Stopped service is started; paused or pending states return AlreadyStarted.
      if (ServiceControllerStatus.Stopped == service.Status)
      {
        try
        {
          service.Start();
          // int.MinValue waits indefinitely; any other value, such as 30, waits that many seconds.
          if (int.MinValue != timeout)
          {
            TimeSpan ts = TimeSpan.FromSeconds(timeout);
            service.WaitForStatus(ServiceControllerStatus.Running, ts);
          }
          else
          {
            service.WaitForStatus(ServiceControllerStatus.Running);
          }
          return smReturnCodes.Success;
        }
        catch (System.ServiceProcess.TimeoutException)
        {
          return smReturnCodes.Timeout;
        }
        catch (Exception)
        {
          return smReturnCodes.GeneralFailure;
        }
      }
      else
      {
        return smReturnCodes.AlreadyStarted;
      }
    }

    public static smReturnCodes StopService(ServiceController service, int timeout)
    {
      // CanStop is also false for a service that is already stopped, so that case returns
      // NotAuthorized too.
      if ((service.CanStop))
      {
        try
        {
          service.Stop();
          if (int.MinValue != timeout)
          {
            TimeSpan ts = TimeSpan.FromSeconds(timeout);
            service.WaitForStatus(ServiceControllerStatus.Stopped, ts);
          }
          else
          {
            service.WaitForStatus(ServiceControllerStatus.Stopped);
          }
          return smReturnCodes.Success;
        }
        catch (System.ServiceProcess.TimeoutException)
        {
          return smReturnCodes.Timeout;
        }
        catch (Exception)
        {
          return smReturnCodes.GeneralFailure;
        }
      }
      else
      {
        return smReturnCodes.NotAuthorized;
      }
    }

    public static smReturnCodes RestartService(ServiceController service, int timeout)
    {
      if (service.Status != ServiceControllerStatus.Stopped)
      {
        // The stop result is discarded; only the state afterwards decides the next step.
        StopService(service, timeout);
      }

      // If the service still reports Running after the stop attempt, GeneralFailure is returned.
      if (service.Status != ServiceControllerStatus.Running)
      {
        return StartService(service, timeout);
      }
      return smReturnCodes.GeneralFailure;
    }
  }
}
