using System;
using Torvoza.Report.Core;

namespace Torvoza.Plugin
{
    /// <summary>
    /// The sales-versus-stock report (销售库存对比报表).
    /// Its pictures are filled in once its rows are shown.
    /// </summary>
    public class StockSale2 : BaseReport
    {
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            new GoodsPicture(this).ShowPictureToGrid();
        }
    }
}
