// Stand-in for the client's report framework (Torvoza.Report.Core): a report window whose ReportControl
// shows the report's rows from the application server in a grid, with a progress item below it.
using System;
using System.Data;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Grid;
using Torvoza.Plugin.Agent;

namespace Torvoza.Report.Core
{
    public class BaseReport : XtraForm
    {
        public ReportControl ReportControl { get; } = new ReportControl();

        public BaseReport()
        {
            Width = 900;
            Height = 600;
            Controls.Add(ReportControl);
        }

        /// <summary>Asks the server for the rows of the table named after the report's class.</summary>
        protected override void OnLoad(EventArgs e)
        {
            ReportControl.DataSource = ApplicationServer.Read().Tables[GetType().Name];
            base.OnLoad(e);
        }
    }

    public class ReportControl : UserControl
    {
        private DataTable dataSource;

        public GridView GridView { get; } = new GridView();
        public BarEditItem ProgressBarEditItem { get; } = new BarEditItem { Edit = new RepositoryItemProgressBar() };

        public ReportControl()
        {
            Dock = DockStyle.Fill;
            var status = new StatusStrip();
            status.Items.AddRange(ProgressBarEditItem.Items);
            Controls.Add(GridView.Grid);
            Controls.Add(status);
        }

        public DataTable DataSource
        {
            get { return dataSource; }
            set { dataSource = value; GridView.Show(value); }
        }

        /// <summary>This framework fills no pictures itself.</summary>
        public bool IsContainsPicture()
        {
            return false;
        }
    }
}
