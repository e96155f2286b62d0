/*
 * Static adapters that take untyped object arguments, cast them to a concrete wizard, installer,
 * page-control, system or layout type, and forward a single property read or write or a single
 * method call. Nothing here keeps state or needs the helpers called in any order; the ordering
 * rules are those of the wrapped types, such as starting a thread once or pairing BeginInit with
 * EndInit. A reference of the wrong type makes the cast throw InvalidCastException, a null target
 * makes the member access throw NullReferenceException, and a null string argument passes through
 * unchanged as null.
 */
using System;
using System.Web;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using DevExpress.Utils;
using DevExpress.LookAndFeel;
using DevExpress.XtraEditors;
using DevExpress.XtraWizard;
using System.Threading;
using System.Diagnostics;
using Microsoft.Win32;


namespace InstHost
{
	public partial class InstallerWizardForm : XtraForm, InstInterface.IProductInstallInstructionProcessor
	{
        #region Wizard helpers

        /// <summary>
        /// Writing true into Cancel of the page-changing event arguments stops the page switch that
        /// event announces, so the wizard stays on its current page; false lets the switch go
        /// ahead.
        /// </summary>
        internal static void SetPageChangingCancel(object args, bool cancel)
        {
            ((WizardPageChangingEventArgs)args).Cancel = cancel;
        }

        internal static void SetSelectedPage(object wizard, object page)
        {
            ((WizardControl)wizard).SelectedPage = (BaseWizardPage)page;
        }

        internal static void SetAnimationInterval(object wizard, int interval)
        {
            ((WizardControl)wizard).AnimationInterval = interval;
        }

        internal static void SetCancelText(object wizard, object text)
        {
            ((WizardControl)wizard).CancelText = (string)text;
        }

        internal static void SetFinishText(object wizard, object text)
        {
            ((WizardControl)wizard).FinishText = (string)text;
        }

        internal static void SetNextText(object wizard, object text)
        {
            ((WizardControl)wizard).NextText = (string)text;
        }

        internal static void SetPreviousText(object wizard, object text)
        {
            ((WizardControl)wizard).PreviousText = (string)text;
        }

        internal static void SetWizardLocation(object wizard, Point location)
        {
            ((WizardControl)wizard).Location = location;
        }

        internal static void SetWizardSize(object wizard, Size size)
        {
            ((WizardControl)wizard).Size = size;
        }

        /// <summary>
        /// Returns the wizard's own page collection object rather than a new list, so pages passed
        /// to AddWizardPages with this result are added to the wizard itself.
        /// </summary>
        internal static object GetWizardPages(object wizard)
        {
            return ((WizardControl)wizard).Pages;
        }

        /// <summary>
        /// The cast needs an actual array whose element type is BaseWizardPage or a subclass (array
        /// covariance lets a WelcomeWizardPage[] through); an object[] or a List fails the cast
        /// even if it holds pages.
        /// </summary>
        internal static void AddWizardPages(object pages, object newPages)
        {
            ((WizardPageCollection)pages).AddRange((BaseWizardPage[])newPages);
        }

        internal static void SetPageVisible(object page, bool visible)
        {
            ((BaseWizardPage)page).Visible = visible;
        }

        internal static void SetIntroductionText(object page, object text)
        {
            ((WelcomeWizardPage)page).IntroductionText = (string)text;
        }

        #endregion

        #region Instruction helpers

        internal static object GetInstructionCustomParam(object instruction, object name)
        {
            return ((InstInterface.IProductInstallInstruction)instruction).GetCustomParam((string)name);
        }

        /// <summary>
        /// The three count helpers cast to the exact List&lt;T&gt; type, so any other collection
        /// type, even one holding the same items, throws InvalidCastException, and a null list
        /// throws on Count.
        /// </summary>
        internal static int GetRequirementsCount(object requirements)
        {
            return ((List<InstInterface.Requirements.ProductRequirement>)requirements).Count;
        }

        internal static int GetInstructionsCount(object instructions)
        {
            return ((List<InstInterface.IProductInstallInstruction>)instructions).Count;
        }

        internal static int GetShortcutsCount(object shortcuts)
        {
            return ((List<InstInterface.ProductShortcut>)shortcuts).Count;
        }

        /// <summary>
        /// This and the next helper only copy the flag onto the instruction; what the flags change
        /// during uninstall is decided by the instruction's own code.
        /// </summary>
        internal static void SetDeleteFromProgramFiles(object instruction, bool value)
        {
            ((InstInterface.IProductInstallInstruction)instruction).UninstallIsDeleteFromProgramFiles = value;
        }

        internal static void SetDeleteFromAppData(object instruction, bool value)
        {
            ((InstInterface.IProductInstallInstruction)instruction).UninstallIsDeleteFromAppData = value;
        }

        internal static object GetRunAfterProcess(object instruction)
        {
            return ((InstInterface.IProductInstallInstruction)instruction).GetRunAfterProcess();
        }

        internal static object GetInstructionProcessor(object instruction)
        {
            return ((InstInterface.IProductInstallInstruction)instruction).InstructionProcessor;
        }

        internal static object GetProcessorInstallPath(object processor)
        {
            return ((InstInterface.IProductInstallInstructionProcessor)processor).InstallPath;
        }

        #endregion

        #region Page control helpers

        /// <summary>
        /// These page-control helpers act on project controls (support, shortcuts, uninstall
        /// details, file operations, run-after, requirements and test pages); each forwards its
        /// value or call unchanged, and any checking of ranges or state is left to the control.
        /// </summary>
        internal static object GetSupportProductLicense(object supportControl)
        {
            return ((SupportLib.MainSupportControl)supportControl).ProductLicense;
        }

        internal static void InitSupportControl(object supportControl, object instruction, bool flag)
        {
            ((SupportLib.MainSupportControl)supportControl).Init((InstInterface.IProductInstallInstruction)instruction, flag);
        }

        internal static void SetSupportHeaderText(object supportControl, object text)
        {
            ((SupportLib.MainSupportControl)supportControl).HeaderText = (string)text;
        }

        internal static void SetSupportOperationText(object supportControl, object text)
        {
            ((SupportLib.MainSupportControl)supportControl).OperationText = (string)text;
        }

        internal static void SetLicenseReceivedHandler(object supportControl, object handler)
        {
            ((SupportLib.MainSupportControl)supportControl).LicenseReceived = (DotNet4Replacement.Action)handler;
        }

        internal static void CreateSelectedShortcuts(object shortcutsControl)
        {
            ((ShortcutsControl)shortcutsControl).CreateSelectedShortcuts();
        }

        internal static void SetShortcutsHeader(object shortcutsControl, object header)
        {
            ((ShortcutsControl)shortcutsControl).HeaderText = (string)header;
        }

        internal static void ShowShortcuts(object shortcutsControl)
        {
            ((ShortcutsControl)shortcutsControl).ShowShortcuts();
        }

        internal static void SetShortcutsProduct(object shortcutsControl, object product)
        {
            ((ShortcutsControl)shortcutsControl).InstalledProduct = (InstInterface.IProductInstallInstruction)product;
        }

        /// <summary>
        /// The uninstall-details setters and getters below pair up with SetDeleteFromProgramFiles
        /// and SetDeleteFromAppData, so a choice read from the control can be copied onto the
        /// instruction.
        /// </summary>
        internal static void SetUninstallProgramFiles(object detailsControl, bool value)
        {
            ((UninstalDetailsControl)detailsControl).ProgramFiles = value;
        }

        internal static void SetUninstallAppData(object detailsControl, bool value)
        {
            ((UninstalDetailsControl)detailsControl).AppData = value;
        }

        internal static bool GetUninstallProgramFiles(object detailsControl)
        {
            return ((UninstalDetailsControl)detailsControl).ProgramFiles;
        }

        internal static bool GetUninstallAppData(object detailsControl)
        {
            return ((UninstalDetailsControl)detailsControl).AppData;
        }

        internal static void SetFilesOperationsProgress(object filesControl, int value)
        {
            ((FilesOperationsControl)filesControl).ProgressPercent = value;
        }

        internal static void SetFilesOperationsHeaderText(object filesControl, object text)
        {
            ((FilesOperationsControl)filesControl).HeaderText = (string)text;
        }

        internal static void SetFilesOperationsOperationText(object filesControl, object text)
        {
            ((FilesOperationsControl)filesControl).OperationText = (string)text;
        }

        internal static void SetRunAfterProduct(object runAfterControl, object product)
        {
            ((RunAfterControl)runAfterControl).InstalledProduct = (InstInterface.IProductInstallInstruction)product;
        }

        internal static void ShowRunAfterList(object runAfterControl)
        {
            ((RunAfterControl)runAfterControl).ShowList();
        }

        internal static void SetNeedReboot(object requirementsControl, bool value)
        {
            ((RequirementsControl)requirementsControl).NeedReboot = value;
        }

        internal static void SetTestShowQuestion(object testControl, bool value)
        {
            ((TestInstalledSoftwareControl)testControl).IsShowQuestion = value;
        }

        internal static void SetTestProgress(object testControl, int value)
        {
            ((TestInstalledSoftwareControl)testControl).Progress = value;
        }

        internal static void SetTestOperationText(object testControl, object text)
        {
            ((TestInstalledSoftwareControl)testControl).OperationText = (string)text;
        }

        internal static void SetTestHeaderText(object testControl, object text)
        {
            ((TestInstalledSoftwareControl)testControl).HeaderText = (string)text;
        }

        #endregion

        #region System helpers

        internal static object GetExceptionMessage(object exception)
        {
            return ((Exception)exception).Message;
        }

        /// <summary>
        /// Uses the two-argument string.Format, so the format may refer only to {0} and {1}; a
        /// higher index throws FormatException. For example "{0} of {1}" with 3 and 10 gives "3 of
        /// 10", and a null argument formats as an empty string.
        /// </summary>
        internal static object FormatString(object format, object arg0, object arg1)
        {
            return string.Format((string)format, arg0, arg1);
        }

        /// <summary>
        /// The argument must be an object[]; null elements are added as empty strings and the
        /// others through ToString, so { "Step ", 2, null, "!" } gives "Step 2!". A null array
        /// throws ArgumentNullException.
        /// </summary>
        internal static object ConcatStrings(object parts)
        {
            return string.Concat((object[])parts);
        }

        /// <summary>
        /// Null parts count as empty strings, so ("a", null, "b", "c") gives "abc"; the result is
        /// never null.
        /// </summary>
        internal static object ConcatFourStrings(object first, object second, object third, object fourth)
        {
            return string.Concat((string)first, (string)second, (string)third, (string)fourth);
        }

        internal static bool IsNullOrEmpty(object text)
        {
            return string.IsNullOrEmpty((string)text);
        }

        /// <summary>
        /// Replaces every occurrence, case-sensitively. An empty oldValue throws ArgumentException
        /// and a null one ArgumentNullException, while a null newValue removes each match; for
        /// example "C:\\Old\\app" with "Old" and "New" gives "C:\\New\\app".
        /// </summary>
        internal static object ReplaceText(object text, object oldValue, object newValue)
        {
            return ((string)text).Replace((string)oldValue, (string)newValue);
        }

        /// <summary>
        /// Thread.Start may be called only once per Thread object; a second call, from this helper
        /// or from StartWorkerThread, which does the same, throws ThreadStateException.
        /// </summary>
        internal static void StartThread(object thread)
        {
            ((Thread)thread).Start();
        }

        internal static void StartWorkerThread(object thread)
        {
            ((Thread)thread).Start();
        }

        /// <summary>
        /// Thread.Abort raises ThreadAbortException inside the target thread; a catch block there
        /// can see it, but it is raised again at the end of that block unless the thread calls
        /// Thread.ResetAbort.
        /// </summary>
        internal static void AbortThread(object thread)
        {
            ((Thread)thread).Abort();
        }

        /// <summary>
        /// True when the caller runs on a different thread from the one that created the control's
        /// handle; in that case updates to the control have to go through Invoke or BeginInvoke.
        /// </summary>
        internal static bool IsInvokeRequired(object control)
        {
            return ((Control)control).InvokeRequired;
        }

        /// <summary>
        /// Calls the form's protected Dispose(bool), which this static member can reach because it
        /// belongs to the same class; passing true releases managed components as well as unmanaged
        /// ones.
        /// </summary>
        internal static void DisposeForm(object form, bool disposing)
        {
            ((InstallerWizardForm)form).Dispose(disposing);
        }

        /// <summary>
        /// Local time, so results from SubtractDates can jump when the clock or daylight saving
        /// time changes between two readings.
        /// </summary>
        internal static DateTime GetNow()
        {
            return DateTime.Now;
        }

        /// <summary>
        /// Negative when left is earlier; 10:00:05 minus 10:00:00 gives a span of 5 seconds.
        /// </summary>
        internal static TimeSpan SubtractDates(DateTime left, DateTime right)
        {
            return left - right;
        }

        /// <summary>
        /// If either value is NaN, Math.Min returns NaN.
        /// </summary>
        internal static double Min(double left, double right)
        {
            return Math.Min(left, right);
        }

        /// <summary>
        /// Returns a fresh Process array for the local machine on each call; a process in it may
        /// exit before it is used.
        /// </summary>
        internal static object GetAllProcesses()
        {
            return Process.GetProcesses();
        }

        /// <summary>
        /// Process.Kill throws Win32Exception when the process cannot be terminated and
        /// InvalidOperationException when it has already exited or has no associated process.
        /// </summary>
        internal static void KillProcess(object process)
        {
            ((Process)process).Kill();
        }

        /// <summary>
        /// Changes only the start info; a process already running is not affected, only ones
        /// started afterwards with this object.
        /// </summary>
        internal static void SetWindowStyle(object startInfo, ProcessWindowStyle style)
        {
            ((ProcessStartInfo)startInfo).WindowStyle = style;
        }

        /// <summary>
        /// The folder of the running executable, without the file name and without a trailing
        /// separator.
        /// </summary>
        internal static object GetStartupPath()
        {
            return Application.StartupPath;
        }

        /// <summary>
        /// Environment.OSVersion can report an older version number on newer Windows when the
        /// application manifest does not declare support for that version, so checks built on
        /// GetVersion see the reported value.
        /// </summary>
        internal static object GetOSVersion()
        {
            return Environment.OSVersion;
        }

        internal static object GetVersion(object operatingSystem)
        {
            return ((OperatingSystem)operatingSystem).Version;
        }

        internal static object GetRegistryValueNames(object key)
        {
            return ((RegistryKey)key).GetValueNames();
        }

        /// <summary>
        /// The single-argument DeleteValue throws ArgumentException when no value of that name
        /// exists, and the key must have been opened writable or the call is refused.
        /// </summary>
        internal static void DeleteRegistryValue(object key, object name)
        {
            ((RegistryKey)key).DeleteValue((string)name);
        }

        internal static Type GetTypeFromHandle(RuntimeTypeHandle handle)
        {
            return Type.GetTypeFromHandle(handle);
        }

        #endregion

        #region Layout helpers

        /// <summary>
        /// Each BeginInit has to be matched by an EndInit on the same component before the
        /// component applies its deferred initialization.
        /// </summary>
        internal static void BeginInitComponent(object component)
        {
            ((ISupportInitialize)component).BeginInit();
        }

        /// <summary>
        /// Layout stays suspended until a matching ResumeLayout; the property setters below can be
        /// applied in between without a relayout after every change.
        /// </summary>
        internal static void SuspendControlLayout(object control)
        {
            ((Control)control).SuspendLayout();
        }

        internal static void SuspendFormLayout(object form)
        {
            ((XtraForm)form).SuspendLayout();
        }

        internal static object GetControls(object control)
        {
            return ((Control)control).Controls;
        }

        /// <summary>
        /// Adding a control that already has a parent removes it from that parent first, because a
        /// control belongs to only one collection.
        /// </summary>
        internal static void AddControl(object controls, object control)
        {
            ((Control.ControlCollection)controls).Add((Control)control);
        }

        internal static void SetControlName(object control, object name)
        {
            ((Control)control).Name = (string)name;
        }

        internal static void SetPadding(object control, System.Windows.Forms.Padding padding)
        {
            ((Control)control).Padding = padding;
        }

        internal static void SetMargin(object control, System.Windows.Forms.Padding margin)
        {
            ((Control)control).Margin = margin;
        }

        internal static void SetControlSize(object control, Size size)
        {
            ((Control)control).Size = size;
        }

        internal static void SetDock(object control, DockStyle dock)
        {
            ((Control)control).Dock = dock;
        }

        internal static void SetControlLocation(object control, Point location)
        {
            ((Control)control).Location = location;
        }

        internal static void SetTabIndex(object control, int tabIndex)
        {
            ((Control)control).TabIndex = tabIndex;
        }

        internal static void SetControlBackColor(object control, Color color)
        {
            ((Control)control).BackColor = color;
        }

        internal static object GetUserControlAppearance(object userControl)
        {
            return ((XtraUserControl)userControl).Appearance;
        }

        internal static object GetUserControlLookAndFeel(object userControl)
        {
            return ((XtraUserControl)userControl).LookAndFeel;
        }

        internal static object GetScrollableAppearance(object scrollableControl)
        {
            return ((XtraScrollableControl)scrollableControl).Appearance;
        }

        internal static object GetLabelAppearance(object label)
        {
            return ((LabelControl)label).Appearance;
        }

        internal static object GetFormAppearance(object form)
        {
            return ((XtraForm)form).Appearance;
        }

        /// <summary>
        /// A DevExpress appearance color is used only when the matching Options flag, set through
        /// SetUseForeColor or SetUseBackColor, is true.
        /// </summary>
        internal static void SetForeColor(object appearance, Color color)
        {
            ((AppearanceObject)appearance).ForeColor = color;
        }

        internal static void SetBackColor(object appearance, Color color)
        {
            ((AppearanceObject)appearance).BackColor = color;
        }

        /// <summary>
        /// BackColor2 is the second color of a gradient fill; it matters only when the appearance
        /// draws a gradient from BackColor.
        /// </summary>
        internal static void SetBackColor2(object appearance, Color color)
        {
            ((AppearanceObject)appearance).BackColor2 = color;
        }

        internal static object GetAppearanceOptions(object appearance)
        {
            return ((AppearanceObject)appearance).Options;
        }

        internal static void SetUseForeColor(object options, bool value)
        {
            ((AppearanceOptions)options).UseForeColor = value;
        }

        internal static void SetUseBackColor(object options, bool value)
        {
            ((AppearanceOptions)options).UseBackColor = value;
        }

        internal static Color GetWhiteColor()
        {
            return Color.White;
        }

        internal static Color GetTransparentColor()
        {
            return Color.Transparent;
        }

        /// <summary>
        /// Each component must be in the range 0 to 255 or ArgumentException is thrown; alpha is
        /// always 255, so ColorFromRgb(255, 255, 255) equals White in color but not Transparent.
        /// </summary>
        internal static Color ColorFromRgb(int red, int green, int blue)
        {
            return Color.FromArgb(red, green, blue);
        }

        internal static object GetLogoImage()
        {
            return InstHost.Properties.Resources.Logo;
        }

        internal static void SetContentImageAlignment(object panel, ContentAlignment alignment)
        {
            ((PanelControl)panel).ContentImageAlignment = alignment;
        }

        internal static void SetColumnCount(object table, int count)
        {
            ((TableLayoutPanel)table).ColumnCount = count;
        }

        internal static object GetColumnStyles(object table)
        {
            return ((TableLayoutPanel)table).ColumnStyles;
        }

        /// <summary>
        /// Returns the index of the added style; a table with ColumnCount 2 usually gets two
        /// styles, whose order matches column order.
        /// </summary>
        internal static int AddColumnStyle(object columnStyles, object style)
        {
            return ((TableLayoutColumnStyleCollection)columnStyles).Add((ColumnStyle)style);
        }

        /// <summary>
        /// Places the control at the given column and row; -1 for either lets the table pick the
        /// next free cell.
        /// </summary>
        internal static void AddTableControl(object tableControls, object control, int column, int row)
        {
            ((TableLayoutControlCollection)tableControls).Add((Control)control, column, row);
        }

        internal static void SetRowCount(object table, int count)
        {
            ((TableLayoutPanel)table).RowCount = count;
        }

        internal static int AddRowStyle(object rowStyles, object style)
        {
            return ((TableLayoutRowStyleCollection)rowStyles).Add((RowStyle)style);
        }

        internal static object GetRowStyles(object table)
        {
            return ((TableLayoutPanel)table).RowStyles;
        }

        internal static void SetLabelAutoSizeMode(object label, LabelAutoSizeMode mode)
        {
            ((LabelControl)label).AutoSizeMode = mode;
        }

        internal static void SetLookAndFeelStyle(object lookAndFeel, LookAndFeelStyle style)
        {
            ((UserLookAndFeel)lookAndFeel).Style = style;
        }

        /// <summary>
        /// UseDefaultLookAndFeel must be false for the Style and SkinName set through these helpers
        /// to take effect instead of the application-wide default.
        /// </summary>
        internal static void SetUseDefaultLookAndFeel(object lookAndFeel, bool value)
        {
            ((UserLookAndFeel)lookAndFeel).UseDefaultLookAndFeel = value;
        }

        internal static void SetSkinName(object lookAndFeel, object skinName)
        {
            ((UserLookAndFeel)lookAndFeel).SkinName = (string)skinName;
        }

        /// <summary>
        /// The font dimensions recorded at design time; at runtime the container compares them with
        /// the current ones and scales its child controls by the ratio.
        /// </summary>
        internal static void SetAutoScaleDimensions(object container, SizeF dimensions)
        {
            ((ContainerControl)container).AutoScaleDimensions = dimensions;
        }

        #endregion
    }
}
