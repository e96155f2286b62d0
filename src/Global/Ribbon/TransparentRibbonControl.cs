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
            return new CustomRibbonViewInfo(this);
        }
    }

    internal class CustomRibbonViewInfo : RibbonViewInfo
    {
        public CustomRibbonViewInfo(RibbonControl ribbon) : base(ribbon)
        {
        }

        protected override RibbonPageHeaderViewInfo CreateHeaderInfo()
        {
            return new CustomRibbonPageHeaderViewInfo(this);
        }
    }
}
