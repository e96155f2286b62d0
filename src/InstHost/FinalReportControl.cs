using System;
using System.Collections.Generic;
using System.Windows.Forms;
using InstInterface;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

namespace InstHost
{
    public partial class FinalReportControl : XtraUserControl
    {
        #region Properties
        /// <summary>
        /// RefreshResult reads this list; it must be set before the call or RefreshResult throws.
        /// Row order inside each status group follows this list.
        /// Every list is matched with List.Contains, so a product must be the same instance, or
        /// Equals-equal, in ProductsLoaded and the status lists. Selected products missing from
        /// ProductsLoaded are never listed.
        /// </summary>
        List<IProductInstallInstruction> _productsLoaded = null;
        /// <summary>
        /// Gets or sets the products loaded.
        /// </summary>
        /// <value>The products loaded.</value>
        public List<IProductInstallInstruction> ProductsLoaded
        {
            get { return _productsLoaded; }
            set { _productsLoaded = value; }
        }

        /// <summary>
        /// An empty list shows the "Nothing was installed." label. A null list throws in
        /// RefreshResult.
        /// </summary>
        List<IProductInstallInstruction> _productsSelected = null;
        /// <summary>
        /// Gets or sets the products selected.
        /// </summary>
        /// <value>The products selected.</value>
        public List<IProductInstallInstruction> ProductsSelected
        {
            get { return _productsSelected; }
            set { _productsSelected = value; }
        }

        List<IProductInstallInstruction> _productsInstalled = null;
        /// <summary>
        /// Gets or sets the products installed.
        /// </summary>
        /// <value>The products installed.</value>
        public List<IProductInstallInstruction> ProductsInstalled
        {
            get { return _productsInstalled; }
            set { _productsInstalled = value; }
        }

        List<IProductInstallInstruction> _productsUpdated = null;
        /// <summary>
        /// Gets or sets the products updated.
        /// </summary>
        /// <value>The products updated.</value>
        public List<IProductInstallInstruction> ProductsUpdated
        {
            get { return _productsUpdated; }
            set { _productsUpdated = value; }
        }

        List<IProductInstallInstruction> _productsRemoved = null;
        /// <summary>
        /// Gets or sets the products removed.
        /// </summary>
        /// <value>The products removed.</value>
        public List<IProductInstallInstruction> ProductsRemoved
        {
            get { return _productsRemoved; }
            set { _productsRemoved = value; }
        }

        #endregion Properties

        public FinalReportControl()
        {
            InitializeComponent();
        }

        #region Routines
        /// <summary>
        /// Refreshes the result.
        /// </summary>
        public void RefreshResult()
        {
            // This also removes the placeholder rows added by InitializeComponent, so they never
            // appear at run time.
            imageListBoxControl1.Items.Clear();

            // Clearing runs before this check, so an empty selection shows only the notice and no
            // leftover rows. ProductsSelected must not be null.
            if (ProductsSelected.Count == 0)
            {
                lblNothingInstalled.Visible = true;
            }
            else
            {
                lblNothingInstalled.Visible = false;

				// The rows are built from a copy of ProductsLoaded, taken once when RefreshResult
				// runs.
				List<IProductInstallInstruction> tempProducts = new List<IProductInstallInstruction>(ProductsLoaded);

				imageListBoxControl1.Items.Clear();

				// Groups are added in a fixed order: successes first, then failures, then
				// unselected products. Within each group, ProductsLoaded order is kept.
				// Uninstall mode reads ProductsRemoved; install mode reads ProductsInstalled and
				// ProductsUpdated. Only the lists for the active mode must be non-null.
				if (AppSettings.Instance.Uninstall)
				{
					imageListBoxControl1.Items.AddRange(tempProducts
						.FindAll(delegate(IProductInstallInstruction p)
						{
							// Image index 1 maps to product_accept.png in imageCollection1.
							// Reordering the collection changes every status icon.
							return (ProductsRemoved.Contains(p));
						}).ConvertAll<ImageListBoxItem>(delegate(IProductInstallInstruction p)
						{
							return new ImageListBoxItem(p.ProductDescription + ": Uninstalled.", 1);
						}).ToArray());

					imageListBoxControl1.Items.AddRange(tempProducts
						.FindAll(delegate(IProductInstallInstruction p)
						{
							// A selected product missing from ProductsRemoved is reported as a
							// failure, with image 0 (product_stop).
							return (ProductsSelected.Contains(p)
							   && !ProductsRemoved.Contains(p));
						}).ConvertAll<ImageListBoxItem>(delegate(IProductInstallInstruction p)
						{
							return new ImageListBoxItem(p.ProductDescription + ": Could not uninstall.", 0);
						}).ToArray());

					imageListBoxControl1.Items.AddRange(tempProducts
						.FindAll(delegate(IProductInstallInstruction p)
						{
							// Products that were never selected get image 3 (product.png) and no
							// status text.
							return (!ProductsSelected.Contains(p));
						}).ConvertAll<ImageListBoxItem>(delegate(IProductInstallInstruction p)
						{
							return new ImageListBoxItem(p.ProductDescription, 3);
						}).ToArray());
				}
				else
				{
					imageListBoxControl1.Items.AddRange(tempProducts
						.FindAll(delegate(IProductInstallInstruction p)
						{
							return ProductsInstalled.Contains(p);
						}).ConvertAll<ImageListBoxItem>(delegate(IProductInstallInstruction p)
						{
							return new ImageListBoxItem(p.ProductDescription + ": Installed.", 1);
						}).ToArray());

					imageListBoxControl1.Items.AddRange(tempProducts
						.FindAll(delegate(IProductInstallInstruction p)
						{
							// A product in both ProductsInstalled and ProductsUpdated gets two
							// rows, one per group.
							return ProductsUpdated.Contains(p);
						}).ConvertAll<ImageListBoxItem>(delegate(IProductInstallInstruction p)
						{
							return new ImageListBoxItem(p.ProductDescription + ": Updated.", 1);
						}).ToArray());

					imageListBoxControl1.Items.AddRange(tempProducts
						.FindAll(delegate(IProductInstallInstruction p)
						{
							// A selected product with no success entry counts as failed. For
							// example, with Loaded A,B,C, Selected A,B and Installed A, the rows
							// are A Installed, B with image 0, then C with image 3.
							return (ProductsSelected.Contains(p)
							   && !ProductsInstalled.Contains(p)
							   && !ProductsUpdated.Contains(p));
						}).ConvertAll<ImageListBoxItem>(delegate(IProductInstallInstruction p)
						{
							return new ImageListBoxItem(p.ProductDescription, 0);
						}).ToArray());

					imageListBoxControl1.Items.AddRange(tempProducts
						.FindAll(delegate(IProductInstallInstruction p)
						{
							return (!ProductsSelected.Contains(p));
						}).ConvertAll<ImageListBoxItem>(delegate(IProductInstallInstruction p)
						{
							return new ImageListBoxItem(p.ProductDescription, 3);
						}).ToArray());
				}
            }
        }

        /// <summary>
        /// Adds under the list a link to the site of each installed or updated product.
        /// </summary>
        public void CreateLinkLabelsForIgroSite()
        {
            foreach (IProductInstallInstruction p in ProductsLoaded)
            {
                if (!ProductsInstalled.Contains(p) && !ProductsUpdated.Contains(p))
                    continue;
                LinkLabel link = new LinkLabel();
                link.Dock = DockStyle.Bottom;
                link.Text = p.ProductDescription.URLInfoAbout;
                link.LinkClicked += delegate { System.Diagnostics.Process.Start(link.Text); };
                Controls.Add(link);
            }
        }
        #endregion Routines
    }
}
