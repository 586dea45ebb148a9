using System;
using Torvoza.Report.Core;

namespace Torvoza.Plugin
{
    /// <summary>
    /// The sales-versus-stock report with channels laid out across (销售库存对比报表(渠道横排)).
    /// Its pictures are filled in once its rows are shown.
    /// </summary>
    public class StockSale : BaseReport
    {
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            new GoodsPicture(this).ShowPictureToGrid();
        }
    }
}
