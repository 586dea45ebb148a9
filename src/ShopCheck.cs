using System;
using Torvoza.Report.Core;

namespace Torvoza.Plugin
{
    /// <summary>
    /// The channel retail receipt report (渠道零售单报表).
    /// Its pictures are filled in once its rows are shown.
    /// </summary>
    public class ShopCheck : BaseReport
    {
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            new GoodsPicture(this).ShowPictureToGrid();
        }
    }
}
