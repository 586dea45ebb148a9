/*
 * Registers a plugin entry for the report type StockSaleTotal. It gives a caption, checks a module
 * right and returns a client module path from ReplaceModule alongside the mapped type.
 */
using System;
using System.Windows.Forms;
using Torvoza.Eip;
using System.Data;
using Torvoza.Plugin.Agent;
using Torvoza.Core;
using Torvoza.Report.Core;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using Dorvitec.Generic;
using Torvoza.Eip.Controls;
using PluginManager;
using DevExpress.XtraBars;
using DevExpress.XtraEditors.Controls;

namespace Torvoza.Plugin
{
    public class ExtenDataStockSaleTotal : IPluginEx, IPluginEx2
    {
        #region IPluginEx 成员

        public string GetText()
        {
            return "销售库存对比汇总报表";
        }

        /// <summary>
        /// The right key "RptStockSaleTotal" is a fixed literal. It does not come from a module ID
        /// method, since this class has none.
        /// </summary>
        public bool IsHaveRight()
        {
            return RightAddList.IsHaveModuleRightStatic("RptStockSaleTotal");
        }
        #endregion
        #region IPluginEx2 成员
        public string ReplaceModule()
        {
            return "Torvoza.Report.Client.Sale.StockSaleTotal";
        }
        public Type MappingType()
        {
            return typeof(StockSaleTotal);
        }
        #endregion
    }
}
