using Endgame;
using UnityEngine;

/// <summary>
/// The leaderboards UI and controller script.
/// </summary>
public class LeaderboardUI : MonoBehaviour
{
	public ListView ListView;

	public void Start()
	{
        InitColumns();
        AddTestData();
	}

	/// <summary>
	/// Columns are built in code so that every item column has a header.
	/// </summary>
	private void InitColumns()
	{
		// Set up the header names manually before doing anything else. If 
		// you rely on the scene containing all the header names but you
		// add more items to the list that don't have a header, it 
		// breaks.
		
		var nameHeader = new ColumnHeader {Text = "Username", FontSize=6 };
		ListView.Columns.Add(nameHeader);

		var scoreHeader = new ColumnHeader {Text = "Score", Width = 34, FontSize=6};
		// Overrides the Width of 34 given in the initializer, so the column ends up 40 wide.
		scoreHeader.Width = 40;
		ListView.Columns.Add(scoreHeader);

        ListView.DefaultItemButtonHeight = 10;
        // A zero header height hides the header row.
        ListView.ColumnHeaderHeight = 0;
	}

	private void AddTestData()
	{
		if (ListView != null)
		{
			// Suspending layout while adding many rows avoids a relayout after each one.
			ListView.SuspendLayout();

			AddListViewItem("Avery Stone", "4,000");
			AddListViewItem("Blake Hollis", "3,985");
			AddListViewItem("Casey Marlow", "3,775");
			AddListViewItem("Drew Fenwick", "2,545");
            AddListViewItem("Avery Stone", "4,000");
			AddListViewItem("Blake Hollis", "3,985");
			AddListViewItem("Casey Marlow", "3,775");
			AddListViewItem("Drew Fenwick", "2,545");
            AddListViewItem("Avery Stone", "4,000");
			AddListViewItem("Blake Hollis", "3,985");
			AddListViewItem("Casey Marlow", "3,775");
			AddListViewItem("Drew Fenwick", "2,545");
            AddListViewItem("Avery Stone", "4,000");
			AddListViewItem("Blake Hollis", "3,985");
			AddListViewItem("Casey Marlow", "3,775");
			AddListViewItem("Drew Fenwick", "2,545");

			ListView.ResumeLayout();
		}
	}

	/// <summary>
	/// Methods to add ListView Items - useful for populating the list from 
	/// a data source such as a spreadsheet or database.
	/// </summary>
	private void AddListViewItem(string username, string score)
	{
        ListViewItem item = new ListViewItem(new[] { username, score });
		ListView.Items.Add(item);
        // Font size is set on the item and on every sub-item, since each cell keeps its own size.
        FormatAllSubItems(item, 6);
	}

    private void FormatAllSubItems(ListViewItem item, int fontSize)
    {
        item.FontSize = fontSize;
        foreach (ListViewItem.ListViewSubItem subItem in item.SubItems)
        {
            subItem.FontSize = fontSize;
        }
    }
}
