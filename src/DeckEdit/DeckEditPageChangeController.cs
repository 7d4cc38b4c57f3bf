/*
 * Tracks the 1-based current page and the page count of the card pool, and forwards page moves to
 * a CardPoolScrollSnapController, clamping them to 1..page count. Initialize must run first,
 * because every move uses the scroll controller it stores. UpdateElement recomputes the count and
 * resets to page 1, and UpdateDisplay records a page reached by scrolling.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace DeckEdit
{
	public class DeckEditPageChangeController : MonoBehaviour
	{
		#region Fields

		private int pageNum;//カードの総ページ数
		private int pageNow = 1;//現在のページ

		#endregion
		#region Props

		private CardPoolScrollSnapController ScrollController { get; set; }

		#endregion


		#region Unity events

		void Start()
		{
			RegisterRelation();
		}

		#endregion

		#region Local methods

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="scrollController"></param>
		/// <param name="numAll"></param>
		/// <param name="numInPage"></param>
		public void Initialize(CardPoolScrollSnapController scrollController, int numAll, int numInPage)
		{
			this.ScrollController = scrollController;
			this.UpdateElement(numAll, numInPage);
		}

		public void PageUp()
		{
			// Clamps at 1. The scroll call passes false, where MovePage passes true.
			pageNow--;
			if (pageNow < 1)
			{
				pageNow = 1;
			}
			this.ScrollController.MovePage(pageNow, false);
		}

		public void PageDown()
		{
			pageNow++;
			if (pageNow > pageNum)
			{
				pageNow = pageNum;
			}
			this.ScrollController.MovePage(pageNow, false);
		}

		/// <summary>
		/// ページを指定して移動
		/// </summary>
		/// <param name="pageNo">移動先のページ</param>
		public void MovePage(int pageNo)
		{
			Debug.Log("MovePage :" + pageNo);
			// -1 is rejected without moving; any other out-of-range value is clamped below.
			if (pageNo == -1)
			{
				UnityEngine.Debug.LogWarning("MovePage pageNo is Invalid : " + pageNo);
				return;
			}
			this.ScrollController.ResetPosition();
			this.pageNow = pageNo;

			if (pageNow < 1)
			{
				pageNow = 1;
			}
			if (pageNow > this.pageNum)
			{
				pageNow = this.pageNum;
			}
			this.ScrollController.MovePage(pageNow, true);
		}

		/// <summary>
		/// 表示される要素の数を更新
		/// </summary>
		/// <param name="numAll"></param>
		/// <param name="numInPage"></param>
		public void UpdateElement(int numAll, int numInPage)
		{
			Debug.Log("numInPage:" + numInPage);
			// Ceiling division: 25 cards at 10 per page gives 24/10+1 = 3. With 0 cards, -1/10
			// truncates to 0, giving 1 page. A numInPage of 0 throws DivideByZeroException.
			this.pageNum = (numAll - 1) / numInPage + 1;
			this.pageNow = 1;
		}

		public void UpdatePage(int numAll, int numInPage)
		{
			this.UpdateElement(numAll, numInPage);
			this.MovePage(1);
		}

		public void UpdateDisplay(int pageNo)
		{
			this.pageNow = pageNo;
		}

		#endregion

		#region relation

		private void RegisterRelation()
		{

		}

		#endregion
	}
}
