using System;
using Torvoza.Report.Core;

namespace Torvoza.Plugin
{
    /// <summary>
    /// The sales-versus-stock summary report (销售库存对比汇总报表).
    /// Its pictures are filled in once its rows are shown.
    /// </summary>
    public class StockSaleTotal : BaseReport
    {
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            new GoodsPicture(this).ShowPictureToGrid();
        }
    }
}
