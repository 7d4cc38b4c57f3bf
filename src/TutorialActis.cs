/*
 * Shows tutorial dialogue in a window and types the text out one visible character at a time,
 * keeping rich text tags balanced. Play links the child objects on first use, opens the window
 * with the In animation only when it is closed, and restarts the typing coroutine. When typing
 * finishes, or OnTextSkip shows everything, the stored callback runs once and the touch area is
 * switched off. Hide stops typing and, when clearing, plays Out before the window is deactivated.
 * RichString splits the text into plain characters and tag pairs so that each prefix can be
 * rendered.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;

public class TutorialActis : MonoBehaviour
{
	#region Const
	// 文字表示間隔(秒)
	[SerializeField,Tooltip("文字表示間隔(秒)")]
	private float Delay = 0.03f;

	private static readonly string ObjPath_Window = "Window";
	private static readonly string ObjPath_Text = "Window/text_actis";
	private static readonly string ObjPath_TouchArea = "ActisTouchArea";
			
	private static readonly int AnimHash_In = Animator.StringToHash("In");
	private static readonly int AnimHash_Out = Animator.StringToHash("Out");
	#endregion

	#region Members
	private Animator m_Anim;

	private GameObject m_Window;

	private UnityEngine.UI.Text m_Text;

	private GameObject m_TouchArea;

	private Coroutine m_Cor;

	/// <summary>
	/// Cleared after it is invoked, so it fires at most once per Play; Hide drops it without
	/// calling it.
	/// </summary>
	private UnityEngine.Events.UnityAction OnCallBack;

	private RichString m_ViewText;

	private bool m_IsOpen;
	#endregion

	#region Main
	/// <summary>
	/// Resolves the child objects by path. It runs only from Play, so Hide and OnTextSkip do
	/// nothing before the first Play.
	/// </summary>
	private void Link()
	{
		OnCallBack = null;

		m_ViewText = new RichString();
		m_IsOpen = false;

		m_Anim = transform.SafeGetComponent<Animator>();
		m_Window = transform.FindChild(ObjPath_Window).gameObject;
		m_Text = transform.FindChild(ObjPath_Text).GetComponent<UnityEngine.UI.Text>();
		m_TouchArea = transform.FindChild(ObjPath_TouchArea).gameObject;
	}

	public void Play(string text, bool isClear, UnityEngine.Events.UnityAction callBack)
	{
		if( m_Anim == null )
			Link();

		OnCallBack = callBack;

		// The text is parsed before the coroutine starts because TextWriter reads m_ViewText on
		// every step.
		m_ViewText.SetString(text);
		if( m_IsOpen == false )
		{
			m_IsOpen = true;
			m_Window.SetActive(true);
			m_Anim.Play(AnimHash_In);
		}

		m_TouchArea.SetActive(true);
		// Stopping the previous writer keeps two coroutines from writing into the same Text
		// alternately.
		if( m_Cor != null )
			StopCoroutine(m_Cor);

		m_Cor = StartCoroutine(TextWriter(text));
	}

	public void Hide(bool isClear)
	{
		if( m_Anim == null )
			return;

		// The coroutine is stopped only while the window is open. Once it is closed, m_Cor may be
		// the CloseWindow coroutine, which is left to finish.
		if( m_Cor != null && m_IsOpen == true )
			StopCoroutine(m_Cor);

		if( isClear )
		{
			if( m_IsOpen == true )
			{
				m_Cor = StartCoroutine(CloseWindow());
			}

			m_IsOpen = false;
		}

		OnCallBack = null;
		m_TouchArea.SetActive(false);
	}

	public void OnTextSkip()
	{
		if( m_Anim == null )
			return;

		if( m_Cor != null )
			StopCoroutine(m_Cor);

		// BaseText is the raw string with its tags, which the Text component renders as rich text.
		m_Text.text = m_ViewText.BaseText;
		OnTextWriterEnd();
	}
	
	private void OnTextWriterEnd()
	{
		if( OnCallBack != null )
			OnCallBack();

		OnCallBack = null;
		m_TouchArea.SetActive(false);
	}
	#endregion

	#region Coroutine
	private IEnumerator TextWriter(string text)
	{
		int index = 0;

		// IsEnd turns true only when index exceeds the character count, so the loop shows count +
		// 1 states. For example, "ab" shows "", then "a", then "ab".
		while( m_ViewText.IsEnd(index) == false  )
		{
			m_Text.text = m_ViewText.GetText(index);

			++index;
			yield return new WaitForSeconds(Delay);
		}

		OnTextWriterEnd();

		yield return null;
	}

	private IEnumerator CloseWindow()
	{
		m_Anim.Play(AnimHash_Out);
		// Update(0) applies the Play at once, so the end check below looks at the Out state rather
		// than the clip that was playing before.
		m_Anim.Update(0);
		
		while( m_Anim.IsAnimationEnd(0) == false )
		{
			// A zero-second wait still yields at least one frame between checks.
			yield return new WaitForSeconds(0);
		}

		m_Window.SetActive(false);
		m_Cor = null;

		yield return null;
	}
	#endregion

	// 文字装飾を行う文字列クラス
	private class RichString
	{
		#region Class
		// 開始位置、終了位置
		private class TextTag
		{
			private Tag m_StartTag { get; set; }
			private Tag m_EndTag { get; set; }

			private class Tag
			{
				public Tag(string text, int index){ Text = text; Index = index; }
				public string Text { get; set; }
				public int Index { get; set; }
			}

			public TextTag()
			{
				// 初期化
				m_StartTag = new Tag(string.Empty, -1);
				m_EndTag = new Tag(string.Empty, -1);
			}

			public string StartTag { get { return m_StartTag.Text; } }
			public string EndTag { get { return m_EndTag.Text; } }
			public int StartIndex { get { return m_StartTag.Index; } }
			public int EndIndex { get { return m_EndTag.Index; } }

			public void SetStartTag(string tag, int index)
			{
				m_StartTag.Text = tag;
				m_StartTag.Index = index;
			}
			public void SetEndTag(string tag, int index)
			{
				m_EndTag.Text = tag;
				m_EndTag.Index = index;
			}
		}
		#endregion

		#region Members
		// ベース
		private string m_BaseText = string.Empty;

		// 文字列に装飾文字列が含まれたものを除いたリスト
		private List<string> m_List = new List<string>();

		// 今回のテキストデータ
		private List<TextTag> m_Tags = new List<TextTag>();
		#endregion

		#region Property
		public string BaseText { get { return m_BaseText; } }
		#endregion

		#region Main
		/// <summary>
		/// 初期化、更新
		/// </summary>
		/// <param name="text"></param>
		public void SetString(string text)
		{
			// 初期化
			m_BaseText = text;
			m_List.Clear();
			m_Tags.Clear();

			string baseString = text;
			// A '<' followed later by a '>' is read as a tag, and a '<' with no '>' is kept as a
			// visible character. A tag closes the currently unclosed tag if there is one;
			// otherwise it opens a new one. Both are positioned by the visible character count.
			// Example: "a<b>cd</b>e" gives characters [a,c,d,e], with "<b>" starting at 1 and
			// "</b>" ending at 3. For nested "<b><i>x</i></b>", the "<i>" is recorded as the end
			// of "<b>".
			for( int i=0; i<text.Length; ++i )
			{
				var charactor = baseString.Substring(i, 1);
				if( charactor == "<" )
				{
					// 終了位置検索
					int index = baseString.IndexOf(">", i+1);
					if( index != -1 )
					{
						// タグ文字列取得
						string tagChanger = baseString.Substring(i, index-i+1);

						// テキスト生成
						TextTag newTextTag = null;

						// 終了していないタグを検索
						foreach( var tag in m_Tags )
						{
							// Because every tag either closes the open tag or opens a new one, at
							// most one tag is unclosed at any time.
							if( tag.EndIndex == -1 )
							{
								newTextTag = tag;
							}
						}

						// 新規生成
						if( newTextTag == null )
						{
							newTextTag = new TextTag();
							m_Tags.Add(newTextTag);
							newTextTag.SetStartTag(tagChanger, m_List.Count);
						}
						// 終了タグ
						else
						{
							newTextTag.SetEndTag(tagChanger, m_List.Count);
						}

						// 後は開始終了いずれかの位置を入れるだけ
						i = index;
						continue;
					}
				}

				// 取得
				m_List.Add(charactor);
			}
		}

		/// <summary>
		/// 指定位置の装飾済み文字列を取得する。
		/// リスト数を超えた場合は、最終配列+終了タグを確認する
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public string GetText(int index)
		{
			// Builds the first index visible characters. Before character i it closes the tags
			// that end at i, then opens the tags that start at i, and after the loop it closes any
			// tags still open. Example with "a<b>cd</b>e" and index 3: "a", then "<b>c", then "d",
			// then the final "</b>", giving "a<b>cd</b>".
			string text = string.Empty;

			// まだ装飾中のタグ
			List<TextTag> listValidTag = new List<TextTag>();

			// 数値まで削減
			for( int i=0; i<index; ++i )
			{
				// 終了タグがある物を先に確認
				for( int ii=0; ii<listValidTag.Count; ++ii )
				{
					if( listValidTag[ii].EndIndex == i )
					{
						// 終了タグ
						text += listValidTag[ii].EndTag;

						// 除去
						listValidTag[ii] = null;
					}
				}

				// nullを削除
				listValidTag.RemoveAll(num => num==null);

				// 開始文字列
				for( int ii=0; ii<m_Tags.Count; ++ii )
				{
					if( m_Tags[ii].StartIndex == i )
					{
						// 開始タグ
						text += m_Tags[ii].StartTag;

						// 終了タグ用に保持
						listValidTag.Add( m_Tags[ii] );
					}
				}

				// 文字表示
				text += m_List[i];
			}

			// 最後に保持した分を終了させる
			for( int i=0; i<listValidTag.Count; ++i )
			{
				// 終了タグ
				text += listValidTag[i].EndTag;

				// 削除して念のため処理済み
				listValidTag[i] = null;
			}
			return text;
		}

		/// <summary>
		/// 文字が終了したかどうか
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public bool IsEnd(int index)
		{
			// True only past the count, so GetText is also called once with the full length.
			return index > m_List.Count;
		}
		#endregion
	}
}
