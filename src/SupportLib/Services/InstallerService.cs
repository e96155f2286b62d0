/*
 * A singleton that listens on a local Windows named pipe on a background thread, reads text
 * commands of the form "name|argument" and hands each one to subscribers of the static OnCommand
 * event on a new thread. Init starts the listener, and Close or EndWork set a shared static flag
 * that stops it. ExecutedCommand records the last dispatched command. A "Close" request is
 * answered "Busy" while ExecutedCommand is not None, otherwise "OK". Every other message is
 * answered "OK" after dispatch, even when it names no known command.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Threading;
using InstInterface;

namespace SupportLib.Services {
  public class InstallerService {

    private static InstallerService instance;

    public static InstallerService Instance {
      // Created on first access; the private constructor makes this the only way to get an
      // instance.
      get { return instance ?? (instance = new InstallerService()); }
    }

    public InstallerServiceCommand ExecutedCommand { get; set; }
    public bool LicenseReceived { get; set; }

#region Pipe

    /// <summary>
    /// Shared by the listener thread and Close. It is checked only at the top of the outer loop, so
    /// setting it takes effect once the current client's read loop ends.
    /// </summary>
    private static bool Exit;

    /// <summary>
    /// PIPE_WAIT is blocking mode, so ConnectNamedPipe and ReadFile wait until a client or data
    /// arrives.
    /// </summary>
    private const uint PIPE_ACCESS_DUPLEX = 0x00000003, PIPE_WAIT = 0x00000000;
    /// <summary>
    /// Returned when a client connected before ConnectNamedPipe was called; the listener treats
    /// this as success.
    /// </summary>
    const uint ERROR_PIPE_CONNECTED = 535;
    const uint ERROR_IO_PENDING = 997;
    static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);

    [DllImport("kernel32.dll", SetLastError=true)]
                                static extern IntPtr CreateNamedPipe(string lpName, uint dwOpenMode, uint dwPipeMode,
                                  uint nMaxInstances, uint nOutBufferSize, uint nInBufferSize, uint nDefaultTimeOut, IntPtr lpSecurityAttributes);
    [DllImport("kernel32.dll", SetLastError=true)] [return: MarshalAs(UnmanagedType.Bool)]
                                static extern bool ConnectNamedPipe(IntPtr hNamedPipe, IntPtr lpOverlapped);
    [DllImport("kernel32.dll", SetLastError=true)] [return: MarshalAs(UnmanagedType.Bool)]
                                static extern bool ReadFile(IntPtr hFile, byte[] lpBuffer, uint nNumberOfBytesToRead, ref uint lpNumberOfBytesRead, IntPtr lpOverlapped);
    [DllImport("kernel32.dll", SetLastError=true)] [return: MarshalAs(UnmanagedType.Bool)]
                                static extern bool WriteFile(IntPtr hFile, byte[] lpBuffer, uint nNumberOfBytesToWrite, ref uint lpNumberOfBytesWritten, IntPtr lpOverlapped);
    [DllImport("kernel32.dll", SetLastError=true)][return: MarshalAs(UnmanagedType.Bool)]
                                static extern bool FlushFileBuffers(IntPtr hFile);
    [DllImport("kernel32.dll", SetLastError=true)] [return: MarshalAs(UnmanagedType.Bool)]
                                static extern bool DisconnectNamedPipe(IntPtr hNamedPipe);
    [DllImport("kernel32.dll", SetLastError=true)]
                                static extern uint GetLastError();
    [DllImport("kernel32.dll", SetLastError=true)] [return: MarshalAs(UnmanagedType.Bool)]
                                static extern bool CloseHandle(IntPtr hObject);


#endregion

    public static event EventHandler<ServiceCommandArgs> OnCommand;
    void RaiseOnCommand(ServiceCommandArgs e) {
      if (OnCommand != null) OnCommand(this, e);
    }

    private InstallerService() {
      // None means no command is in progress, which is what lets a "Close" request get "OK".
      this.ExecutedCommand = InstallerServiceCommand.None;
      LicenseReceived = false;
    }

    public void Init() {
      var t = new Thread(ListenPipe);
      // The thread may stay blocked waiting for a client or data after Close; it keeps no process alive.
      t.IsBackground = true;
      t.Start();
    }

    public void Close() {
      Exit = true;
    }

    /// <summary>
    /// Stores the command and stops the listener, which then answers later "Close" requests "Busy"
    /// unless the command is None.
    /// </summary>
    public void EndWork(InstallerServiceCommand command) {
      ExecutedCommand = command;
      Close();
    }
    static void ListenPipe() {
      var bytesRead = 0U;
      string line = null;
      var pipe = INVALID_HANDLE_VALUE;
      try {
        var pipeName = "\\\\.\\\\pipe\\\\WSInstPipe" ;
        // Each ReadFile call takes at most 1024 bytes and treats them as one whole message.
        var buffer = new byte[1024];
        // Allows a single pipe instance with 16384-byte buffers, the default timeout and default
        // security.
        pipe = CreateNamedPipe(pipeName, 
                                   PIPE_ACCESS_DUPLEX, 
                                   PIPE_WAIT,
                                   1, 16384, 16384,
                                   0, IntPtr.Zero);
        // Resetting the flag here means a Close call made before the thread reaches this line has
        // no effect.
        Exit = false;
        while(pipe != INVALID_HANDLE_VALUE && !Exit) {
          if(!ConnectNamedPipe(pipe, IntPtr.Zero))
            if(GetLastError() != ERROR_PIPE_CONNECTED) {
              // On any other connect error, the pipe is disconnected and the loop retries unless
              // Exit is set.
              DisconnectNamedPipe(pipe);
              continue;
            }
          bytesRead = 0U;
          // Reads message after message until ReadFile fails, for example when the client closes
          // its end. Control then returns to the outer loop.
          while (ReadFile(pipe, buffer, (uint)buffer.Length, ref bytesRead, IntPtr.Zero)) {
            line = Encoding.Default.GetString(buffer, 0, (int)bytesRead);
            // Splitting "Install|abc" gives command "Install" and argument "abc". "|Next" gives
            // just "Next". "Next|a|b" has three parts, so its argument is null.
            var parts = line.Split(new[] { "|" }, StringSplitOptions.RemoveEmptyEntries);
            if(parts.Length == 0) {
              Logger.WriteW(string.Format("Empty pipe command: {0}", line));
              continue;
            }
            var command = parts[0];
            var argument = parts.Length == 2 ? parts[1] : null;
            Logger.Write(string.Format("Pipe command received: {0}", command), Logger.MessageStatus.Error);
            // A "Close" request only gets a status reply and is never dispatched.
            if(command == "Close") {
              var answer = "OK";
              if(InstallerService.Instance.ExecutedCommand != InstallerServiceCommand.None) {
                answer = "Busy";
                Logger.Write(string.Format("Command {0} is still executing", InstallerService.Instance.ExecutedCommand), Logger.MessageStatus.Error);
              }
              WriteDataToPipe(pipe, answer);
              continue;
            }
            InstallerService.Instance.ExecuteCommand(command, argument);
            Logger.Write(string.Format("Pipe command passed: {0}", command), Logger.MessageStatus.Error);
            // The reply does not wait for event handlers and is sent even if parsing failed.
            WriteDataToPipe(pipe, "OK");
          }
        }
        if(pipe != INVALID_HANDLE_VALUE)
          DisconnectNamedPipe(pipe);
      } catch (Exception e) {
        Logger.WriteE(string.Format("Error in executed command pipe thread: \n{0}", e));
      }
      // Placed outside the try so the handle is also closed after an exception.
      if(pipe != INVALID_HANDLE_VALUE)
        CloseHandle(pipe);
    }

    static void WriteDataToPipe(IntPtr pipe, string s) {
      var bytesWritten = 0U;
      // The reply goes out as raw bytes in the system default code page, with no length prefix or
      // terminator.
      byte[] dataToWrite = Encoding.Default.GetBytes(s.ToCharArray());

      if (!WriteFile(pipe, dataToWrite, (uint)dataToWrite.Length, ref bytesWritten, IntPtr.Zero)) {
        var error = GetLastError();
        // ERROR_IO_PENDING is ignored. Other codes are only logged as warnings and are not
        // retried.
        if (error != ERROR_IO_PENDING)
          Logger.WriteW(string.Format("WriteFile err: {0}", error));
      }
      if (!FlushFileBuffers(pipe)) {
        var error = GetLastError();
        if (error != ERROR_IO_PENDING)
          Logger.WriteW(string.Format("FlushFileBuffers err: {0}", error));
      }
    }
    private bool TryParseCommand(string value, bool ignoreCase, out InstallerServiceCommand command) {
      // Assigned before parsing because an out parameter must be set on the failure path too.
      command = InstallerServiceCommand.Next;
      try {
        // Enum.Parse also accepts numeric strings, such as "7", even when no member has that
        // value.
        command = (InstallerServiceCommand)Enum.Parse(typeof(InstallerServiceCommand), value, ignoreCase);
        return true;
      } catch (Exception) {
        return false;
      }
    }
    public void ExecuteCommand(string command, string argument = null) {
      try {
        InstallerServiceCommand parsedCommand;
        if (!TryParseCommand(command, true, out parsedCommand)) {
          Logger.WriteE(string.Format("Unknown command: {0}", command));
          return;
        }
        ExecutedCommand = parsedCommand;
        // Runs each event on its own thread so handlers never block the pipe listener.
        new Thread(() => {
            var e = new ServiceCommandArgs(parsedCommand, argument);
            RaiseOnCommand(e);
          }).Start();
      } catch (Exception ex) {
        Logger.WriteE(string.Format("Can't execute command {0}: {1}", command, ex));
      }
    }
  }
  public partial class ServiceCommandArgs : EventArgs {
    public InstallerServiceCommand Command { get; private set; }
    public string Argument { get; private set; }
  }

}
