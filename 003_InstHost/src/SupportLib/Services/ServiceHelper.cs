using System;
using System.IO.Pipes;
using System.Text;
using InstInterface;

namespace SupportLib.Services {
  /// <summary>
  /// Client side of a service's command pipe: writes the command name the way InstallerService reads it.
  /// </summary>
  public static class ServiceHelper {
    public static void SendNotificationToService(string serviceName, InstallerServiceCommand command) {
      try {
        using (var pipe = new NamedPipeClientStream(".", serviceName, PipeDirection.InOut)) {
          pipe.Connect(1000);
          var data = Encoding.Default.GetBytes(command.ToString());
          pipe.Write(data, 0, data.Length);
          pipe.Flush();
        }
      } catch (Exception ex) {
        Logger.WriteW(string.Format("Cannot notify service {0}: {1}", serviceName, ex.Message));
      }
    }
  }
}
