/*
 * Registers a plugin entry that maps to the report type StockDistribution, with its caption, an
 * access check and a module ID. GetModuleID is the one place the ID is defined, and IsHaveRight
 * builds its right key from it.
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
    public class ExtenDataStockDistribution : IPluginEx, IPluginEx2, IPluginExModuleID
    {

        #region IPluginEx 成员

        public string GetText()
        {
            return "库存分布报表";
        }

        /// <summary>
        /// The right key is "Plugin_" plus the module ID, here "Plugin_RptStockDistribution", so
        /// editing GetModuleID also changes which right is checked.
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
            return typeof(StockDistribution);
        }
        #endregion
        #region IPluginExModuleID 成员
        public string GetModuleID()
        {
            return "RptStockDistribution";
        }
        #endregion
    }
}
