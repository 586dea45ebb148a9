/*
 * Registers a plugin entry that maps to the report type StockSale2, with its caption, an access
 * check and a module ID. IsHaveRight derives its right key from GetModuleID.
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
    public class ExtenDataStockSale2 : IPluginEx, IPluginEx2, IPluginExModuleID
    {
        #region IPluginEx 成员

        public string GetText()
        {
            return "销售库存对比报表";
        }

        /// <summary>
        /// The key checked is "Plugin_RptStockSale", even though the mapped type is StockSale2; the
        /// ID "RptStockSale_CustHorizontal" belongs to the StockSale entry.
        /// </summary>
        public bool IsHaveRight()
        {
            return AccessRightManager.IsHaveRight("Plugin_" + GetModuleID());
        }
        #endregion
        #region IPluginEx2 成员
        public string ReplaceModule()
        {
            return "";
        }
        public Type MappingType()
        {
            return typeof(StockSale2);
        }
        #endregion
        #region IPluginExModuleID 成员
        public string GetModuleID()
        {
            return "RptStockSale";
        }
        #endregion
    }
}
