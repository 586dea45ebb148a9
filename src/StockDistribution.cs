using System;
using Torvoza.Report.Core;

namespace Torvoza.Plugin
{
    /// <summary>
    /// The stock distribution report (库存分布报表).
    /// Its pictures are filled in once its rows are shown.
    /// </summary>
    public class StockDistribution : BaseReport
    {
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            new GoodsPicture(this).ShowPictureToGrid();
        }
    }
}
