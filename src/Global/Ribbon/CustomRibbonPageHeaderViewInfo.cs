using DevExpress.XtraBars.Ribbon.ViewInfo;

namespace Global.Ribbon
{
    /// <summary>
    /// Page header view info of the transparent ribbon.
    /// </summary>
    public class CustomRibbonPageHeaderViewInfo : RibbonPageHeaderViewInfo
    {
        public CustomRibbonPageHeaderViewInfo(RibbonViewInfo viewInfo) : base(viewInfo)
        {
        }
    }
}
