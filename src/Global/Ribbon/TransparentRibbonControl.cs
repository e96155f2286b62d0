/*
 * Plugs a custom view-info chain into the DevExpress ribbon: the control builds a
 * CustromRibbonViewInfo, which in turn supplies a CustomRibbonPageHeaderViewInfo for the
 * page-header area.
 */
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraBars.Ribbon.Drawing;
using DevExpress.XtraBars.Ribbon.ViewInfo;
using NLog;
using System.Windows.Forms;

namespace Global.Ribbon
{
    public class TransparentRibbonControl : RibbonControl
    {
        protected override RibbonViewInfo CreateViewInfo()
        {
            return new CustromRibbonViewInfo(this);
        }
    }

    internal class CustromRibbonViewInfo : RibbonViewInfo
    {
        public CustromRibbonViewInfo(RibbonControl ribbon) : base(ribbon)
        {
        }

        /// <summary>
        /// The base view info calls this to create the page-header layout object, so replacing it
        /// here changes only the header area.
        /// </summary>
        protected override RibbonPageHeaderViewInfo CreateHeaderInfo()
        {
            return new CustomRibbonPageHeaderViewInfo(this);
        }
    }
}
