/*
 * Builds the arguments of one installer service command from the command and its text argument.
 */
namespace SupportLib.Services {
  public partial class ServiceCommandArgs {
    public ServiceCommandArgs(InstallerServiceCommand command, string argument) {
      Command = command;
      Argument = argument;
    }
  }
}
