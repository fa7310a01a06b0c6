// Stand-in for EnhancedScroller's EnhancedUI.EnhancedScroller.EnhancedScroller: builds every cell its delegate
// describes under a "Container" child and reports a finished jump after the tween time (nothing is drawn or scrolled).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EnhancedUI.EnhancedScroller
{
	/// <summary>A list of cell views filled from its Delegate.</summary>
	public class EnhancedScroller : MonoBehaviour
	{
		public enum TweenType
		{
			immediate,
			easeInOutSine
		}

		public enum LoopJumpDirectionEnum
		{
			Closest
		}

		public IEnhancedScrollerDelegate Delegate { get; set; }

		private Transform container;
		private readonly List<EnhancedScrollerCellView> cellViews = new List<EnhancedScrollerCellView>();
		private Action pendingJumpComplete;

		/// <summary>Destroys the current cells and asks the delegate for a view of every cell again.</summary>
		public void ReloadData(float scrollPositionFactor = 0)
		{
			foreach (EnhancedScrollerCellView cellView in cellViews)
			{
				if (cellView != null)
					Destroy(cellView.gameObject);
			}
			cellViews.Clear();
			if (Delegate == null)
				return;
			int count = Delegate.GetNumberOfCells(this);
			for (int i = 0; i < count; i++)
			{
				EnhancedScrollerCellView cellView = Delegate.GetCellView(this, i, i);
				cellView.transform.SetParent(Container);
				cellView.gameObject.SetActive(true);
				cellViews.Add(cellView);
			}
		}

		/// <summary>A new cell view made from the prefab, under the scroller's container.</summary>
		public EnhancedScrollerCellView GetCellView(EnhancedScrollerCellView cellPrefab)
		{
			return Instantiate(cellPrefab, Container);
		}

		/// <summary>
		/// Jumps to the cell of the data index; jumpComplete is called after tweenTime, or at once for an
		/// immediate jump. A new jump replaces a pending one.
		/// </summary>
		public void JumpToDataIndex(int dataIndex, float scrollerOffset = 0, float cellOffset = 0, bool useSpacing = true,
			TweenType tweenType = TweenType.immediate, float tweenTime = 0, Action jumpComplete = null,
			LoopJumpDirectionEnum loopJumpDirection = LoopJumpDirectionEnum.Closest)
		{
			CancelInvoke("JumpComplete");
			pendingJumpComplete = jumpComplete;
			if (tweenType == TweenType.immediate || tweenTime <= 0)
				JumpComplete();
			else
				Invoke("JumpComplete", tweenTime);
		}

		private void JumpComplete()
		{
			Action callback = pendingJumpComplete;
			pendingJumpComplete = null;
			if (callback != null)
				callback();
		}

		private Transform Container
		{
			get
			{
				if (container == null)
				{
					GameObject go = new GameObject();
					go.name = "Container";
					go.transform.SetParent(transform);
					container = go.transform;
				}
				return container;
			}
		}
	}
}
