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

        #region Routines
        /// <summary>
        /// Refreshes the result.
        /// </summary>
        public void RefreshResult()
        {
            // This also removes the placeholder rows added by InitializeComponent, so they never
            // appear at run time.
            imageListBoxControl1.Items.Clear();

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
                            // A product that was selected but not removed is reported as "Could
                            // not uninstall.", with image 0 (product_stop).
                            return (ProductsSelected.Contains(p)
                               && !ProductsRemoved.Contains(p));
                        }).ConvertAll<ImageListBoxItem>(delegate(IProductInstallInstruction p)
                        {
                            return new ImageListBoxItem(p.ProductDescription+": Could not uninstall.", 0);
                        }).ToArray());

                    imageListBoxControl1.Items.AddRange(tempProducts
                        .FindAll(delegate(IProductInstallInstruction p)
                        {
                            // An unselected product gets plain text and image 3 (product.png), in
                            // both modes.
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
                            // A product in both ProductsInstalled and ProductsUpdated is listed
                            // twice, once as Installed and once as Updated.
                            return ProductsUpdated.Contains(p);
                        }).ConvertAll<ImageListBoxItem>(delegate(IProductInstallInstruction p)
                        {
                            return new ImageListBoxItem(p.ProductDescription + ": Updated.", 1);
                        }).ToArray());

                    imageListBoxControl1.Items.AddRange(tempProducts
                        .FindAll(delegate(IProductInstallInstruction p)
                        {
                            // Anything selected that is in neither success list is shown as a
                            // failure with image 0 and no status text. For example, with Loaded
                            // A,B,C, Selected A,B and Installed A, the rows are "A: Installed.",
                            // then B with image 0, then C with image 3.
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
        #endregion Routines
    }
}
