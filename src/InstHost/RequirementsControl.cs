/*
 * A user control that checks the requirements of a list of products and shows the missing ones and
 * the warnings in a grid. Define clears the grid, shows a loading picture and starts a worker
 * thread. The worker collects and checks the requirements into a shared list, sorts them and
 * builds grid rows. It then switches to the UI thread to bind the rows, raise Defined and, if any
 * requirement needs a reboot, offer one. An external link becomes an extra row marked with
 * LinkImage, placed directly after its requirement row, and the grid handlers use that marker to
 * choose the editor, open the link and centre the icon.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using InstInterface;
using System.Threading;
using System.Diagnostics;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.Skins;
using InstInterface.Requirements;
using DevExpress.XtraGrid.Views.Base;
using DotNet4Replacement;
using Instructions;
using Microsoft.Win32;
using SupportLib.Services;
using InstHost.Forms;

namespace InstHost
{
    /// <summary>
    /// Callers set Soft, call Define, and read Requirements, ContainsMissing and NeedReboot once
    /// Defined has fired.
    /// </summary>
    public class RequirementsControl : DevExpress.XtraEditors.XtraUserControl
    {
        #region Fields

        /// <summary>
        /// One grid row. Text fills the description column. Image is a string key matched against
        /// the icbImage items: "0", "1" and "2" also index imgColImages, and LinkImage marks a link
        /// row.
        /// </summary>
        public class GridItem
        {
            public GridItem(string text, string image)
            {
                Text = text;
                Image = image;
            }

            public string Text { get; set; }

            public string Image { get; set; }
        }

        /// <summary>
        /// Holds one privilege entry (count, LUID, attributes) in declared order with no padding,
        /// so it can be passed by reference to AdjustTokenPrivileges.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        internal struct TokPriv1Luid
        {
            public int Count;
            public long Luid;
            public int Attr;
        }

        /// <summary>
        /// Key for link rows; icbImage maps it to image index -1, so the Image column shows no icon
        /// on these rows.
        /// </summary>
        private const string LinkImage = "-1";

        /// <summary>
        /// Products whose requirements are checked; AnalyseProcess holds a lock on this list while
        /// it reads it.
        /// </summary>
        private List<IProductInstallInstruction> _Soft;

        /// <summary>
        /// Called on the UI thread after the results are bound to the grid and before any reboot
        /// prompt.
        /// </summary>
        public DotNet4Replacement.Action Defined = null;
        /// <summary>
        /// Written by the worker thread. Requirements returns this same instance, so callers see it
        /// refilled on each analysis.
        /// </summary>
        private readonly List<ProductRequirement> _Requirements = new List<ProductRequirement>();
        /// <summary>
        /// Set to true by AnalyseProcess when any requirement needs a reboot; within this control
        /// only the constructor sets it back to false.
        /// </summary>
        bool _NeedReboot = false;
        public bool NeedReboot
        {
            get { return _NeedReboot; }
            set { _NeedReboot = value; }
        }

        private System.ComponentModel.IContainer components;
        private DevExpress.Utils.ImageCollection imgColImages;
        private DevExpress.XtraEditors.PictureEdit pictureEdit1;
        private DevExpress.XtraGrid.GridControl gridSurvey;
        private DevExpress.XtraGrid.Views.Grid.GridView gridViewRequirements;
        private DevExpress.XtraGrid.Columns.GridColumn colDescription;
        private DevExpress.XtraGrid.Columns.GridColumn colImage;
        private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox icbImage;
        private DevExpress.XtraEditors.Repository.RepositoryItemHyperLinkEdit hlinkeExternal;
        private DevExpress.XtraEditors.Repository.RepositoryItemMemoEdit mmeWarningText;
        #endregion

        #region Native

        [DllImport("advapi32.dll", EntryPoint = "InitiateSystemShutdown")]
        private static extern int InitiateSystemShutdown(string machineName, string message, int timeout, bool forceAppsClosed, bool rebootAfterShutdown);

        [DllImport("advapi32.dll", EntryPoint = "AdjustTokenPrivileges", ExactSpelling = true, SetLastError = true)]
        internal static extern bool AdjustTokenPrivileges(IntPtr tokenHandle, bool disableAll, ref TokPriv1Luid newState, int length, IntPtr previousState, IntPtr returnLength);

        [DllImport("kernel32.dll", EntryPoint = "GetCurrentProcess", ExactSpelling = true)]
        internal static extern IntPtr GetCurrentProcess();

        [DllImport("advapi32.dll", EntryPoint = "OpenProcessToken", ExactSpelling = true, SetLastError = true)]
        internal static extern bool OpenProcessToken(IntPtr processHandle, int desiredAccess, ref IntPtr tokenHandle);

        [DllImport("advapi32.dll", EntryPoint = "LookupPrivilegeValue", SetLastError = true)]
        internal static extern bool LookupPrivilegeValue(string systemName, string name, ref long luid);

        [DllImport("kernel32.dll", EntryPoint = "CloseHandle", SetLastError = true)]
        internal static extern bool CloseHandle(IntPtr handle);

        #endregion

        public bool ReadOnly { get; set; }

        public List<IProductInstallInstruction> Soft
        {
            get { return _Soft; }
            set { _Soft = value; }
        }

        /// <summary>
        /// True when at least one collected requirement is unavailable; an empty list gives false.
        /// </summary>
        public bool ContainsMissing
        {
            get
            {
                return _Requirements.ConvertAll<bool>(
                    delegate (ProductRequirement req)
                    {
                        return req.IsAvailable;
                    }).Contains(false);
            }
        }

        public List<ProductRequirement> Requirements
        {
            get { return _Requirements; }
        }

        public RequirementsControl()
        {
            InitializeComponent();
            NeedReboot = false;
        }

        /// <summary>
        /// Each call starts its own worker thread. The loading picture stays visible until that
        /// worker swaps the grid back in.
        /// </summary>
        public void Define()
        {
            gridSurvey.DataSource = null;
            gridSurvey.RefreshDataSource();
            gridSurvey.Visible = false;
            pictureEdit1.Visible = true;
            // A new Thread is a foreground thread by default, so the process stays alive until the
            // analysis finishes.
            new Thread(AnalyseProcess).Start();
        }
        /// <summary>
        /// Runs on the worker thread. When Soft is null, _Requirements is not cleared, so the
        /// previous results are sorted and shown again.
        /// </summary>
        void AnalyseProcess()
        {
            // Keeps the loading picture on screen for at least one second.
            Thread.Sleep(1000);

            if (Soft != null)
            {
                lock (Soft)
                {
                    _Requirements.Clear();
                    bool breakFlag = false;

                    foreach (IProductInstallInstruction product in Soft)
                    {
                        if (breakFlag) break;

                        foreach (ProductRequirement requirement in product.GetRequirements())
                        {
                            // List.Contains uses ProductRequirement's Equals, so a requirement
                            // shared by several products is defined and listed only once.
                            if (_Requirements.Contains(requirement))
                            {
                                continue;
                            }
                            // Copied before Define so the check uses the program-wide
                            // NoAddSoftware setting.
                            requirement.NoAddSoftware = Program.NoAddSoftware;
                            requirement.Define();
                            _Requirements.Add(requirement);
                            // A blocking requirement stops the scan. The inner break leaves this
                            // product and breakFlag stops the outer loop, so requirements already
                            // collected stay in the list and later ones are never defined.
                            if (requirement.BreakProccess)
                            {
                                breakFlag = true;
                                break;
                            }
                        }
                    }
                }
            }
            // Scores each requirement as 2 when unavailable plus 1 when it is a warning. The
            // parameters are swapped, so higher scores sort first: missing with a warning (3),
            // then missing (2), then warning (1), then fine (0). List.Sort is not stable, so items
            // with equal scores may change order.
            _Requirements.Sort(delegate(ProductRequirement r2, ProductRequirement r1)
            {
                return ((!r1.IsAvailable ? 2 : 0) + (r1.IsWarning ? 1 : 0))
                    - ((!r2.IsAvailable ? 2 : 0) + (r2.IsWarning ? 1 : 0));
            });

            #region Fill items grid
            List<GridItem> gridItems = new List<GridItem>();

            foreach (ProductRequirement req in _Requirements)
            {
                // Checked before the skip below, so even a fully satisfied requirement can ask for
                // a reboot.
                if (req.NeedReboot)
                {
                    NeedReboot = true;
                }

                // Satisfied requirements without a warning get no row.
                if (req.IsAvailable && !req.IsWarning)
                {
                    continue;
                }

                string text;

                // A reboot requirement always shows its WarningText. A warning shows its
                // WarningText when that is not empty. Any other row shows the requirement name.
                if (req.NeedReboot)
                {
                    text = req.WarningText;
                }
                else if (req.IsWarning && !string.IsNullOrEmpty(req.WarningText))
                {
                    text = req.WarningText;
                }
                else
                {
                    text = req.Name;
                }

                // An unavailable requirement gets "0", with or without a warning. An available one
                // reaching this line is a warning and gets "2".
                int image = req.IsAvailable ? req.IsWarning ? 2 : 1 : 0;

                gridItems.Add(new GridItem(text, image.ToString()));

                // The link row follows its requirement row directly; CustomDrawCell depends on
                // this order.
                if (!string.IsNullOrEmpty(req.ExternalLink))
                {
                    gridItems.Add(new GridItem(req.ExternalLink, LinkImage));
                }
            }
            // Grid, picture and message box belong to the UI thread, so the results are marshalled
            // there. Invoke blocks this worker until the user answers the reboot prompt, and fails
            // once the control is closed; that is logged, not left to end the process.
            try
            {
            this.Invoke(new MethodInvoker(delegate ()
                {
                    gridSurvey.Visible = true;
                    gridSurvey.DataSource = gridItems;
                    pictureEdit1.Visible = false;
                    OnDefined();

                    if (NeedReboot)
                    {
                        // The time is stored before the question is asked, so it is kept even when
                        // the user declines.
                        SaveRebootTime();
                        if (RebootMessageBox.Show() == DialogResult.Yes)
                        {
                            EnableShutdownPrivilege();
                            // Asks the system to restart after 10 seconds without forcing other
                            // applications closed, while this application exits.
                            InitiateSystemShutdown(null, null, 10, false, true);
                            Application.Exit();
                        }
                    }
                }));
            }
            catch (Exception ex)
            {
                Logger.Write("Не удалось показать результат проверки требований. \n" + ex, Logger.MessageStatus.Error);
            }
            #endregion

            // In test mode, the installer service's command is reset after the UI step has
            // finished or failed.
            if (Program.TestSystem)
            {
                InstallerService.Instance.ExecutedCommand = InstallerServiceCommand.None;
            }
        }

        private void OnDefined()
        {
            if (Defined != null)
            {
                Defined();
            }
        }

        /// <summary>
        /// Stores the current local time, as DateTime.ToBinary, in RebootTime under
        /// HKCU\Software\InstHost\Reboot. If Software\InstHost is missing, nothing is created or
        /// written. Errors are logged, and both keys are closed in finally.
        /// </summary>
        private void SaveRebootTime()
        {
            RegistryKey key = null;
            RegistryKey root = null;
            try
            {
                root = Registry.CurrentUser.OpenSubKey("Software\\InstHost", true);
                if (root == null)
                {
                    return;
                }
                if (DotNet4Replacement.Linq.Contains<string>(root.GetSubKeyNames(), "Reboot"))
                {
                    key = root.OpenSubKey("Reboot", true);
                }
                else
                {
                    key = root.CreateSubKey("Reboot");
                }
                if (key == null)
                {
                    return;
                }
                key.SetValue("RebootTime", DateTime.Now.ToBinary());
            }
            catch (Exception ex)
            {
                Logger.Write("Не удалось сохранить время перезагрузки. \n" + ex, Logger.MessageStatus.Error);
            }
            finally
            {
                if (key != null)
                    key.Close();
                if (root != null)
                    root.Close();
            }
        }

        /// <summary>
        /// Opens the process token, looks up the LUID of SeShutdownPrivilege and passes one entry
        /// to AdjustTokenPrivileges before closing the handle. Exceptions from the native calls are
        /// logged.
        /// </summary>
        private void EnableShutdownPrivilege()
        {
            TokPriv1Luid tp;
            try
            {
                IntPtr htok = IntPtr.Zero;
                if (OpenProcessToken(GetCurrentProcess(), 40, ref htok))
                {
                    tp.Count = 1;
                    tp.Attr = 2;
                    tp.Luid = 0L;
                    LookupPrivilegeValue(null, "SeShutdownPrivilege", ref tp.Luid);
                    AdjustTokenPrivileges(htok, false, ref tp, 0, IntPtr.Zero, IntPtr.Zero);
                    CloseHandle(htok);
                }
            }
            catch (Exception ex)
            {
                Logger.Write("Не удалось получить привилегию завершения работы. \n" + ex, Logger.MessageStatus.Error);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Grid

        /// <summary>
        /// A left click on the text of a link row passes that text to Process.Start. Failures to
        /// start it are logged.
        /// </summary>
        private void gridViewRequirements_RowCellClick(object sender, RowCellClickEventArgs e)
        {
            try
            {
                if (e.Column.FieldName == "Text")
                {
                    if (e.Button == MouseButtons.Left)
                    {
                        GridView view = sender as GridView;
                        if (view.GetRowCellValue(e.RowHandle, view.Columns["Image"]).ToString() == LinkImage)
                        {
                            Process.Start(e.CellValue.ToString());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Write("Не удалось создать процесс компонента по ссылке. \n" + ex, Logger.MessageStatus.Error);
            }
        }

        /// <summary>
        /// For a requirement row followed by a link row, draws the status icon centred across both
        /// rows. Example: cell height 20, link row 18, icon 16 gives iconTop = (20 + 18) / 2 - 8 =
        /// 11, so the icon is drawn 11 px below the cell top. The event is then marked handled to
        /// suppress the default icon.
        /// </summary>
        private void gridViewRequirements_CustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
        {
            try
            {
                if (e.Column.FieldName != "Image")
                    return;

                // Data-source index of the row below. A handle with no data row gives -1, which
                // the check below rejects as 0.
                int nextIndex = gridViewRequirements.GetDataSourceRowIndex(e.RowHandle) + 1;

                List<GridItem> items = gridSurvey.DataSource as List<GridItem>;

                if (items == null)
                    return;

                if (nextIndex >= items.Count)
                    return;
                if (nextIndex <= 0)
                    return;

                if (items[nextIndex].Image != LinkImage)
                    return;

                int nextRowHandle = gridViewRequirements.GetRowHandle(nextIndex);

                GridViewInfo gvi = gridViewRequirements.GetViewInfo() as GridViewInfo;

                if (gvi == null)
                    return;

                // The next row has view info only while it is on screen, so it is looked up by its
                // handle. If it is scrolled out of view, the cell is left to the editor's drawing.
                GridRowInfo nextRow = null;
                foreach (GridRowInfo rowInfo in gvi.RowsInfo)
                    if (rowInfo.RowHandle == nextRowHandle)
                        nextRow = rowInfo;
                if (nextRow == null)
                    return;

                int imageNum;

                // The cell value is the Image key, which is also the index into imgColImages.
                if (!(int.TryParse(e.CellValue as string, out imageNum)))
                    return;

                Image image = imgColImages.Images[imageNum];

                float iconTop = (e.Bounds.Height + nextRow.Bounds.Height) / 2f - image.Height / 2f;

                e.Graphics.DrawImage(image, new Point(e.Bounds.Location.X, e.Bounds.Y + (int)iconTop));

                e.Handled = true;

            }
            catch (Exception ex)
            {
                Logger.Write("Произошло исключение при отрисовки элемента таблицы. \n" + ex, Logger.MessageStatus.Error);
            }
        }

        /// <summary>
        /// Link rows get the single-click hyperlink editor. Other rows get the memo editor, so long
        /// warning text can wrap under RowAutoHeight.
        /// </summary>
        private void gridViewRequirements_CustomRowCellEdit(object sender, CustomRowCellEditEventArgs e)
        {
            if (e.Column.FieldName != "Text")
                return;

            GridView view = sender as GridView;

            if (view.GetRowCellValue(e.RowHandle, view.Columns["Image"]).ToString() == LinkImage)
            {
                e.RepositoryItem = hlinkeExternal;
                return;
            }
            e.RepositoryItem = mmeWarningText;
        }
        #endregion

        #region Component Designer generated code

        /// <summary>
        /// The image names at indexes 0, 1 and 2 match the keys built in AnalyseProcess. The grid
        /// starts hidden behind the loading picture.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RequirementsControl));
            this.imgColImages = new DevExpress.Utils.ImageCollection(this.components);
            this.pictureEdit1 = new DevExpress.XtraEditors.PictureEdit();
            this.gridSurvey = new DevExpress.XtraGrid.GridControl();
            this.gridViewRequirements = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.colImage = new DevExpress.XtraGrid.Columns.GridColumn();
            this.icbImage = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
            this.colDescription = new DevExpress.XtraGrid.Columns.GridColumn();
            this.mmeWarningText = new DevExpress.XtraEditors.Repository.RepositoryItemMemoEdit();
            this.hlinkeExternal = new DevExpress.XtraEditors.Repository.RepositoryItemHyperLinkEdit();
            ((System.ComponentModel.ISupportInitialize)(this.imgColImages)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureEdit1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridSurvey)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewRequirements)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.icbImage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.mmeWarningText)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.hlinkeExternal)).BeginInit();
            this.SuspendLayout();
            // 
            // imgColImages
            // 
            this.imgColImages.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imgColImages.ImageStream")));
            this.imgColImages.Images.SetKeyName(0, "missing.png");
            this.imgColImages.Images.SetKeyName(1, "available.png");
            this.imgColImages.Images.SetKeyName(2, "warning.png");
            // 
            // pictureEdit1
            // 
            this.pictureEdit1.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.pictureEdit1.EditValue = global::InstHost.Properties.Resources.Loading;
            this.pictureEdit1.Location = new System.Drawing.Point(143, 30);
            this.pictureEdit1.Name = "pictureEdit1";
            this.pictureEdit1.Properties.AllowFocused = false;
            this.pictureEdit1.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.pictureEdit1.Properties.ShowMenu = false;
            this.pictureEdit1.Size = new System.Drawing.Size(206, 100);
            this.pictureEdit1.TabIndex = 3;
            // 
            // gridSurvey
            // 
            this.gridSurvey.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridSurvey.Location = new System.Drawing.Point(0, 0);
            this.gridSurvey.MainView = this.gridViewRequirements;
            this.gridSurvey.Name = "gridSurvey";
            this.gridSurvey.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.icbImage,
            this.hlinkeExternal,
            this.mmeWarningText});
            this.gridSurvey.Size = new System.Drawing.Size(493, 220);
            this.gridSurvey.TabIndex = 4;
            this.gridSurvey.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridViewRequirements});
            this.gridSurvey.Visible = false;
            // 
            // gridViewRequirements
            // 
            this.gridViewRequirements.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.gridViewRequirements.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.colImage,
            this.colDescription});
            this.gridViewRequirements.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.None;
            this.gridViewRequirements.GridControl = this.gridSurvey;
            this.gridViewRequirements.Images = this.imgColImages;
            this.gridViewRequirements.Name = "gridViewRequirements";
            this.gridViewRequirements.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.gridViewRequirements.OptionsSelection.EnableAppearanceFocusedRow = false;
            this.gridViewRequirements.OptionsView.AllowHtmlDrawHeaders = true;
            this.gridViewRequirements.OptionsView.RowAutoHeight = true;
            this.gridViewRequirements.OptionsView.ShowColumnHeaders = false;
            this.gridViewRequirements.OptionsView.ShowDetailButtons = false;
            this.gridViewRequirements.OptionsView.ShowGroupExpandCollapseButtons = false;
            this.gridViewRequirements.OptionsView.ShowGroupPanel = false;
            this.gridViewRequirements.OptionsView.ShowHorzLines = false;
            this.gridViewRequirements.OptionsView.ShowIndicator = false;
            this.gridViewRequirements.OptionsView.ShowPreviewLines = false;
            this.gridViewRequirements.OptionsView.ShowVertLines = false;
            this.gridViewRequirements.ShowButtonMode = DevExpress.XtraGrid.Views.Base.ShowButtonModeEnum.Default;
            this.gridViewRequirements.RowCellClick += new DevExpress.XtraGrid.Views.Grid.RowCellClickEventHandler(this.gridViewRequirements_RowCellClick);
            this.gridViewRequirements.CustomDrawCell += new DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventHandler(this.gridViewRequirements_CustomDrawCell);
            this.gridViewRequirements.CustomRowCellEdit += new DevExpress.XtraGrid.Views.Grid.CustomRowCellEditEventHandler(this.gridViewRequirements_CustomRowCellEdit);
            // 
            // colImage
            // 
            this.colImage.AppearanceCell.Options.UseTextOptions = true;
            this.colImage.AppearanceCell.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            this.colImage.ColumnEdit = this.icbImage;
            this.colImage.FieldName = "Image";
            this.colImage.MaxWidth = 24;
            this.colImage.MinWidth = 24;
            this.colImage.Name = "colImage";
            this.colImage.OptionsColumn.AllowEdit = false;
            this.colImage.OptionsColumn.AllowFocus = false;
            this.colImage.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
            this.colImage.OptionsColumn.AllowIncrementalSearch = false;
            this.colImage.OptionsColumn.AllowMerge = DevExpress.Utils.DefaultBoolean.False;
            this.colImage.OptionsColumn.AllowMove = false;
            this.colImage.OptionsColumn.AllowShowHide = false;
            this.colImage.OptionsColumn.ReadOnly = true;
            this.colImage.OptionsColumn.ShowCaption = false;
            this.colImage.OptionsColumn.ShowInCustomizationForm = false;
            this.colImage.OptionsColumn.ShowInExpressionEditor = false;
            this.colImage.Visible = true;
            this.colImage.VisibleIndex = 0;
            this.colImage.Width = 24;
            // 
            // icbImage
            // 
            this.icbImage.AllowFocused = false;
            this.icbImage.AutoHeight = false;
            this.icbImage.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.icbImage.Items.AddRange(new DevExpress.XtraEditors.Controls.ImageComboBoxItem[] {
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("", LinkImage, -1),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("", "0", 0),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("", "1", 1),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("", "2", 2)});
            this.icbImage.Name = "icbImage";
            this.icbImage.SmallImages = this.imgColImages;
            // 
            // colDescription
            // 
            this.colDescription.Caption = "Text";
            this.colDescription.ColumnEdit = this.mmeWarningText;
            this.colDescription.FieldName = "Text";
            this.colDescription.Name = "colDescription";
            this.colDescription.OptionsColumn.AllowEdit = false;
            this.colDescription.OptionsColumn.AllowFocus = false;
            this.colDescription.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
            this.colDescription.OptionsColumn.AllowIncrementalSearch = false;
            this.colDescription.OptionsColumn.AllowMerge = DevExpress.Utils.DefaultBoolean.False;
            this.colDescription.OptionsColumn.AllowMove = false;
            this.colDescription.OptionsColumn.AllowShowHide = false;
            this.colDescription.OptionsColumn.AllowSize = false;
            this.colDescription.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.colDescription.OptionsColumn.ReadOnly = true;
            this.colDescription.OptionsColumn.ShowCaption = false;
            this.colDescription.UnboundType = DevExpress.Data.UnboundColumnType.String;
            this.colDescription.Visible = true;
            this.colDescription.VisibleIndex = 1;
            // 
            // mmeWarningText
            // 
            this.mmeWarningText.Name = "mmeWarningText";
            // 
            // hlinkeExternal
            // 
            this.hlinkeExternal.Name = "hlinkeExternal";
            this.hlinkeExternal.SingleClick = true;
            this.hlinkeExternal.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.Standard;
            // 
            // RequirementsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pictureEdit1);
            this.Controls.Add(this.gridSurvey);
            this.Name = "RequirementsControl";
            this.Size = new System.Drawing.Size(493, 220);
            ((System.ComponentModel.ISupportInitialize)(this.imgColImages)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureEdit1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridSurvey)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewRequirements)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.icbImage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.mmeWarningText)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.hlinkeExternal)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
