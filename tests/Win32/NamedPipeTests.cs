/*
 * Tests the installer service's command pipe from outside through a Unix socket. A class fixture
 * starts the pipe server once, and each test subscribes to the service's static command event and
 * clears the executed command. Each test sends "Command|argument" text and checks both the text
 * answer and what the subscribers received.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using SupportLib.Services;
using Xunit;

namespace Tests.Win32
{
	/// <summary>
	/// Starts the installer service's pipe server once for the class and stops it at the end.
	/// </summary>
	public class InstallerServicePipe : IDisposable
	{
		public InstallerServicePipe()
		{
			InstallerService.Instance.Init();
		}

		public void Dispose()
		{
			// The server looks at the exit flag only between clients.
			InstallerService.Instance.Close();
			// This extra connection ends the server's wait for a client so that it reaches the
			// close request.
			NamedPipeTests.Connect().Close();
		}
	}

	public class NamedPipeTests : IClassFixture<InstallerServicePipe>, IDisposable
	{
		// \\.\pipe\WSInstPipe is served on this Unix socket by the stand-in.
		const string SocketPath = "/tmp/WSInstPipe";

		/// <summary>
		/// OnCommand sets this so a test can wait for a command with a timeout; the event resets
		/// itself after each successful wait.
		/// </summary>
		readonly AutoResetEvent received = new AutoResetEvent(false);
		ServiceCommandArgs last;

		public NamedPipeTests()
		{
			// The service is one shared instance, so the executed command is cleared on setup and
			// teardown; a leftover command would make "Close" answer "Busy".
			InstallerService.Instance.ExecutedCommand = InstallerServiceCommand.None;
			InstallerService.OnCommand += OnCommand;
		}

		public void Dispose()
		{
			InstallerService.OnCommand -= OnCommand;
			InstallerService.Instance.ExecutedCommand = InstallerServiceCommand.None;
		}

		void OnCommand(object sender, ServiceCommandArgs e)
		{
			last = e;
			received.Set();
		}

		internal static Socket Connect()
		{
			// The endpoint type is loaded by name from Mono.Posix at run time; passing true makes
			// a missing type throw instead of yielding null.
			var endPoint = (EndPoint)Activator.CreateInstance(Type.GetType("Mono.Unix.UnixEndPoint, Mono.Posix, Version=4.0.0.0, Culture=neutral, PublicKeyToken=0738eb9f132ed756", true), SocketPath);
			// This makes up to 51 attempts 100 ms apart, about five seconds, while the server is
			// not yet listening, then rethrows the last SocketException.
			for (var i = 0; ; i++)
			{
				var socket = new Socket(AddressFamily.Unix, SocketType.Stream, ProtocolType.Unspecified);
				try
				{
					socket.Connect(endPoint);
					socket.ReceiveTimeout = 5000;
					return socket;
				}
				catch (SocketException)
				{
					socket.Close();
					if (i == 50)
						throw;
					Thread.Sleep(100);
				}
			}
		}

		static string Send(Socket socket, string line)
		{
			socket.Send(Encoding.UTF8.GetBytes(line));
			var buffer = new byte[1024];
			// One Receive of at most 1024 bytes is taken as the whole answer.
			return Encoding.UTF8.GetString(buffer, 0, socket.Receive(buffer));
		}

		[Fact]
		public void CommandIsAnsweredAndHandedToSubscribersWithItsArgument()
		{
			using (var socket = Connect())
			{
				Assert.Equal("OK", Send(socket, "InsertPath|/opt/product"));
				Assert.True(received.WaitOne(5000));
				Assert.Equal(InstallerServiceCommand.InsertPath, last.Command);
				Assert.Equal("/opt/product", last.Argument);
			}
		}

		[Fact]
		public void CloseAnswersBusyWhileACommandRunsAndOkOnceItIsDone()
		{
			using (var socket = Connect())
			{
				Assert.Equal("OK", Send(socket, "WriteLicence"));
				Assert.True(received.WaitOne(5000));
				Assert.Null(last.Argument);
				Assert.Equal("Busy", Send(socket, "Close"));
				// Clearing the executed command stands for the running command having finished.
				InstallerService.Instance.ExecutedCommand = InstallerServiceCommand.None;
				Assert.Equal("OK", Send(socket, "Close"));
			}
		}

		[Fact]
		public void UnknownCommandChangesNothing()
		{
			using (var socket = Connect())
			{
				Assert.Equal("OK", Send(socket, "Reboot|now"));
				// Half a second with no event is taken to mean the unknown command was never
				// raised.
				Assert.False(received.WaitOne(500));
				Assert.Equal(InstallerServiceCommand.None, InstallerService.Instance.ExecutedCommand);
				Assert.Equal("OK", Send(socket, "Close"));
			}
		}

		[Fact]
		public void ServerTakesTheNextClientAfterOneHangsUp()
		{
			// This client hangs up without sending anything.
			Connect().Close();
			using (var socket = Connect())
			{
				Assert.Equal("OK", Send(socket, "Close"));
			}
		}
	}
}
