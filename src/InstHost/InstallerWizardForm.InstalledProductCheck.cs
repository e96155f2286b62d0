/*
 * Runs a check of the installed product and shows its progress in the wizard.
 * DoTestInstalledProductThread runs the product's Install.exe silently and hidden, waits for its
 * exit code and retries once after re-adding registry values. WatchTestProgress polls the shared
 * _testingState field: while it is Started, the bar fills toward 90% over 300 seconds, and when it
 * is Finished, the bar runs on to 100%. Both methods reach the UI only through
 * UpdateCheckProgressBar and SetCheckState, which marshal onto the form's thread with Invoke.
 */
namespace InstHost
{
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Principal;
using System.Threading;
using System.Windows.Forms;
using DevExpress.Utils;
using InstInterface;
using DevExpress.XtraWizard;
using DevExpress.XtraEditors;
using System.Resources;
using Microsoft.Win32;
public partial class InstallerWizardForm : XtraForm, IProductInstallInstructionProcessor
{
[MethodImpl(MethodImplOptions.NoInlining)]
private void WatchTestProgress()
{
// Loops until the test reaches its timeout or Finished, polling every 100 ms while waiting.
int step;
int progress = 0;
int lastProgress;
DateTime startedAt = default(DateTime);
while (true)
{
switch (_testingState)
{
case InstallerWizardForm.TestingStateEnum.NotStarted:
Thread.Sleep(100);
continue;
case InstallerWizardForm.TestingStateEnum.Started:
// The first pass only records the start time and loops again at once without sleeping, so elapsed
// time counts from here.
if (startedAt == default(DateTime))
{
startedAt = DateTime.Now;
continue;
}
TimeSpan elapsed = DateTime.Now - startedAt;
// Time is capped at 300 s, so progress goes linearly from 0 to 90; for example, after 150 s it is
// 90 * 150 / 300 = 45.
progress = (int)(90d * Math.Min(elapsed.TotalSeconds, 300d) / 300d);
UpdateCheckProgressBar(progress);
Thread.Sleep(100);
// Progress equals 90 only once 300 s have passed, so everything below is the timeout path.
if (progress != 90)
{
continue;
}
// Timeout: stops _workThread and kills any process with that name, ignoring errors from either
// step.
try
{
_workThread.Abort();
Process process = DotNet4Replacement.Linq.ToList<Process>(Process.GetProcesses()).Find(item => !string.IsNullOrEmpty(item.ProcessName) && item.ProcessName.ToLower() == "gallanomcs_setup");
if (process != null)
{
process.Kill();
}
}
catch (Exception)
{
}
SetCheckState("Проверка программы", false, "");
// Setting Finished before returning means this loop never runs its Finished animation, so the bar
// stays at 90.
_testingState = InstallerWizardForm.TestingStateEnum.Finished;
Thread.Sleep(2000);
SetCheckState("Проверка программы", true, string.Concat("Процесс останова программы истекает ", 300, " секунд."));
return;
case InstallerWizardForm.TestingStateEnum.Finished:
lastProgress = progress;
// Animates in 21 steps from the last value to 100; for example, from 45, step 10 gives 45 +
// (int)(10 * 55 / 20) = 72.
for (step = 0; step <= 20; step++)
{
progress = lastProgress + (int)(step * (100 - lastProgress) / 20d);
UpdateCheckProgressBar(progress);
Thread.Sleep(50);
}
return;
}
}
}
[MethodImpl(MethodImplOptions.NoInlining)]
public void DoTestInstalledProductThread()
{
SetCheckState("Запуск программы.", false, "");
// Starts the progress timer in WatchTestProgress.
_testingState = InstallerWizardForm.TestingStateEnum.Started;
string productPath = _currentProduct.InstallProductPath + "\\";
string hostInstallerPath = Application.StartupPath + "\\Install.exe";
// Removes the registry values for the product's executables before the first run.
UnregisterProcessIcon();
SetCheckState("Программа запущена, ожидание признака запуска.", false, "");
int exitCode = ProcRun(productPath, hostInstallerPath, true);
if (exitCode == 0)
{
SetCheckState("Признак запуска установленной программы создан.", false, "");
_testingState = InstallerWizardForm.TestingStateEnum.Finished;
Thread.Sleep(5000);
SetCheckState("Признак запуска установленной программы создан.", true, "");
return;
}
// Positive codes return with the state still Started, so the watcher keeps going until its
// 300-second timeout.
if (exitCode >= 0)
{
return;
}
SetCheckState("Проверка создания признака запуска.", false, "");
// A negative first code re-adds the registry values and runs the same command again.
RegisterProcessIcon();
int retryCode = ProcRun(productPath, hostInstallerPath, true);
if (retryCode == 0)
{
SetCheckState("Признак запуска установленной программы создан.", false, "");
_testingState = InstallerWizardForm.TestingStateEnum.Finished;
Thread.Sleep(5000);
SetCheckState("Признак запуска установленной программы создан.", true, "");
}
// For a retry code of -1, the message depends on whether the first code was -100.
if (retryCode == -1)
{
if (exitCode == -100)
{
UnregisterProcessIcon();
SetCheckState("Проверка программы", false, "");
_testingState = InstallerWizardForm.TestingStateEnum.Finished;
Thread.Sleep(2000);
SetCheckState("Проверка программы", true, "Произошла ошибка при создании признака запуска.");
}
else
{
SetCheckState("Проверка программы", false, "");
_testingState = InstallerWizardForm.TestingStateEnum.Finished;
Thread.Sleep(2000);
SetCheckState("Проверка программы", true, "Признак запуска установленной программы не создан.");
}
}
// Only -100 falls through; retry codes other than 0, -1 and -100 leave the state as Started.
if (retryCode != -100)
{
return;
}
SetCheckState("Проверка программы", false, "");
_testingState = InstallerWizardForm.TestingStateEnum.Finished;
Thread.Sleep(2000);
SetCheckState("Проверка программы", true, "Произошла ошибка при создании признака запуска.");
}
[MethodImpl(MethodImplOptions.NoInlining)]
private void UpdateCheckProgressBar(int progress)
{
if (base.InvokeRequired)
{
Invoke(new MethodInvoker(() => UpdateCheckProgressBar(progress)));
return;
}
// Clamps the value to the 0–100 range before it is assigned to the control.
if (progress < 0)
{
progress = 0;
}
if (progress > 100)
{
progress = 100;
}
testInstalledSoftwareControl.Progress = progress;
}
[MethodImpl(MethodImplOptions.NoInlining)]
private void SetCheckState(string state, bool done = false, string errorText = "")
{
if (base.InvokeRequired)
{
Invoke(new MethodInvoker(() => SetCheckState(state, done, errorText)));
return;
}
testInstalledSoftwareControl.OperationText = state;
InstInterface.Logger.Write("Состояние проверки: " + state);
// Calls that are not final only update the text and the log; final calls also move the wizard to
// another page.
if (!done)
{
return;
}
// Any non-empty error text shows a message box and jumps to the completion page instead of the
// next page.
if (errorText != "")
{
InstInterface.Logger.Write("Ошибка проверки: " + errorText);
XtraMessageBox.Show("Ошибка: " + errorText, "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Hand);
WizControl.SelectedPage = completionWizardPage1;
return;
}
WizControl.SelectedPage = GetRunAfterPage();
}
[MethodImpl(MethodImplOptions.NoInlining)]
private static int ProcRun(string filePath, string arguments, bool startHidden = false)
{
int result = 0;
// Always starts filePath + "Install.exe" with the /silent argument; the arguments parameter is not
// used in building the command.
var startInfo = new ProcessStartInfo(filePath + "Install.exe", "/silent");
if (startHidden)
{
startInfo.WindowStyle = ProcessWindowStyle.Hidden;
startInfo.CreateNoWindow = true;
}
using (Process process = Process.Start(startInfo))
{
// Blocks until the child exits and returns its exit code.
process.WaitForExit();
result = process.ExitCode;
}
return result;
}
[MethodImpl(MethodImplOptions.NoInlining)]
private void UnregisterProcessIcon()
{
string productName = _currentProduct.ProductDescription.Name;
string productPath = _currentProduct.InstallProductPath + "\\";
string uninstallerPath = productPath + "unins000.exe";
string installerPath = productPath + "Install.exe";
// "Gallano" gets no registry changes; "disable_button" touches only the uninstaller; every
// other name handles both the uninstaller and Install.exe.
if (productName != "Gallano" && productName != "disable_button")
{
InstInterface.Logger.Write("Remove icons from registry source");
ClearExcludedApps(uninstallerPath);
ClearExcludedApps(installerPath);
}
if (productName == "disable_button")
{
InstInterface.Logger.Write("Попытка удаления иконок из продукта");
ClearExcludedApps(uninstallerPath);
}
}
[MethodImpl(MethodImplOptions.NoInlining)]
private void RegisterProcessIcon()
{
string productName = _currentProduct.ProductDescription.Name;
string productPath = _currentProduct.InstallProductPath + "\\";
string uninstallerPath = productPath + "unins000.exe";
string installerPath = productPath + "Install.exe";
string setupPath = productPath + "Setup.exe";
// For every name except these two, it adds values for the uninstaller and Install.exe and removes
// the value for Setup.exe.
if (productName != "Gallano" && productName != "disable_button")
{
InstInterface.Logger.Write("Добавление иконок для продукта");
SetIconToRegistry(uninstallerPath);
SetIconToRegistry(installerPath);
ClearExcludedApps(setupPath);
}
if (productName == "disable_button")
{
InstInterface.Logger.Write("Добавление иконок для деинсталлятора");
SetIconToRegistry(uninstallerPath);
}
}
[MethodImpl(MethodImplOptions.NoInlining)]
private void SetIconToRegistry(string appPath)
{
if (string.IsNullOrEmpty(appPath))
{
return;
}
try
{
var osMinimalVersion = new Version(6, 1, 7600);
// Does nothing on Windows versions earlier than 6.1.7600.
if (Environment.OSVersion.Version.CompareTo(osMinimalVersion) < 0)
{
return;
}
// Turns "##" in the path into backslashes before the path is used as a value name.
appPath = appPath.Replace("##", "\\");
// CreateSubKey opens the key under HKEY_CURRENT_USER, creating it if needed; the value name is the
// path, and its data is "0".
Microsoft.Win32.RegistryKey registryKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\App Paths");
try
{
if (registryKey != null)
{
registryKey.SetValue(appPath, "0");
}
}
finally
{
if (registryKey != null)
{
registryKey.Dispose();
}
}
InstInterface.Logger.Write(string.Concat("Добавлен ", appPath, " в раздел Windows Firewall - \"Приложения, которым разрешена работа через брандмауэр\""));
}
catch (Exception ex)
{
InstInterface.Logger.Write("Ошибка регистрации программы в брандмауэре:" + ex, InstInterface.Logger.MessageStatus.Error);
}
}
[MethodImpl(MethodImplOptions.NoInlining)]
private void ClearExcludedApps(string appPath)
{
if (string.IsNullOrEmpty(appPath))
{
return;
}
try
{
var osMinimalVersion = new Version(6, 1, 7600);
if (Environment.OSVersion.Version.CompareTo(osMinimalVersion) < 0)
{
return;
}
appPath = appPath.Replace("##", "\\");
string outcome = "Исключение не существует, нечего чистить";
// Opens the key for writing; if it is missing, the result is null and only the default outcome
// text is logged.
Microsoft.Win32.RegistryKey registryKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\App Paths", true);
try
{
if (registryKey != null)
{
// A value is deleted only if its name matches the path exactly.
if (DotNet4Replacement.Linq.Contains<string>(registryKey.GetValueNames(), appPath))
{
registryKey.DeleteValue(appPath);
}
else
{
outcome = "Исключение из IUz не существует";
}
}
}
finally
{
if (registryKey != null)
{
registryKey.Dispose();
}
}
InstInterface.Logger.Write(string.Concat("Очищено исключение &", appPath, "Раздеел реестра: ", outcome));
}
catch (Exception ex)
{
InstInterface.Logger.Write("Ошибка чистки исключений в брандмауэре:" + ex, InstInterface.Logger.MessageStatus.Error);
}
}
}
}
