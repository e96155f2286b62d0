/*
 * Shows the loaded product as a list of install, update or uninstall choices and turns the user's
 * pick into the status of that one product instruction. RefreshList builds the list items and
 * fills a parallel list of update targets, index for index. OnSelectedChanged reads that parallel
 * list to set the instruction's status and UpdatedProduct. After each refresh or pick,
 * ProductSelectChanged tells the host. ProductLoaded, and OtherProducts when the product is
 * installed, must be set before RefreshList is called.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using DevExpress.Skins;

using InstInterface;
using Instructions.Wizard;
using SupportLib.Services;

namespace InstHost
{
	public class ProductListControl : DevExpress.XtraEditors.XtraUserControl
	{
		/// <summary>
		/// Parallel to listBoxProducts.Items, one entry per item: null marks a plain install or
		/// uninstall entry, and a ProductDescription marks an existing install to update.
		/// </summary>
		private List<ProductDescription> toUpdateOldFormatProduct = new List<ProductDescription>();
		/// <summary>
		/// After each valid pick this holds exactly one entry, ProductLoaded.
		/// </summary>
		private List<IProductInstallInstruction> productsSelected = new List<IProductInstallInstruction>();
		private IProductInstallInstruction productLoaded = null;
		private List<ProductDescription> otherProducts = null;
		/// <summary>
		/// Called after each pick and after each refresh, with no arguments.
		/// </summary>
		public DotNet4Replacement.Action ProductSelectChanged = null;
		private readonly Font secondLineFont = new Font("Arial", 7f, FontStyle.Regular, GraphicsUnit.Point);
		private readonly Color secondLineColor = Color.Gray;
		/// <summary>
		/// The skin's selection color at alpha 96 of 255.
		/// </summary>
		private readonly SolidBrush brushFormatHelperItem;

		private System.ComponentModel.IContainer components = null;
		private DevExpress.XtraEditors.ListBoxControl listBoxProducts;
		private DevExpress.XtraEditors.LabelControl labelHeader;

		public IProductInstallInstruction ProductLoaded
		{
			get { return productLoaded; }
			set { productLoaded = value; }
		}

		public List<IProductInstallInstruction> ProductsSelected
		{
			get { return productsSelected; }
		}

		public List<ProductDescription> OtherProducts
		{
			get { return otherProducts; }
			set { otherProducts = value; }
		}

		/// <summary>
		/// For a list of 1 or 2 entries, takes the first non-null entry; for any other count,
		/// including 0, the result is false. With [null, A], A decides.
		/// </summary>
		public bool OnlyOldInstallerStyleUpdate
		{
			get
			{
				bool res = false;
				if (toUpdateOldFormatProduct.Count == 1)
				{
					foreach (ProductDescription p in toUpdateOldFormatProduct)
						if (p != null)
						{
							res = p.OldInstallStyle;
							break;
						}
				}
				else if (toUpdateOldFormatProduct.Count == 2)
				{
					foreach (ProductDescription p in toUpdateOldFormatProduct)
						if (p != null)
						{
							res = p.OldInstallStyle;
							break;
						}
				}
				return res;
			}
		}

		/// <summary>
		/// Uses the same rule as OnlyOldInstallerStyleUpdate but returns the version. It returns an
		/// empty string when there is no such entry.
		/// </summary>
		public string OldInstallerStyleUpdateVersion
		{
			get
			{
				string res = string.Empty;
				if (toUpdateOldFormatProduct.Count == 1)
				{
					foreach (ProductDescription p in toUpdateOldFormatProduct)
						if (p != null)
						{
							res = p.Version;
							break;
						}
				}
				else if (toUpdateOldFormatProduct.Count == 2)
				{
					foreach (ProductDescription p in toUpdateOldFormatProduct)
						if (p != null)
						{
							res = p.Version;
							break;
						}
				}
				return res;
			}
		}

		/// <summary>
		/// Stops at the first non-null entry of a 1- or 2-entry list. It returns that entry only if
		/// it is old-style, so a later old-style entry is never returned.
		/// </summary>
		public ProductDescription OldInstallerProduct
		{
			get
			{
				ProductDescription res = null;
				if (toUpdateOldFormatProduct.Count == 1)
				{
					foreach (ProductDescription p in toUpdateOldFormatProduct)
						if (p != null)
						{
							if (p.OldInstallStyle)
								res = p;
							break;
						}
				}
				else if (toUpdateOldFormatProduct.Count == 2)
				{
					foreach (ProductDescription p in toUpdateOldFormatProduct)
						if (p != null)
						{
							if (p.OldInstallStyle)
								res = p;
							break;
						}
				}

				return res;
			}
		}

		public ProductListControl()
		{
			InitializeComponent();

			// OnCommand is reached through the type, so the static event keeps this control alive
			// until Dispose removes the handler.
			InstallerService.OnCommand += new EventHandler<ServiceCommandArgs>(OnInstallerCommand);

			Color c = CommonSkins.GetSkin(listBoxProducts.LookAndFeel)[CommonSkins.SkinSelection].Color.BackColor;
			brushFormatHelperItem = new SolidBrush(Color.FromArgb(96, c.R, c.G, c.B));
		}

		private void OnInstallerCommand(object sender, ServiceCommandArgs e)
		{
			if (e.Command == InstallerServiceCommand.ChooseAllProducts)
			{
				try
				{
					// The command can arrive off the UI thread, so the selection change is
					// marshalled through Invoke. It then goes through OnSelectedChanged.
					this.Invoke(new MethodInvoker(delegate() { listBoxProducts.SelectedIndex = 0; }));

					// must reset after execution, otherwise after going back on this page there can be problems
					SupportLib.Services.InstallerService.Instance.ExecutedCommand = InstallerServiceCommand.None;
				}
				catch (Exception ex)
				{
					Logger.WriteE(string.Format("Error while executing installer command: {0}", ex));
				}
			}

		}

		protected override void Dispose(bool disposing)
		{
			// The removal matches on target and method, so a new delegate removes the one added in
			// the constructor.
			InstallerService.OnCommand -= new EventHandler<ServiceCommandArgs>(OnInstallerCommand);
			if (disposing)
			{
				if (this.components != null)
				{
					this.components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Throws, and logs, if ProductLoaded is unset.
		/// </summary>
		private void OnSelectedChanged(object sender, System.EventArgs e)
		{
			try
			{
				// Index -1 comes from the reset in RefreshList and is ignored.
				if (listBoxProducts.SelectedIndex != -1)
				{
					ProductsSelected.Clear();
					ProductDescription selected = toUpdateOldFormatProduct[listBoxProducts.SelectedIndex];
					if (selected == null)
					{
						ProductLoaded.Status = !AppSettings.Instance.Uninstall ? ProductInstructionStatusEnum.Install : ProductInstructionStatusEnum.Uninstall;
						ProductLoaded.UpdatedProduct = null;
					}
					else
					{
						ProductLoaded.Status = ProductInstructionStatusEnum.Update;
						ProductLoaded.UpdatedProduct = selected;
					}
					ProductsSelected.Add(ProductLoaded);
					RaiseProductSelectChanged();
				}
			}
			catch (Exception ex)
			{
				Logger.Write("Что-то пошло не так на выборе продукта. Ошибка: " + ex, Logger.MessageStatus.Error);
			}
		}

		public void RefreshList()
		{
			try
			{
				// The handler is detached so that clearing and refilling do not run
				// OnSelectedChanged against a half-built parallel list.
				listBoxProducts.SelectedIndexChanged -= new System.EventHandler(this.OnSelectedChanged);
				// The items and toUpdateOldFormatProduct are cleared together, so that the refill
				// keeps the indexes in line with the items.
				listBoxProducts.Items.Clear();
				toUpdateOldFormatProduct.Clear();
				if (!AppSettings.Instance.Uninstall)
				{
					if (productLoaded.Status != ProductInstructionStatusEnum.NotInstalled)
					{
						if (productLoaded.OnlyUpdateOldVersion)
						{
							// In update-only mode, the plain entry appears only when there is
							// nothing to update. For example, one other product gives the list [A]
							// and a count of 1.
							if (otherProducts.Count == 0)
							{
								listBoxProducts.Items.Add(string.Format(InstallerVersion.OtherProductsFormat, productLoaded.ProductDescription));
								this.toUpdateOldFormatProduct.Add(null);
							}
						}
						else
						{
							listBoxProducts.Items.Add(string.Format(InstallerVersion.OtherProductsFormat, productLoaded.ProductDescription));
							this.toUpdateOldFormatProduct.Add(null);
						}

						// Each entry shows the loaded product's version, not pd's own version,
						// along with pd's install folder.
						foreach (ProductDescription pd in otherProducts)
						{
							listBoxProducts.Items.Add(string.Format("   {0} (v{1}) in {2}", pd, productLoaded.ProductDescription.Version, pd.InstallDir));
							this.toUpdateOldFormatProduct.Add(pd);
						}
					}
					else
					{
						// A product that is not installed gets a header instead of a list, and
						// both lists stay empty.
						this.labelHeader.Text = string.Format(InstallerVersion.UpdateViewHeaderFormat, productLoaded.ProductDescription);
						this.listBoxProducts.Visible = false;
						this.labelHeader.Visible = true;
					}
				}
				else if (productLoaded.Status != ProductInstructionStatusEnum.NotInstalled)
				{
					listBoxProducts.Items.Add(string.Format("   {0}", productLoaded.ProductDescription));
					productLoaded.Status = ProductInstructionStatusEnum.Uninstall;
					this.toUpdateOldFormatProduct.Add(null);
				}
				// Going to -1 first means that selecting 0 is always a change. That change fires
				// OnSelectedChanged for the first entry, even if 0 was already selected.
				listBoxProducts.SelectedIndex = -1;
				listBoxProducts.SelectedIndexChanged += new System.EventHandler(this.OnSelectedChanged);
				listBoxProducts.SelectedIndex = 0;

				listBoxProducts.Invalidate();
				RaiseProductSelectChanged();
				if (Program.TestSystem)
					SupportLib.Services.InstallerService.Instance.ExecutedCommand = InstallerServiceCommand.None;
			}
			catch (Exception ex)
			{
				Logger.Write("Error while refreshing the product list: " + ex, Logger.MessageStatus.Error);
			}
		}

		private void RaiseProductSelectChanged()
		{
			if (this.ProductSelectChanged != null)
				this.ProductSelectChanged();
		}

		/// <summary>
		/// Builds the list box with fixed 28-pixel rows, which leaves room for a second line, and a
		/// hidden header label.
		/// </summary>
		private void InitializeComponent()
		{

			this.listBoxProducts = new DevExpress.XtraEditors.ListBoxControl();
			this.labelHeader = new DevExpress.XtraEditors.LabelControl();

			((System.ComponentModel.ISupportInitialize)(this.listBoxProducts)).BeginInit();
			this.SuspendLayout();

			/*  listBoxProducts  */
			this.listBoxProducts.Appearance.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.listBoxProducts.Appearance.ForeColor = System.Drawing.Color.FromArgb(50, 50, 50);
			this.listBoxProducts.Appearance.Options.UseFont = true;
			this.listBoxProducts.Appearance.Options.UseForeColor = true;
			this.listBoxProducts.Dock = DockStyle.Fill;
			this.listBoxProducts.ItemHeight = 28;
			this.listBoxProducts.Location = new System.Drawing.Point(0, 0);
			this.listBoxProducts.Name = "yPb";
			this.listBoxProducts.Size = new System.Drawing.Size(492, 264);
			this.listBoxProducts.TabIndex = 2;
			this.listBoxProducts.SelectedIndexChanged += new System.EventHandler(this.OnSelectedChanged);
			this.listBoxProducts.DrawItem += new DevExpress.XtraEditors.ListBoxDrawItemEventHandler(listBoxProducts_DrawItem);

			/*  labelHeader  */
			this.labelHeader.Location = new System.Drawing.Point(3, 3);
			this.labelHeader.Name = "xsHeader";
			this.labelHeader.Size = new System.Drawing.Size(63, 13);
			this.labelHeader.TabIndex = 3;
			this.labelHeader.Text = "xsHeader";
			this.labelHeader.Visible = false;

			/*  ProductListControl  */
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.labelHeader);
			this.Controls.Add(this.listBoxProducts);
			this.Name = "ProductListControl";
			base.Size = new System.Drawing.Size(492, 264);

			((System.ComponentModel.ISupportInitialize)(this.listBoxProducts)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// Items whose text holds ":::" are drawn by hand, as a first line in the list font with a
		/// smaller gray line below it. Any other item is left to default drawing.
		/// </summary>
		void listBoxProducts_DrawItem(object sender, DevExpress.XtraEditors.ListBoxDrawItemEventArgs e)
		{
			string itemText = e.Item.ToString();

			if (!itemText.Contains(":::"))
			{
				e.Handled = false;
				return;
			}

			try
			{
				System.Drawing.Graphics gr = e.Graphics;
				// For the selected item, this paints the selection background and, when the list
				// has focus, a dotted frame.
				if (listBoxProducts.SelectedItem == e.Item)
				{
					gr.FillRectangle(e.Appearance.GetBackBrush(e.Cache), e.Bounds);
					if (listBoxProducts.Focused)
					{
						using (Pen p = new Pen(Color.DimGray, 1f))
						{
							p.DashPattern = new float[] { 1f, 1f };
							gr.DrawRectangle(p, e.Bounds.X, e.Bounds.Y, e.Bounds.Width - 1, e.Bounds.Height - 1);
						}
					}
				}
				// Index 1 always exists because of the Contains check. Any text after a second
				// ":::" is dropped.
				string firstLine = itemText.Split(new string[] { ":::" }, StringSplitOptions.None)[0];
				string secondLine = itemText.Split(new string[] { ":::" }, StringSplitOptions.None)[1];
				if (string.IsNullOrEmpty(secondLine))
				{
					e.Handled = true;
					return;
				}
				SizeF stringSize = gr.MeasureString(firstLine, listBoxProducts.Appearance.Font);
				using (SolidBrush brush = new SolidBrush(listBoxProducts.Appearance.ForeColor))
					gr.DrawString(firstLine, listBoxProducts.Appearance.Font, brush, e.Bounds.X, e.Bounds.Y);

				using (SolidBrush brush = new SolidBrush(secondLineColor))
					gr.DrawString(secondLine, secondLineFont, brush, e.Bounds.X, e.Bounds.Y + stringSize.Height);
				e.Handled = true;
			}
			catch (Exception) { e.Handled = false; }
		}


	}
}
