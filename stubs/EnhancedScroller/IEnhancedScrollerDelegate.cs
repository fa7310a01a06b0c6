// Stand-in for EnhancedScroller's EnhancedUI.EnhancedScroller.IEnhancedScrollerDelegate: what a scroller asks
// its data source.
namespace EnhancedUI.EnhancedScroller
{
	/// <summary>Supplies the number of cells, their sizes and their views.</summary>
	public interface IEnhancedScrollerDelegate
	{
		int GetNumberOfCells(EnhancedScroller scroller);

		float GetCellViewSize(EnhancedScroller scroller, int dataIndex);

		EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex);
	}
}
