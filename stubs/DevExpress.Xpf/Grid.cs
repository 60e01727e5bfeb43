// Stand-in for DevExpress.Xpf.Grid (DevExpress is not served): a grid that shows the rows of
// DataSource or ItemsSource in its columns, done by WPF's DataGrid.
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace DevExpress.Xpf.Grid
{
    /// <summary>
    /// Only None and AddNew exist here, unlike DevExpress, which also has KeepOld and RemoveOld.
    /// </summary>
    public enum AutoGenerateColumnsMode
    {
        None,
        AddNew
    }

    public class GridColumn : DataGridTextColumn
    {
        private string fieldName;

        public string FieldName
        {
            get { return fieldName; }
            set
            {
                fieldName = value;
                Binding = new Binding(value);
            }
        }
    }

    public class TableView
    {
        private DataGrid grid;

        /// <summary>
        /// Read only once, when the view is assigned to a grid, so later changes have no effect
        /// here, unlike DevExpress, where AllowEditing applies at any time; ShowGroupPanel does
        /// nothing here.
        /// </summary>
        public bool AllowEditing { get; set; } = true;

        public bool ShowGroupPanel { get; set; }

        internal void Attach(DataGrid owner)
        {
            grid = owner;
            grid.IsReadOnly = !AllowEditing;
        }

        public void CommitEditing()
        {
            if (grid != null)
            {
                grid.CommitEdit(DataGridEditingUnit.Row, true);
            }
        }
    }

    public class GridControl : Decorator
    {
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
            "ItemsSource", typeof(object), typeof(GridControl),
            new PropertyMetadata(null, (d, e) => ((GridControl)d).grid.ItemsSource = e.NewValue as IEnumerable));

        private readonly DataGrid grid = new DataGrid { AutoGenerateColumns = false, CanUserAddRows = false };
        private TableView view;
        private object dataSource;

        public GridControl()
        {
            Child = grid;
        }

        public object ItemsSource
        {
            get { return GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public object DataSource
        {
            get { return dataSource; }
            set
            {
                dataSource = value;
                grid.ItemsSource = value as IEnumerable;
            }
        }

        public ObservableCollection<DataGridColumn> Columns
        {
            get { return grid.Columns; }
        }

        public AutoGenerateColumnsMode AutoGenerateColumns
        {
            get { return grid.AutoGenerateColumns ? AutoGenerateColumnsMode.AddNew : AutoGenerateColumnsMode.None; }
            set { grid.AutoGenerateColumns = value != AutoGenerateColumnsMode.None; }
        }

        public TableView View
        {
            get { return view; }
            set
            {
                view = value;
                view.Attach(grid);
            }
        }

        public object SelectedItem
        {
            get { return grid.SelectedItem; }
        }

        public void RefreshData()
        {
            grid.Items.Refresh();
        }
    }
}
