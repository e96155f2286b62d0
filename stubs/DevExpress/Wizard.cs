// Stands in for DevExpress WinForms XtraWizard: a WinForms control showing one page at a time with Back, Next, Finish and Cancel buttons.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraWizard
{
	public enum WizardStyle { Wizard97, WizardAero }

	public enum Direction { Forward, Backward }

	public partial class WizardPageChangingEventArgs : EventArgs
	{
		public WizardPageChangingEventArgs(BaseWizardPage prevPage, BaseWizardPage page, Direction direction)
		{
			PrevPage = prevPage;
			Page = page;
			Direction = direction;
		}

		public BaseWizardPage PrevPage { get; private set; }

		/// <summary>
		/// The page the wizard moves to; a handler may put another page here.
		/// </summary>
		public BaseWizardPage Page { get; set; }

		public Direction Direction { get; private set; }

		public bool Cancel { get; set; }
	}

	public delegate void WizardPageChangingEventHandler(object sender, WizardPageChangingEventArgs e);

	/// <summary>
	/// A page of the wizard. Visible says whether the wizard steps onto it; the page is on screen only while selected.
	/// </summary>
	public partial class BaseWizardPage : Panel
	{
		private bool allowBack = true;
		private bool allowNext = true;
		private bool allowCancel = true;
		private bool visible = true;

		public BaseWizardPage()
		{
			base.Visible = false;
		}

		internal WizardControl Owner { get; set; }

		public bool AllowBack
		{
			get { return allowBack; }
			set { allowBack = value; OnStateChanged(); }
		}

		public bool AllowNext
		{
			get { return allowNext; }
			set { allowNext = value; OnStateChanged(); }
		}

		public bool AllowCancel
		{
			get { return allowCancel; }
			set { allowCancel = value; OnStateChanged(); }
		}

		public new bool Visible
		{
			get { return visible; }
			set { visible = value; OnStateChanged(); }
		}

		internal void SetShown(bool shown)
		{
			base.Visible = shown;
		}

		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			OnStateChanged();
		}

		private void OnStateChanged()
		{
			if (Owner != null)
				Owner.UpdateButtons();
		}
	}

	public partial class WizardPage : BaseWizardPage
	{
	}

	public partial class WelcomeWizardPage : BaseWizardPage
	{
		private readonly Label introductionLabel = new Label { Dock = DockStyle.Top, AutoSize = false, Height = 40, Visible = false };

		public WelcomeWizardPage()
		{
			Controls.Add(introductionLabel);
		}

		public string IntroductionText
		{
			get { return introductionLabel.Text; }
			set
			{
				introductionLabel.Text = value;
				introductionLabel.Visible = !string.IsNullOrEmpty(value);
			}
		}

		protected override void OnControlAdded(ControlEventArgs e)
		{
			base.OnControlAdded(e);
			// Docked first, so the page's own docked controls fill the room below it.
			if (e.Control != introductionLabel)
				introductionLabel.SendToBack();
		}
	}

	public partial class CompletionWizardPage : BaseWizardPage
	{
	}

	public partial class WizardPageCollection : Collection<BaseWizardPage>
	{
		private readonly WizardControl owner;

		internal WizardPageCollection(WizardControl owner)
		{
			this.owner = owner;
		}

		public void AddRange(BaseWizardPage[] pages)
		{
			foreach (BaseWizardPage page in pages)
				Add(page);
		}

		protected override void InsertItem(int index, BaseWizardPage item)
		{
			base.InsertItem(index, item);
			owner.OnPageAdded(item);
		}
	}

	/// <summary>
	/// Shows the selected page between a title and a row of Back, Next, Finish and Cancel buttons. Every move raises
	/// SelectedPageChanging first; Back and Next skip pages whose Visible is false.
	/// </summary>
	public partial class WizardControl : Control, ISupportInitialize
	{
		internal const int HeaderHeight = 40;
		internal const int ButtonBarHeight = 44;

		private readonly Label titleLabel;
		private BaseWizardPage selectedPage;
		private WizardStyle wizardStyle = WizardStyle.Wizard97;
		private WizardViewInfo viewInfo;

		public WizardControl()
		{
			SuspendLayout();
			Pages = new WizardPageCollection(this);
			titleLabel = new Label { AutoSize = false, TextAlign = ContentAlignment.MiddleLeft, Padding = new Padding(10, 0, 10, 0) };
			titleLabel.Font = new Font(titleLabel.Font.FontFamily, 12f);
			BackButton = CreateButton("< Back", OnBackClick);
			NextButton = CreateButton("Next >", OnNextClick);
			FinishButton = CreateButton("Finish", OnFinishClick);
			CancelButton = CreateButton("Cancel", OnCancelClick);
			Controls.AddRange(new Control[] { titleLabel, BackButton, NextButton, FinishButton, CancelButton });
			SetStyle(ControlStyles.ResizeRedraw, true);
			UpdateButtons();
			ResumeLayout(false);
		}

		internal Button BackButton { get; private set; }

		internal Button NextButton { get; private set; }

		internal Button FinishButton { get; private set; }

		internal Button CancelButton { get; private set; }

		public WizardPageCollection Pages { get; private set; }

		public event WizardPageChangingEventHandler SelectedPageChanging;

		public event CancelEventHandler FinishClick;

		public event CancelEventHandler CancelClick;

		/// <summary>
		/// AnimationInterval is only stored and pages switch at once, unlike DevExpress, where it
		/// sets the timing of the animated page change.
		/// </summary>
		public int AnimationInterval { get; set; }

		public string PreviousText
		{
			get { return BackButton.Text; }
			set { BackButton.Text = value; }
		}

		public string NextText
		{
			get { return NextButton.Text; }
			set { NextButton.Text = value; }
		}

		public string FinishText
		{
			get { return FinishButton.Text; }
			set { FinishButton.Text = value; }
		}

		public string CancelText
		{
			get { return CancelButton.Text; }
			set { CancelButton.Text = value; }
		}

		public WizardStyle WizardStyle
		{
			get { return wizardStyle; }
			set
			{
				wizardStyle = value;
				if (viewInfo != null)
					viewInfo.ResetModel();
				PerformLayout();
			}
		}

		/// <summary>
		/// Setting another page moves to it as Back or Next would, by the pages' order, through SelectedPageChanging.
		/// </summary>
		public BaseWizardPage SelectedPage
		{
			get { return selectedPage; }
			set
			{
				if (value == null || value == selectedPage)
					return;
				if (selectedPage == null)
					ShowPage(value);
				else
					MoveTo(value, Pages.IndexOf(value) >= Pages.IndexOf(selectedPage) ? Direction.Forward : Direction.Backward);
			}
		}

		internal WizardViewInfo ViewInfo
		{
			get { return viewInfo ?? (viewInfo = CreateViewInfo()); }
		}

		protected virtual WizardViewInfo CreateViewInfo()
		{
			return new WizardViewInfo(this);
		}

		private static Button CreateButton(string text, EventHandler click)
		{
			Button button = new Button { Text = text, Size = new Size(75, 24) };
			button.Click += click;
			return button;
		}

		internal void OnPageAdded(BaseWizardPage page)
		{
			page.Owner = this;
			if (!Controls.Contains(page))
				Controls.Add(page);
			page.SetShown(page == selectedPage);
			if (selectedPage == null && page.Visible)
				ShowPage(page);
			else
				UpdateButtons();
		}

		private void MoveTo(BaseWizardPage page, Direction direction)
		{
			WizardPageChangingEventArgs e = new WizardPageChangingEventArgs(selectedPage, page, direction);
			if (SelectedPageChanging != null)
				SelectedPageChanging(this, e);
			if (!e.Cancel && e.Page != null)
				ShowPage(e.Page);
		}

		private void ShowPage(BaseWizardPage page)
		{
			BaseWizardPage old = selectedPage;
			selectedPage = page;
			PerformLayout();
			page.SetShown(true);
			if (old != null && old != page)
				old.SetShown(false);
			UpdateButtons();
		}

		/// <summary>
		/// The nearest visible page before (step -1) or after (step 1) the selected one, or null.
		/// </summary>
		private BaseWizardPage GetNeighbour(int step)
		{
			int index = Pages.IndexOf(selectedPage);
			if (index < 0)
				return null;
			for (index += step; index >= 0 && index < Pages.Count; index += step)
			{
				if (Pages[index].Visible)
					return Pages[index];
			}
			return null;
		}

		internal void UpdateButtons()
		{
			bool hasPage = selectedPage != null;
			BackButton.Enabled = hasPage && selectedPage.AllowBack && GetNeighbour(-1) != null;
			NextButton.Enabled = hasPage && selectedPage.AllowNext && GetNeighbour(1) != null;
			FinishButton.Enabled = hasPage && GetNeighbour(1) == null;
			CancelButton.Enabled = !hasPage || selectedPage.AllowCancel;
			titleLabel.Text = hasPage ? selectedPage.Text : string.Empty;
		}

		private void OnBackClick(object sender, EventArgs e)
		{
			BaseWizardPage page = GetNeighbour(-1);
			if (page != null && selectedPage.AllowBack)
				MoveTo(page, Direction.Backward);
		}

		private void OnNextClick(object sender, EventArgs e)
		{
			BaseWizardPage page = GetNeighbour(1);
			if (page != null && selectedPage.AllowNext)
				MoveTo(page, Direction.Forward);
		}

		private void OnFinishClick(object sender, EventArgs e)
		{
			if (FinishClick != null)
				FinishClick(this, new CancelEventArgs());
		}

		private void OnCancelClick(object sender, EventArgs e)
		{
			if (CancelClick != null && (selectedPage == null || selectedPage.AllowCancel))
				CancelClick(this, new CancelEventArgs());
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			Rectangle client = ViewInfo.GetClientRect();
			titleLabel.Bounds = new Rectangle(client.X, client.Y, client.Width, HeaderHeight);
			Rectangle pageBounds = new Rectangle(client.X, client.Y + HeaderHeight, client.Width, Math.Max(0, client.Height - HeaderHeight - ButtonBarHeight));
			foreach (Control control in Controls)
			{
				if (control is BaseWizardPage)
					control.Bounds = pageBounds;
			}
			ViewInfo.WizardModel.UpdateButtonsLocation();
		}

		/// <summary>
		/// Painting draws only two separator lines over the system background, with no skin, header
		/// image or watermark, unlike the DevExpress wizard.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Rectangle client = ViewInfo.GetClientRect();
			e.Graphics.DrawLine(SystemPens.ControlDark, client.Left, client.Top + HeaderHeight - 1, client.Right, client.Top + HeaderHeight - 1);
			e.Graphics.DrawLine(SystemPens.ControlDark, client.Left, client.Bottom - ButtonBarHeight, client.Right, client.Bottom - ButtonBarHeight);
		}

		void ISupportInitialize.BeginInit()
		{
		}

		void ISupportInitialize.EndInit()
		{
			UpdateButtons();
		}
	}

	/// <summary>
	/// Position and size of one of the wizard's buttons.
	/// </summary>
	public partial class ButtonInfo
	{
		private readonly Button button;

		internal ButtonInfo(Button button)
		{
			this.button = button;
		}

		public Point Location
		{
			get { return button.Location; }
			set { button.Location = value; }
		}

		public Size Size
		{
			get { return button.Size; }
		}

		internal Rectangle Bounds
		{
			set
			{
				button.Visible = !value.IsEmpty;
				if (!value.IsEmpty)
					button.Bounds = value;
			}
		}
	}

	/// <summary>
	/// Lays out the wizard's buttons for one wizard style.
	/// </summary>
	public partial class WizardModelBase
	{
		internal const int Spacing = 6;

		public WizardModelBase(WizardViewInfo viewInfo)
		{
			ViewInfo = viewInfo;
		}

		public WizardViewInfo ViewInfo { get; private set; }

		/// <summary>
		/// Back sits left of Next; an empty rectangle hides it.
		/// </summary>
		public virtual Rectangle GetBackButtonBounds()
		{
			ButtonInfo next = ViewInfo.NextButtonInfo;
			Size size = ViewInfo.BackButtonInfo.Size;
			return new Rectangle(new Point(next.Location.X - Spacing - size.Width, next.Location.Y), size);
		}

		/// <summary>
		/// From the right: Cancel, Finish, Next, Back, centred in the bar under the page.
		/// </summary>
		public virtual void UpdateButtonsLocation()
		{
			Rectangle client = ViewInfo.GetClientRect();
			ButtonInfo cancel = ViewInfo.CancelButtonInfo;
			ButtonInfo ok = ViewInfo.OkButtonInfo;
			ButtonInfo next = ViewInfo.NextButtonInfo;
			int top = client.Bottom - (WizardControl.ButtonBarHeight + cancel.Size.Height) / 2;
			cancel.Location = new Point(client.Right - 10 - cancel.Size.Width, top);
			ok.Location = new Point(cancel.Location.X - Spacing - ok.Size.Width, top);
			next.Location = new Point(ok.Location.X - Spacing - next.Size.Width, top);
			ViewInfo.BackButtonInfo.Bounds = GetBackButtonBounds();
		}
	}

	public partial class WizardViewInfo
	{
		private readonly ButtonInfo backButton;
		private readonly ButtonInfo nextButton;
		private readonly ButtonInfo okButton;
		private readonly ButtonInfo cancelButton;
		private WizardModelBase wizardModel;

		public WizardViewInfo(WizardControl wizardControl)
		{
			WizardControl = wizardControl;
			backButton = new ButtonInfo(wizardControl.BackButton);
			nextButton = new ButtonInfo(wizardControl.NextButton);
			okButton = new ButtonInfo(wizardControl.FinishButton);
			cancelButton = new ButtonInfo(wizardControl.CancelButton);
		}

		public WizardControl WizardControl { get; private set; }

		internal ButtonInfo BackButtonInfo
		{
			get { return backButton; }
		}

		internal ButtonInfo NextButtonInfo
		{
			get { return nextButton; }
		}

		internal ButtonInfo OkButtonInfo
		{
			get { return okButton; }
		}

		internal ButtonInfo CancelButtonInfo
		{
			get { return cancelButton; }
		}

		public WizardModelBase WizardModel
		{
			get { return wizardModel ?? (wizardModel = CreateWizardModelCore(WizardControl.WizardStyle)); }
		}

		internal void ResetModel()
		{
			wizardModel = null;
		}

		protected virtual WizardModelBase CreateWizardModelCore(WizardStyle style)
		{
			return style == WizardStyle.WizardAero ? new WizardAeroModel(this) : new WizardModelBase(this);
		}

		public virtual Rectangle GetClientRect()
		{
			return WizardControl.ClientRectangle;
		}

		public partial class WizardAeroModel : WizardModelBase
		{
			/// <summary>
			/// The Aero model adds nothing, so both styles lay out the buttons alike, unlike
			/// DevExpress, whose Aero style puts Back in the header.
			/// </summary>
			public WizardAeroModel(WizardViewInfo viewInfo) : base(viewInfo)
			{
			}
		}
	}
}
