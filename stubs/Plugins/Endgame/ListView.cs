// Stand-in for Endgame's ListView (plugin stand-in, not the vendor's code): keeps its columns and items, draws nothing.
using System.Collections.Generic;
using UnityEngine;

namespace Endgame
{
    public class ColumnHeader
    {
        public string Text { get; set; }
        public int Width { get; set; }
        public int FontSize { get; set; }
    }

    public class ListViewItem
    {
        public class ListViewSubItem
        {
            public string Text { get; set; }
            public int FontSize { get; set; }
        }

        public ListViewItem(string[] subItemTexts)
        {
            foreach (string text in subItemTexts)
            {
                SubItems.Add(new ListViewSubItem { Text = text });
            }
        }

        public int FontSize { get; set; }
        public List<ListViewSubItem> SubItems { get; } = new List<ListViewSubItem>();
    }

    public class ListView : MonoBehaviour
    {
        public List<ColumnHeader> Columns { get; } = new List<ColumnHeader>();
        public List<ListViewItem> Items { get; } = new List<ListViewItem>();
        public int DefaultItemButtonHeight { get; set; }
        public int ColumnHeaderHeight { get; set; }

        public void SuspendLayout()
        {
        }

        public void ResumeLayout()
        {
        }
    }
}
