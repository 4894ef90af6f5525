/*
 * Acts as the delegate for an EnhancedScroller. It feeds the scroller a list of leaderboard rows
 * in equal-height cells sized from the screen height. When the user scrolls to the top of a page
 * that does not start at rank 1, it raises OnPageUp so a listener can load earlier ranks.
 */
using EnhancedUI.EnhancedScroller;
using System;
using UnityEngine;
using System.Collections.Generic;

public class LeaderboardScrollerController : MonoBehaviour, IEnhancedScrollerDelegate
{
    List<LeaderboardData> _data; 
    public EnhancedScroller myScroller;
    public LeaderboardCellView leaderboardCellViewPrefab;
    public float CellHeight = 0.075f;

    public delegate void OnPageUpEvent(int rankMin);
    public event OnPageUpEvent OnPageUp;

    /// <summary>
    /// Holds the rank at the top of the current page. Update sets it to -1 after firing, so
    /// OnPageUp is raised at most once per SetData call.
    /// </summary>
    private int pageUpMin = 100000;

    void Start()
    {
        myScroller.Delegate = this;
    }

    void Update()
    {
        if (_data != null && _data.Count > 0)
        {
            int curRank = _data[myScroller.StartCellViewIndex].Rank;
            // For a page starting at rank 51, the first visible cell is index 0 with rank 51,
            // which is not above 51, so OnPageUp receives 51.
            if (myScroller.StartCellViewIndex == 0 && curRank > 1 && curRank <= pageUpMin)
            {
                pageUpMin = -1;
                OnPageUp(curRank);
            }
        }
    }

    public void SetData(List<LeaderboardData> data)
    {
        // The list must have at least one row, because its first rank is read here.
        pageUpMin = data[0].Rank;
        _data = data;
        myScroller.ReloadData();
    }

    public void JumpToIndex(int idx)
    {
        myScroller.JumpToDataIndex(idx);
    }

    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        // Before any data arrives, the scroller still gets one cell, and that cell is filled with
        // no row.
        return _data != null ? _data.Count : 1;
    }

    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        // For example, a 1080-pixel screen with 0.075 gives 81-pixel cells.
        return Convert.ToSingle(Screen.height) * CellHeight;
    }

    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        var cellView = scroller.GetCellView(leaderboardCellViewPrefab) as LeaderboardCellView;
        if (_data != null)
        {
            cellView.SetData(_data[dataIndex]);
        }

        return cellView;
    }
}
