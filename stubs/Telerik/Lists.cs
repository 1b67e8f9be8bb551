// Stand-in for Telerik UI for WinForms: drop-down lists, the multi-column combo box and the checked list box.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Telerik.WinControls.Enumerations;
using Telerik.WinControls.UI.Data;

namespace Telerik.WinControls.UI
{
    public class RadListDataItem
    {
        public RadListDataItem(string text)
        {
            Text = text;
        }

        /// <summary>
        /// Text can only be set through the constructor in this stub, whereas Telerik's
        /// RadListDataItem lets Text be changed afterwards.
        /// </summary>
        public string Text { get; }

        public override string ToString() => Text;
    }

    public class RadListDataItemCollection
    {
        private readonly ComboBox.ObjectCollection _items;

        internal RadListDataItemCollection(ComboBox.ObjectCollection items)
        {
            _items = items;
        }

        public void Add(string text) => _items.Add(new RadListDataItem(text));

        public void Clear() => _items.Clear();
    }

    public class RadDropDownList : ComboBox, RadControl, ISupportInitialize
    {
        public RadDropDownList()
        {
            Items = new RadListDataItemCollection(base.Items);
        }

        public new event PositionChangedEventHandler SelectedIndexChanged;

        /// <summary>
        /// The value is only stored and no drop-down animation is ever played, unlike Telerik,
        /// where this property turns the opening animation on or off.
        /// </summary>
        public bool DropDownAnimationEnabled { get; set; }

        public new RadListDataItemCollection Items { get; }

        public new RadListDataItem SelectedItem => base.SelectedItem as RadListDataItem;

        public new RadDropDownStyle DropDownStyle
        {
            get => base.DropDownStyle == ComboBoxStyle.DropDownList ? RadDropDownStyle.DropDownList : RadDropDownStyle.DropDown;
            set => base.DropDownStyle = value == RadDropDownStyle.DropDownList ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown;
        }

        public override string Text
        {
            get => base.DropDownStyle == ComboBoxStyle.DropDownList ? SelectedItem?.Text ?? "" : base.Text;
            set
            {
                RadListDataItem item = base.Items.Cast<RadListDataItem>().FirstOrDefault(x => x.Text == value);
                if (item != null)
                {
                    base.SelectedItem = item;
                }
                else if (base.DropDownStyle != ComboBoxStyle.DropDownList)
                {
                    base.Text = value;
                }
            }
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            if (SelectedIndex >= 0)
            {
                SelectedIndexChanged?.Invoke(this, new PositionChangedEventArgs());
            }
        }

        void ISupportInitialize.BeginInit() => SuspendLayout();
        void ISupportInitialize.EndInit() => ResumeLayout();
    }

    public class GridViewDataColumn
    {
        public string Name { get; set; }
        public string HeaderText { get; set; }
        public int Width { get; set; } = 100;
    }

    public class GridViewTextBoxColumn : GridViewDataColumn
    {
    }

    public class TableViewDefinition
    {
    }

    public class GridViewColumnCollection : Collection<GridViewDataColumn>
    {
        public GridViewDataColumn this[string name] => this.FirstOrDefault(x => x.Name == name);

        public void AddRange(params GridViewDataColumn[] columns)
        {
            foreach (GridViewDataColumn column in columns)
            {
                Add(column);
            }
        }
    }

    public class MasterGridViewTemplate : ISupportInitialize
    {
        private readonly Control _owner;

        internal MasterGridViewTemplate(Control owner)
        {
            _owner = owner;
        }

        public bool AllowAddNewRow { get; set; }
        public bool AllowCellContextMenu { get; set; }
        public bool AllowColumnChooser { get; set; }
        public bool EnableGrouping { get; set; }
        public bool ShowFilteringRow { get; set; }
        public TableViewDefinition ViewDefinition { get; set; }
        public GridViewColumnCollection Columns { get; } = new GridViewColumnCollection();

        void ISupportInitialize.BeginInit() => _owner.SuspendLayout();
        void ISupportInitialize.EndInit() => _owner.ResumeLayout();
    }

    public class RadGridView : Control, ISupportInitialize
    {
        public RadGridView()
        {
            MasterTemplate = new MasterGridViewTemplate(this);
        }

        public MasterGridViewTemplate MasterTemplate { get; }
        public bool ReadOnly { get; set; }
        public bool ShowGroupPanel { get; set; }

        void ISupportInitialize.BeginInit() => SuspendLayout();
        void ISupportInitialize.EndInit() => ResumeLayout();
    }

    public class RadMultiColumnComboBoxElement
    {
        internal RadMultiColumnComboBoxElement(GridViewColumnCollection columns)
        {
            Columns = columns;
        }

        public GridViewColumnCollection Columns { get; }
    }

    public class RadMultiColumnComboBox : ComboBox, RadControl, ISupportInitialize
    {
        private object _dataSource;
        private bool _binding;

        public RadMultiColumnComboBox()
        {
            MultiColumnComboBoxElement = new RadMultiColumnComboBoxElement(Columns);
            DrawMode = DrawMode.OwnerDrawFixed;
        }

        /// <summary>
        /// The grid is never shown in this stub: it only holds the columns and the font used to
        /// paint each row inside a plain combo list, whereas Telerik opens this RadGridView as the
        /// drop-down.
        /// </summary>
        public RadGridView EditorControl { get; } = new RadGridView();

        public RadMultiColumnComboBoxElement MultiColumnComboBoxElement { get; }

        public GridViewColumnCollection Columns => EditorControl.MasterTemplate.Columns;

        public new object DataSource
        {
            get => _dataSource;
            // The rows are copied from the source once, when the property is set, so later changes
            // to a bound list do not show up, unlike Telerik's data binding, which follows changes
            // raised by the list.
            set
            {
                _binding = true;
                try
                {
                    string text = Text;
                    _dataSource = value;
                    Items.Clear();
                    if (Columns.Count == 0)
                    {
                        foreach (PropertyDescriptor property in ListBindingHelper.GetListItemProperties(value))
                        {
                            Columns.Add(new GridViewTextBoxColumn { Name = property.Name, HeaderText = property.DisplayName });
                        }
                    }
                    foreach (object item in value as IEnumerable ?? new object[0])
                    {
                        Items.Add(item);
                    }
                    Text = text;
                }
                finally
                {
                    _binding = false;
                }
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            if (!_binding)
            {
                base.OnTextChanged(e);
            }
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            if (!_binding)
            {
                base.OnSelectedIndexChanged(e);
            }
        }

        protected override void OnDropDown(EventArgs e)
        {
            DropDownWidth = Math.Max(Width, Columns.Sum(x => x.Width));
            base.OnDropDown(e);
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index >= 0)
            {
                object item = Items[e.Index];
                PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(item);
                int x = e.Bounds.X;
                foreach (GridViewDataColumn column in Columns.Count > 0 ? (IEnumerable<GridViewDataColumn>)Columns : new[] { new GridViewDataColumn { Width = e.Bounds.Width } })
                {
                    object value = column.Name == null ? GetItemText(item) : properties.Find(column.Name, false)?.GetValue(item);
                    Rectangle bounds = new Rectangle(x, e.Bounds.Y, column.Width, e.Bounds.Height);
                    TextRenderer.DrawText(e.Graphics, Convert.ToString(value), EditorControl.Font, bounds, e.ForeColor, TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter);
                    x += column.Width;
                }
            }
            e.DrawFocusRectangle();
        }

        void ISupportInitialize.BeginInit() => SuspendLayout();
        void ISupportInitialize.EndInit() => ResumeLayout();
    }

    public class ListViewDataItem : ListViewItem
    {
        public object Key { get; set; }

        public ToggleState CheckState
        {
            get => Checked ? ToggleState.On : ToggleState.Off;
            set => Checked = value == ToggleState.On;
        }
    }

    public class ListViewDataItemCollection : IEnumerable<ListViewDataItem>
    {
        private readonly ListView.ListViewItemCollection _items;

        internal ListViewDataItemCollection(ListView.ListViewItemCollection items)
        {
            _items = items;
        }

        public void Add(ListViewDataItem item) => _items.Add(item);

        public IEnumerator<ListViewDataItem> GetEnumerator() => _items.Cast<ListViewDataItem>().ToList().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class RadCheckedListBox : ListView, RadControl, ISupportInitialize
    {
        public RadCheckedListBox()
        {
            CheckBoxes = true;
            View = View.List;
            Items = new ListViewDataItemCollection(base.Items);
        }

        public new ListViewDataItemCollection Items { get; }

        public new IEnumerable<ListViewDataItem> CheckedItems => Items.Where(x => x.Checked);

        void ISupportInitialize.BeginInit() => SuspendLayout();
        void ISupportInitialize.EndInit() => ResumeLayout();
    }
}
