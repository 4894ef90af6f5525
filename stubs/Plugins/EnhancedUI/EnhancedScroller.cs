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
        public string cellIdentifier;
        public int dataIndex;
        public int cellIndex;
    }

    public class EnhancedScroller : MonoBehaviour
    {
        public IEnhancedScrollerDelegate Delegate { get; set; }
        public int StartCellViewIndex { get; private set; }
        public List<EnhancedScrollerCellView> CellViews { get; } = new List<EnhancedScrollerCellView>();
        public List<float> CellSizes { get; } = new List<float>();

        public void ReloadData()
        {
            foreach (EnhancedScrollerCellView view in CellViews)
            {
                if (view != null)
                {
                    Destroy(view.gameObject);
                }
            }
            CellViews.Clear();
            CellSizes.Clear();
            if (Delegate == null)
            {
                return;
            }
            int count = Delegate.GetNumberOfCells(this);
            for (int i = 0; i < count; i++)
            {
                CellSizes.Add(Delegate.GetCellViewSize(this, i));
                EnhancedScrollerCellView view = Delegate.GetCellView(this, i, i);
                if (view != null)
                {
                    view.dataIndex = i;
                    view.cellIndex = i;
                    CellViews.Add(view);
                }
            }
            JumpToDataIndex(StartCellViewIndex);
        }

        public void JumpToDataIndex(int dataIndex)
        {
            StartCellViewIndex = Mathf.Clamp(dataIndex, 0, Mathf.Max(0, CellSizes.Count - 1));
        }

        public EnhancedScrollerCellView GetCellView(EnhancedScrollerCellView cellPrefab)
        {
            EnhancedScrollerCellView view = Instantiate(cellPrefab);
            view.transform.SetParent(transform, false);
            return view;
        }
    }
}
