/*
 * Registers a plugin entry for the report type ShopCheck. It gives a caption, checks a module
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
    public class ExtenDataShopCheck : IPluginEx, IPluginEx2
    {
        #region IPluginEx 成员

        public string GetText()
        {
            return "渠道零售单报表";
        }

        /// <summary>
        /// The right key "RptCheck" is a fixed literal here. It is not built from a module ID the
        /// way the right keys of the GetModuleID plugins are.
        /// </summary>
        public bool IsHaveRight()
        {
            return RightAddList.IsHaveModuleRightStatic("RptCheck");
        }
        #endregion
        #region IPluginEx2 成员
        public string ReplaceModule()
        {
            return "Torvoza.Report.Client.Customer.ShopCheck";
        }
        public Type MappingType()
        {
            return typeof(ShopCheck);
        }
        #endregion
    }
}
