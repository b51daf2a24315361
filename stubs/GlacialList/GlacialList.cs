// Stands in for GlacialComponents.Controls.GlacialList, an outside WinForms list control with
// embedded controls in its cells (served by no registry). Only the members that the sounder output
// form (050) and the interpretation views (051) call are here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace GlacialComponents.Controls
{
    public enum ColumnSortState { Descending, Ascending, SortedDown, SortedUp }
    public enum GLGridLines { gridBoth, gridVertical, gridHorizontal, gridNone, Both }
    public enum GLGridLineStyles { gridSolid, gridDashed, Dotted }
    public enum GLGridTypes { gridOnExists, gridNormal, Columns }
    public enum GLHeaderStyles { Normal, SuperFlat, XP }

    public delegate void ChangedEventHandler(object source, ChangedEventArgs e);

    /// <summary>
    /// A change of an item (such as its selection).
    /// </summary>
    public class ChangedEventArgs : EventArgs
    {
        public ChangedEventArgs(GLItem item)
        {
            Item = item;
        }

        public GLItem Item { get; private set; }
    }

    /// <summary>
    /// A column: header text and width; the cells of the column lie below it.
    /// </summary>
    public class GLColumn
    {
        public ArrayList ActiveControlItems { get; set; } = new ArrayList();
        public bool CheckBoxes { get; set; }
        public int ImageIndex { get; set; } = -1;
        public ColumnSortState LastSortState { get; set; }
        public string Name { get; set; }
        public GlacialList Parent { get; set; }
        public string Text { get; set; }
        public ContentAlignment TextAlignment { get; set; }
        public int Width { get; set; } = 100;
    }

    /// <summary>
    /// The columns of a list.
    /// </summary>
    public class GLColumnCollection : List<GLColumn>
    {
        private readonly GlacialList _owner;

        public GLColumnCollection(GlacialList owner)
        {
            _owner = owner;
        }

        public new void AddRange(IEnumerable<GLColumn> columns)
        {
            foreach (var column in columns)
            {
                column.Parent = _owner;
                Add(column);
            }
        }
    }

    /// <summary>
    /// One cell of an item: text, back colour and an optional embedded control.
    /// </summary>
    public class GLSubItem
    {
        public string Text { get; set; } = string.Empty;
        public Color BackColor { get; set; }
        public Control Control { get; set; }
    }

    /// <summary>
    /// One row: its cells (one per column), its selection and a user object.
    /// </summary>
    public class GLItem
    {
        private readonly List<GLSubItem> _subItems = new List<GLSubItem>();
        private bool _selected;

        public GLItem(GlacialList parent)
        {
            Parent = parent;
        }

        public GlacialList Parent { get; private set; }

        public object UserObject { get; set; }

        public bool Checked { get; set; }

        public event ChangedEventHandler ChangedEvent;

        /// <summary> The cells, grown on demand to the index asked for. </summary>
        public IList<GLSubItem> SubItems
        {
            get
            {
                int columns = Math.Max(Parent == null ? 0 : Parent.Columns.Count, 1);
                while (_subItems.Count < columns)
                {
                    _subItems.Add(new GLSubItem());
                }
                return _subItems;
            }
        }

        /// <summary> The text of the first cell. </summary>
        public string Text
        {
            get { return SubItems[0].Text; }
            set { SubItems[0].Text = value; }
        }

        public bool Selected
        {
            get { return _selected; }
            set
            {
                if (_selected == value)
                {
                    return;
                }
                _selected = value;
                ChangedEvent?.Invoke(this, new ChangedEventArgs(this));
            }
        }
    }

    /// <summary>
    /// The rows of a list.
    /// </summary>
    public class GLItemCollection : IEnumerable
    {
        private readonly GlacialList _owner;
        private readonly List<GLItem> _items = new List<GLItem>();

        public GLItemCollection(GlacialList owner)
        {
            _owner = owner;
        }

        public int Count => _items.Count;

        public GLItem this[int index]
        {
            get { return _items[index]; }
            set { _items[index] = value; }
        }

        /// <summary> Adds a row whose first cell shows text. </summary>
        public GLItem Add(string text)
        {
            var item = new GLItem(_owner);
            item.Text = text;
            _items.Add(item);
            _owner.Refresh();
            return item;
        }

        public void Remove(GLItem item)
        {
            _items.Remove(item);
            foreach (var subItem in item.SubItems)
            {
                if (subItem.Control != null)
                {
                    _owner.Controls.Remove(subItem.Control);
                }
            }
            _owner.Refresh();
        }

        public void Clear()
        {
            foreach (var item in _items.ToArray())
            {
                Remove(item);
            }
        }

        public int FindItemIndex(GLItem item)
        {
            return _items.IndexOf(item);
        }

        /// <summary> The selected rows, in list order. </summary>
        public ArrayList SelectedItems
        {
            get
            {
                var selected = new ArrayList();
                foreach (var item in _items)
                {
                    if (item.Selected)
                    {
                        selected.Add(item);
                    }
                }
                return selected;
            }
        }

        public IEnumerator GetEnumerator()
        {
            return _items.GetEnumerator();
        }
    }

    /// <summary>
    /// A list of rows under a header of columns; each cell may hold a control, which the list
    /// places in the cell's rectangle. Clicking a row selects it.
    /// </summary>
    public class GlacialList : Control
    {
        public GlacialList()
        {
            Columns = new GLColumnCollection(this);
            Items = new GLItemCollection(this);
        }

        public GLColumnCollection Columns { get; private set; }
        public GLItemCollection Items { get; private set; }
        public ArrayList SelectedItems => Items.SelectedItems;

        /// <summary>
        /// This stub only stores these settings. It draws no grid lines, alternating colours,
        /// images, checkboxes or hot tracking, and it neither sorts nor lets columns be resized.
        /// GlacialList acts on these properties.
        /// </summary>
        public bool AllowColumnResize { get; set; }
        public bool AllowMultiselect { get; set; }
        public Color AlternateBackground { get; set; }
        public bool AlternatingColors { get; set; }
        public bool AutoHeight { get; set; }
        public GLItem FocusedItem { get; set; }
        public bool FullRowSelect { get; set; }
        public Color GridColor { get; set; }
        public GLGridLineStyles GridLineStyle { get; set; }
        public GLGridLines GridLines { get; set; }
        public GLGridTypes GridTypes { get; set; }
        public int HeaderHeight { get; set; } = 22;
        public GLHeaderStyles HeaderStyle { get; set; }
        public bool HeaderVisible { get; set; } = true;
        public bool HeaderWordWrap { get; set; }
        public int HotColumnIndex { get; set; }
        public bool HotColumnTracking { get; set; }
        public int HotItemIndex { get; set; }
        public bool HotItemTracking { get; set; }
        public Color HotTrackingColor { get; set; }
        public ImageList ImageList { get; set; }
        public int ItemHeight { get; set; } = 22;
        public bool ItemWordWrap { get; set; }
        public int MaxHeight { get; set; }
        public bool Selectable { get; set; } = true;
        public Color SelectedTextColor { get; set; }
        public Color SelectionColor { get; set; }
        public bool ShowBorder { get; set; }
        public bool ShowFocusRect { get; set; }
        public int SortIndex { get; set; }
        public bool Sorting { get; set; }
        public Color SuperFlatHeaderColor { get; set; }

        /// <summary> Places the cell controls, then repaints. </summary>
        public override void Refresh()
        {
            int top = HeaderVisible ? HeaderHeight : 0;
            int row = 0;
            foreach (GLItem item in Items)
            {
                int left = 0;
                for (int c = 0; c < Columns.Count; c++)
                {
                    var control = item.SubItems[c].Control;
                    if (control != null)
                    {
                        control.Bounds = new Rectangle(left, top + row * ItemHeight, Columns[c].Width, ItemHeight);
                        if (!Controls.Contains(control))
                        {
                            Controls.Add(control);
                        }
                    }
                    left += Columns[c].Width;
                }
                row++;
            }
            base.Refresh();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            int top = HeaderVisible ? HeaderHeight : 0;
            int index = (e.Y - top) / Math.Max(ItemHeight, 1);
            // Here a click always selects the single row under the pointer and clears every other
            // row, ignoring AllowMultiselect. GlacialList can extend a selection across several
            // rows.
            if (!Selectable || e.Y < top || index >= Items.Count)
            {
                return;
            }
            foreach (GLItem item in Items)
            {
                item.Selected = false;
            }
            Items[index].Selected = true;
            FocusedItem = Items[index];
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int top = HeaderVisible ? HeaderHeight : 0;
            int left = 0;
            if (HeaderVisible)
            {
                foreach (var column in Columns)
                {
                    TextRenderer.DrawText(e.Graphics, column.Text, Font, new Rectangle(left, 0, column.Width, HeaderHeight), ForeColor);
                    left += column.Width;
                }
            }
            int row = 0;
            foreach (GLItem item in Items)
            {
                left = 0;
                for (int c = 0; c < Columns.Count; c++)
                {
                    var cell = new Rectangle(left, top + row * ItemHeight, Columns[c].Width, ItemHeight);
                    var subItem = item.SubItems[c];
                    using (var brush = new SolidBrush(item.Selected ? SelectionColor : subItem.BackColor.IsEmpty ? BackColor : subItem.BackColor))
                    {
                        e.Graphics.FillRectangle(brush, cell);
                    }
                    if (subItem.Control == null)
                    {
                        TextRenderer.DrawText(e.Graphics, subItem.Text, Font, cell, item.Selected ? SelectedTextColor : ForeColor);
                    }
                    left += Columns[c].Width;
                }
                row++;
            }
        }
    }
}
