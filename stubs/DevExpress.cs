// Stand-in for the DevExpress grid, editor and bar controls: plain Windows Forms controls under the
// names and members that the plug-in uses.
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    public class XtraForm : Form
    {
    }
}

namespace DevExpress.XtraEditors.Controls
{
    public enum ProgressViewStyle { Solid, Broken }

    public enum PictureSizeMode { Clip, Stretch, Zoom }
}

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItem
    {
    }

    public class RepositoryItemProgressBar : RepositoryItem
    {
        public ProgressViewStyle ProgressViewStyle { get; set; }
        public bool PercentView { get; set; }
        public bool ShowTitle { get; set; }
        public int Minimum { get; set; }
        public int Maximum { get; set; } = 100;
    }

    public class RepositoryItemPictureEdit : RepositoryItem
    {
        public string NullText { get; set; }
        public PictureSizeMode SizeMode { get; set; }
    }
}

namespace DevExpress.XtraBars
{
    public enum BarItemVisibility { Always, Never }

    /// <summary>A caption and a progress bar on a status strip.</summary>
    public class BarEditItem
    {
        private readonly ToolStripLabel label = new ToolStripLabel { Visible = false };
        private readonly ToolStripProgressBar bar = new ToolStripProgressBar { Visible = false };
        private BarItemVisibility visibility = BarItemVisibility.Never;
        private object editValue;

        public ToolStripItem[] Items { get { return new ToolStripItem[] { label, bar }; } }
        public RepositoryItem Edit { get; set; }
        public string Caption { get { return label.Text; } set { label.Text = value; } }

        public BarItemVisibility Visibility
        {
            get { return visibility; }
            set { visibility = value; label.Visible = bar.Visible = value == BarItemVisibility.Always; }
        }

        /// <summary>The progress value, shown within the editor's Minimum and Maximum.</summary>
        public object EditValue
        {
            get { return editValue; }
            set
            {
                editValue = value;
                // Unlike DevExpress, where EditValue only stores the value for its editor, this
                // stub casts Edit to a progress bar and clamps the value into that bar's range.
                // Setting it under any other editor throws, and an out-of-range value is shown at
                // the nearer end.
                var progress = (RepositoryItemProgressBar)Edit;
                bar.Minimum = progress.Minimum;
                bar.Maximum = progress.Maximum;
                bar.Value = Math.Max(progress.Minimum, Math.Min(progress.Maximum, Convert.ToInt32(value)));
            }
        }
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    /// <summary>Shows a DataTable in a DataGridView, a column for each data column.</summary>
    public class GridView
    {
        public readonly DataGridView Grid = new DataGridView { Dock = DockStyle.Fill, AutoGenerateColumns = false, ReadOnly = true, AllowUserToAddRows = false };
        public GridColumnCollection Columns { get; } = new GridColumnCollection();

        public GridView()
        {
            // An empty picture cell is formatted as no image: the image cell cannot convert DBNull.
            Grid.CellFormatting += (sender, e) => { if (e.Value == DBNull.Value && Grid.Columns[e.ColumnIndex] is DataGridViewImageColumn) { e.Value = null; e.FormattingApplied = true; } };
        }

        public void Show(DataTable table)
        {
            foreach (DataColumn dataColumn in table.Columns)
            {
                var column = dataColumn.DataType == typeof(byte[]) ? new DataGridViewImageColumn() : (DataGridViewColumn)new DataGridViewTextBoxColumn();
                column.Name = column.DataPropertyName = column.HeaderText = dataColumn.ColumnName;
                Grid.Columns.Add(column);
                Columns.Add(new GridColumn(column, dataColumn.DataType));
            }
            Grid.DataSource = table;
        }
    }

    public class GridColumnCollection
    {
        private readonly Dictionary<string, GridColumn> columns = new Dictionary<string, GridColumn>();

        /// <summary>The column of that name, or null when the grid has none.</summary>
        public GridColumn this[string name]
        {
            get { GridColumn column; return columns.TryGetValue(name, out column) ? column : null; }
        }

        internal void Add(GridColumn column)
        {
            columns.Add(column.Name, column);
        }
    }

    public class GridColumn
    {
        private readonly DataGridViewColumn column;
        private RepositoryItem columnEdit;

        internal GridColumn(DataGridViewColumn column, Type columnType)
        {
            this.column = column;
            ColumnType = columnType;
        }

        internal string Name { get { return column.Name; } }
        public Type ColumnType { get; }
        public int Width { get { return column.Width; } set { column.Width = value; } }

        /// <summary>A picture editor shows the column's pictures zoomed to the cell when its SizeMode is Zoom.</summary>
        public RepositoryItem ColumnEdit
        {
            get { return columnEdit; }
            set
            {
                columnEdit = value;
                var picture = value as RepositoryItemPictureEdit;
                var imageColumn = column as DataGridViewImageColumn;
                // Only Zoom reaches the cell here: Stretch leaves the column's default layout and
                // NullText is never shown, whereas the DevExpress picture editor applies each
                // SizeMode and shows NullText for an empty picture.
                if (picture != null && imageColumn != null && picture.SizeMode == PictureSizeMode.Zoom) imageColumn.ImageLayout = DataGridViewImageCellLayout.Zoom;
            }
        }
    }
}
