/*
 * A DevExpress user control with two views: a header above Test and Skip buttons, or a question
 * label, an operation label and a progress bar. IsShowQuestion switches between these views, and
 * the host fills the second view through HeaderText, OperationText and Progress. Each button click
 * is turned into the matching public event. The constructor subscribes to the static
 * InstallerService.OnCommand, so a SkipTest command from the service raises the same skip event on
 * the UI thread. Dispose removes that subscription.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;

using InstInterface;

using SupportLib.Services;
using DevExpress.LookAndFeel;

namespace InstHost
{
    /// <summary>
    /// Контрол проверки установленного ПО
    /// </summary>
    public class TestInstalledSoftwareControl : XtraUserControl
    {
        #region variables

        /// <summary>
        /// Backing field for IsShowQuestion; set it through the property, because only the setter
        /// also updates which controls are visible.
        /// </summary>
        private bool isShowQuestion;

        /// <summary>
        /// Disposed in Dispose, and only when disposing is true and the field is non-null.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// A single column of six auto-sized rows: header, buttons, question, operation label and
        /// progress bar, with a final percent row that takes any leftover height.
        /// </summary>
        private TableLayoutPanel AdditionalPanel;

        private LabelControl LabelQuestion;

        private ProgressBarControl OperationProgressBar;

        private LabelControl OperationLabel;

        /// <summary>
        /// Holds the two buttons in two 50% columns, with Test on the left and Skip on the right.
        /// </summary>
        private TableLayoutPanel tableLayoutPanel1;

        /// <summary>
        /// Visible only in the question view; its text is set once in InitializeComponent and no
        /// property exposes it.
        /// </summary>
        private LabelControl LabelHeader;

        /// <summary>
        /// Its Click is wired in InitializeComponent to OnSkipButtonClick, which raises
        /// SkipButtonClicked.
        /// </summary>
        private SimpleButton ButtonSkip;

        /// <summary>
        /// Its Click is wired in InitializeComponent to OnTestButtonClick, which raises
        /// TestButtonClicked.
        /// </summary>
        private SimpleButton ButtonTest;

        #endregion

        #region events

        /// <summary>
        /// Событие по кнопке "Проверить"
        /// </summary>
        public event EventHandler TestButtonClicked;

        /// <summary>
        /// Событие по кнопке "Пропустить"
        /// </summary>
        public event EventHandler SkipButtonClicked;

        #endregion

        #region properties

        /// <summary>
        /// отображать ли предложение
        /// </summary>
        public bool IsShowQuestion
        {
            get
            {
                return this.isShowQuestion;
            }
            set
            {
                // True shows the header and the Test/Skip buttons; false swaps them for the
                // question label, the operation label and the progress bar. The constructor starts
                // in the true state.
                this.isShowQuestion = value;

                this.LabelHeader.Visible = value;
                this.tableLayoutPanel1.Visible = value;
                this.LabelQuestion.Visible = !value;
                this.OperationLabel.Visible = !value;
                this.OperationProgressBar.Visible = !value;
            }
        }

        /// <summary>
        /// шапка
        /// </summary>
        public string HeaderText
        {
            // HeaderText reads and writes LabelQuestion, not LabelHeader, so it is only visible
            // while IsShowQuestion is false.
            get { return this.LabelQuestion.Text; }
            set { this.LabelQuestion.Text = value; }
        }

        /// <summary>
        /// Операция
        /// </summary>
        public string OperationText
        {
            get { return this.OperationLabel.Text; }
            set { this.OperationLabel.Text = value; }
        }

        public bool IsReadOnly { get; set; }

        /// <summary>
        /// Прогресс
        /// </summary>
        public int Progress
        {
            // Reads the bar position directly, so it returns whatever value the last accepted set
            // left there.
            get { return this.OperationProgressBar.Position; }
            set { 
                // Values outside 0..100 are ignored, not clamped, so 150 leaves the bar at its
                // previous position.
                if (value < 0 || value > 100)
                {
                    return;
                }

                this.OperationProgressBar.Position = value; 
            }
        }

        #endregion

        #region constructor

        /// <summary>
        /// конструктор контрола
        /// </summary>
        public TestInstalledSoftwareControl()
        {
            this.InitializeComponent();
            this.IsShowQuestion = true;
            // This is a static event, so the service keeps a reference to this control for as long
            // as the subscription lasts; Dispose ends it.
            InstallerService.OnCommand += this.OnCommand;
        }
        #endregion
        #region command handlers

        /// <summary>
        /// Обработчик команд
        /// </summary>
        /// <param name="sender">источник</param>
        /// <param name="e">события</param>
        private void OnCommand(object sender, ServiceCommandArgs e)
        {
            // Only SkipTest is acted on; any other command passes through the switch with no
            // effect.
            switch (e.Command)
            {
                case InstallerServiceCommand.SkipTest:
                    try
                    {
                        // OnCommand is raised by InstallerService and may arrive off the UI
                        // thread, so the skip is marshalled through Invoke. Invoke throws if the
                        // handle is not yet created or is already disposed; the catch below logs
                        // that case.
                        this.Invoke(new MethodInvoker(this.OnSkipClicked));
                        // The command is cleared only after the skip handlers have run, so a
                        // failed Invoke leaves it set.
                        InstallerService.Instance.ExecutedCommand = InstallerServiceCommand.None;
                    }
                    catch (Exception ex)
                    {
                        // The localized entry is used as a format string, with the exception as
                        // its argument.
                        Logger.WriteE(string.Format(Localization.KeyValueDictionary.GetString(8242), ex));
                    }

                    break;
            }
        }

        /// <summary>
        /// Нажатие кнопки "Пропустить" по команде сервиса
        /// </summary>
        private void OnSkipClicked()
        {
            // This raises the same SkipButtonClicked event as the button, with null sender and
            // args, so subscribers cannot tell a service skip from a user click.
            this.OnSkipButtonClick(null, null);
        }
        #endregion
        #region event handlers

        /// <summary>
        /// обработчик нажатия кнопки
        /// </summary>
        /// <param name="sender">источник</param>
        /// <param name="e">события</param>
        private void OnTestButtonClick(object sender, EventArgs e)
        {
            // The null check keeps a click from throwing when nothing has subscribed.
            if (this.TestButtonClicked != null)
            {
                // The event is raised with null EventArgs, so handlers must not dereference e.
                this.TestButtonClicked(this, null);
            }
        }

        /// <summary>
        /// обработчик нажатия кнопки
        /// </summary>
        /// <param name="sender">источник</param>
        /// <param name="e">события</param>
        private void OnSkipButtonClick(object sender, EventArgs e)
        {
            // Same pattern as the Test button: nothing is raised when there are no subscribers,
            // and the sender is always this control.
            if (this.SkipButtonClicked != null)
            {
                this.SkipButtonClicked(this, null);
            }
        }

        /// <summary>
        /// Освобождение ресурсов.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // The unsubscribe runs whatever the value of disposing, before any other cleanup, so
            // the static service stops calling into this control.
            InstallerService.OnCommand -= this.OnCommand;
            if ((disposing) && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion

        #region private methods

        /// <summary>
        /// Child properties are set between SuspendLayout/ResumeLayout and BeginInit/EndInit, so
        /// layout and editor initialization run once after all values are in place. Control names,
        /// the font family and the initial texts are all fetched from
        /// Localization.KeyValueDictionary by numeric key.
        /// </summary>
        private void InitializeComponent()
        {
            this.AdditionalPanel = new TableLayoutPanel();
            this.LabelHeader = new LabelControl();
            this.LabelQuestion = new LabelControl();
            this.OperationProgressBar = new ProgressBarControl();
            this.OperationLabel = new LabelControl();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.ButtonSkip = new SimpleButton();
            this.ButtonTest = new SimpleButton();
            this.AdditionalPanel.SuspendLayout();
            ((ISupportInitialize)(this.OperationProgressBar.Properties)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();

            // AdditionalPanel
            this.AdditionalPanel.BackColor = Color.Transparent;
            this.AdditionalPanel.ColumnCount = 1;
            this.AdditionalPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.AdditionalPanel.Controls.Add(this.LabelHeader, 0, 0);
            this.AdditionalPanel.Controls.Add(this.LabelQuestion, 0, 2);
            this.AdditionalPanel.Controls.Add(this.OperationProgressBar, 0, 4);
            this.AdditionalPanel.Controls.Add(this.OperationLabel, 0, 3);
            this.AdditionalPanel.Controls.Add(this.tableLayoutPanel1, 0, 1);
            this.AdditionalPanel.Dock = DockStyle.Fill;
            this.AdditionalPanel.Location = new Point(0, 0);
            this.AdditionalPanel.Margin = new Padding(10);
            this.AdditionalPanel.Name = Localization.KeyValueDictionary.GetString(5746);
            this.AdditionalPanel.RowCount = 6;
            this.AdditionalPanel.RowStyles.Add(new RowStyle());
            this.AdditionalPanel.RowStyles.Add(new RowStyle());
            this.AdditionalPanel.RowStyles.Add(new RowStyle());
            this.AdditionalPanel.RowStyles.Add(new RowStyle());
            this.AdditionalPanel.RowStyles.Add(new RowStyle());
            this.AdditionalPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.AdditionalPanel.Size = new Size(534, 240);
            this.AdditionalPanel.TabIndex = 4;

            // LabelHeader
            this.LabelHeader.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.LabelHeader.Appearance.Font = new Font(Localization.KeyValueDictionary.GetString(888), 8.25F,
                FontStyle.Regular, GraphicsUnit.Point, ((Byte)(204)));
            this.LabelHeader.Appearance.ForeColor = Color.FromArgb(32, 32, 32);
            this.LabelHeader.AutoSizeMode = LabelAutoSizeMode.Vertical;
            this.LabelHeader.Location = new Point(3, 20);
            this.LabelHeader.Margin = new Padding(3, 20, 3, 25);
            this.LabelHeader.Name = Localization.KeyValueDictionary.GetString(8386);
            this.LabelHeader.Size = new Size(528, 39);
            this.LabelHeader.TabIndex = 0;
            this.LabelHeader.Text = Localization.KeyValueDictionary.GetString(8416);

            // LabelQuestion
            this.LabelQuestion.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.LabelQuestion.Appearance.Font = new Font(Localization.KeyValueDictionary.GetString(888), 8.25F,
                FontStyle.Regular, GraphicsUnit.Point, ((Byte)(204)));
            this.LabelQuestion.Appearance.ForeColor = Color.Maroon;
            this.LabelQuestion.Appearance.TextOptions.VAlignment = VertAlignment.Top;
            this.LabelQuestion.AutoSizeMode = LabelAutoSizeMode.None;
            this.LabelQuestion.Location = new Point(3, 122);
            this.LabelQuestion.Name = Localization.KeyValueDictionary.GetString(5684);
            this.LabelQuestion.Size = new Size(528, 45);
            this.LabelQuestion.TabIndex = 1;
            this.LabelQuestion.Text = Localization.KeyValueDictionary.GetString(8772);

            // OperationProgressBar
            this.OperationProgressBar.Dock = DockStyle.Top;
            this.OperationProgressBar.Location = new Point(0, 195);
            this.OperationProgressBar.Margin = new Padding(0, 5, 0, 0);
            this.OperationProgressBar.Name = Localization.KeyValueDictionary.GetString(5862);
            this.OperationProgressBar.Properties.Appearance.ForeColor = Color.FromArgb(32, 32, 32);
            this.OperationProgressBar.Properties.EditFormat.FormatType = FormatType.Numeric;
            this.OperationProgressBar.Properties.LookAndFeel.SkinName = Localization.KeyValueDictionary.GetString(5888);
            this.OperationProgressBar.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.OperationProgressBar.Properties.NullText = Localization.KeyValueDictionary.GetString(5902);
            this.OperationProgressBar.Properties.ShowTitle = true;
            this.OperationProgressBar.Size = new Size(534, 33);
            this.OperationProgressBar.TabIndex = 3;

            // OperationLabel
            this.OperationLabel.Appearance.Font = new Font(Localization.KeyValueDictionary.GetString(888), 8.25F,
                FontStyle.Regular, GraphicsUnit.Point, ((Byte)(204)));
            this.OperationLabel.Appearance.ForeColor = Color.FromArgb(32, 32, 32);
            this.OperationLabel.AutoSizeMode = LabelAutoSizeMode.None;
            this.OperationLabel.Dock = DockStyle.Top;
            this.OperationLabel.Location = new Point(3, 173);
            this.OperationLabel.Name = Localization.KeyValueDictionary.GetString(5908);
            this.OperationLabel.Size = new Size(528, 14);
            this.OperationLabel.TabIndex = 2;
            this.OperationLabel.Text = Localization.KeyValueDictionary.GetString(5940);

            // tableLayoutPanel1
            this.tableLayoutPanel1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.ButtonSkip, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.ButtonTest, 0, 0);
            this.tableLayoutPanel1.Location = new Point(0, 84);
            this.tableLayoutPanel1.Margin = new Padding(0);
            this.tableLayoutPanel1.Name = Localization.KeyValueDictionary.GetString(8884);
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Size = new Size(534, 35);
            this.tableLayoutPanel1.TabIndex = 5;

            // ButtonSkip
            this.ButtonSkip.Anchor = AnchorStyles.Left;
            this.ButtonSkip.Appearance.Font = new Font(Localization.KeyValueDictionary.GetString(888), 8.25F,
                FontStyle.Regular, GraphicsUnit.Point, ((Byte)(204)));
            this.ButtonSkip.Appearance.ForeColor = Color.FromArgb(32, 32, 32);
            this.ButtonSkip.Appearance.Options.UseFont = true;
            this.ButtonSkip.Appearance.Options.UseForeColor = true;
            this.ButtonSkip.Location = new Point(277, 5);
            this.ButtonSkip.Margin = new Padding(10, 3, 3, 3);
            this.ButtonSkip.Name = Localization.KeyValueDictionary.GetString(8912);
            this.ButtonSkip.Size = new Size(150, 25);
            this.ButtonSkip.TabIndex = 1;
            this.ButtonSkip.Text = Localization.KeyValueDictionary.GetString(8942);
            this.ButtonSkip.Click += new System.EventHandler(this.OnSkipButtonClick);

            // ButtonTest
            this.ButtonTest.Anchor = AnchorStyles.Right;
            this.ButtonTest.Appearance.Font = new Font(Localization.KeyValueDictionary.GetString(888), 8.25F,
                FontStyle.Regular, GraphicsUnit.Point, ((Byte)(204)));
            this.ButtonTest.Appearance.ForeColor = Color.Green;
            this.ButtonTest.Appearance.Options.UseFont = true;
            this.ButtonTest.Appearance.Options.UseForeColor = true;
            this.ButtonTest.Location = new Point(107, 5);
            this.ButtonTest.Margin = new Padding(3, 3, 10, 3);
            this.ButtonTest.Name = Localization.KeyValueDictionary.GetString(8966);
            this.ButtonTest.Size = new Size(150, 25);
            this.ButtonTest.TabIndex = 0;
            this.ButtonTest.Text = Localization.KeyValueDictionary.GetString(8996);
            this.ButtonTest.Click += new System.EventHandler(this.OnTestButtonClick);

            // TestInstalledSoftwareControl
            this.Appearance.BackColor = Color.White;
            this.Appearance.Options.UseBackColor = true;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.AdditionalPanel);
            this.Name = Localization.KeyValueDictionary.GetString(9030);
            this.Size = new Size(534, 240);
            this.AdditionalPanel.ResumeLayout(false);
            ((ISupportInitialize)(this.OperationProgressBar.Properties)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
