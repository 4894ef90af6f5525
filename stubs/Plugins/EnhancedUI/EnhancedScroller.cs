// Stand-in for EnhancedScroller (plugin stand-in, not the vendor's code): ReloadData asks the delegate for every cell.
using System.Collections.Generic;
using UnityEngine;

namespace EnhancedUI.EnhancedScroller
{
    public interface IEnhancedScrollerDelegate
    {
        int GetNumberOfCells(EnhancedScroller scroller);
        float GetCellViewSize(EnhancedScroller scroller, int dataIndex);
        EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex);
    }

    public class EnhancedScrollerCellView : MonoBehaviour
    {
    }

    public class EnhancedScroller : MonoBehaviour
    {
        public IEnhancedScrollerDelegate Delegate { get; set; }
        public int StartCellViewIndex { get; private set; }
        readonly List<EnhancedScrollerCellView> cellViews = new List<EnhancedScrollerCellView>();
        int cellCount;

        public void ReloadData()
        {
            foreach (EnhancedScrollerCellView view in cellViews)
            {
                if (view != null)
                {
                    Destroy(view.gameObject);
                }
            }
            cellViews.Clear();
            cellCount = 0;
            if (Delegate == null)
            {
                return;
            }
            cellCount = Delegate.GetNumberOfCells(this);
            for (int i = 0; i < cellCount; i++)
            {
                EnhancedScrollerCellView view = Delegate.GetCellView(this, i, i);
                if (view != null)
                {
                    cellViews.Add(view);
                }
            }
            JumpToDataIndex(StartCellViewIndex);
        }

        public void JumpToDataIndex(int dataIndex)
        {
            StartCellViewIndex = Mathf.Clamp(dataIndex, 0, Mathf.Max(0, cellCount - 1));
        }

        public EnhancedScrollerCellView GetCellView(EnhancedScrollerCellView cellPrefab)
        {
            EnhancedScrollerCellView view = Instantiate(cellPrefab);
            view.transform.SetParent(transform, false);
            return view;
        }
    }
}
