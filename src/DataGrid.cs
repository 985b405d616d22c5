/*
 * Binds the grid to its own list, Datas, through a BindingSource. A List<T> raises no change
 * events, so AddData and ClearData reset the bindings to make the grid redraw. Items put straight
 * into Datas show only at the next reset.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Obsalin
{
    /// <summary>
    /// A read-only grid that shows its list, Datas, a row an item.
    /// </summary>
    public class DataGrid<T> : DataGridView
    {
        private readonly BindingSource source = new BindingSource();

        public DataGrid()
        {
            ReadOnly = true;
            AllowUserToAddRows = false;
            source.DataSource = Datas;
            DataSource = source;
        }

        public List<T> Datas { get; } = new List<T>();

        public void AddData(T item)
        {
            Datas.Add(item);
            source.ResetBindings(false);
        }

        public void ClearData()
        {
            Datas.Clear();
            source.ResetBindings(false);
        }
    }
}
