// Stand-in for ObjectListView (BrightIdeasSoftware): only the members that the MigrateToGmail Designer sets
// and the form calls, over WinForms' own ListView in virtual mode. Each row shows its object's AspectName values.
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace BrightIdeasSoftware
{
    public class OLVColumn : ColumnHeader
    {
        public string AspectName { get; set; }
        public Rectangle? CellPadding { get; set; }
        public bool FillsFreeSpace { get; set; }
    }

    public class ObjectListView : ListView, ISupportInitialize
    {
        public enum ColumnSelectBehaviour
        {
            Submenu
        }

        private readonly List<object> objects = new List<object>();

        public List<OLVColumn> AllColumns { get; } = new List<OLVColumn>();
        public bool HeaderWordWrap { get; set; }
        public bool IncludeColumnHeadersInCopy { get; set; }
        public int RowHeight { get; set; }
        public ColumnSelectBehaviour SelectColumnsOnRightClickBehaviour { get; set; }
        public bool ShowImagesOnSubItems { get; set; }
        public bool UseSubItemCheckBoxes { get; set; }
        public bool UseExplorerTheme { get; set; }
        public bool UseFiltering { get; set; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        public void AddObjects(ICollection modelObjects)
        {
            objects.AddRange(modelObjects.Cast<object>());
            VirtualListSize = objects.Count;
        }

        public void AddObject(object modelObject)
        {
            AddObjects(new[] { modelObject });
        }

        /// <summary>
        /// The argument is ignored and the whole list is repainted, whereas ObjectListView redraws
        /// only that object's row.
        /// </summary>
        public void RefreshObject(object modelObject)
        {
            Invalidate();
        }

        public int GetItemCount()
        {
            return objects.Count;
        }

        protected override void OnRetrieveVirtualItem(RetrieveVirtualItemEventArgs e)
        {
            object row = objects[e.ItemIndex];
            // A dotted AspectName, which ObjectListView follows through nested properties, finds
            // no property here, so the lookup throws.
            e.Item = new ListViewItem(Columns.Cast<OLVColumn>().Select(column => (row.GetType().GetProperty(column.AspectName).GetValue(row, null) ?? "").ToString()).ToArray());
        }
    }

    public class FastObjectListView : ObjectListView
    {
    }
}
