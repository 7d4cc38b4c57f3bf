/*
 * Shows an event's title images from a texture atlas. Initialize hides the object for negative
 * event ids. Otherwise it parses the event title JSON resource into EventTitle entries and finds
 * the entry with the given id. It then assigns one sprite per Image, each named from the entry's
 * image name and that Image's index. PlayOutAnimation fires an Animator trigger, but only on an
 * active object.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UniRx;
using System;

namespace General
{
	//Json用
	[System.Serializable]
	public class EventTitle
	{
		[SerializeField]
		private int id;
		[SerializeField]
		private string titleImageName;

		/// <summary>
		/// Copy constructor that makes a new entry with the same id and image name.
		/// </summary>
		public EventTitle(EventTitle data)
		{
			this.id = data.Id;
			this.titleImageName = data.TitleImageName;
		}
		
		public  int Id
		{
			get { return this.id; }
		}

		public string TitleImageName
		{
			get { return this.titleImageName; }
		}
	}

	[System.Serializable]
	public class EventTitleList
	{
		[SerializeField]
		private List<EventTitle> eventTitleList;
		
		/// <summary>
		/// Stores the given list reference itself, not a copy.
		/// </summary>
		public EventTitleList(List<EventTitle> i_List)
		{
			this.eventTitleList = i_List;
		}

		public List<EventTitle> EventList
		{
			get { return this.eventTitleList; }
		}
	}
	
	
	public class EventTitleController : MonoBehaviour 
	{
		[SerializeField]
		[Tooltip("イベントタイトル画像")]
		private List<Image> m_EventTile = new List<Image>();

		// Use this for initialization
		public void Initialize(int i_EventId)
		{
			//define.eventIdにデフォルトの-1を設定しているため、
			//それ以外のEventIdが適応された場合はActiveをfalseにする.
			//ActiveをtrueのままConvertToJsonを呼びファイルを修正するとelse文が実行されない.
			//バグではないので、ConvertToJsonを修正しfalseで上書きしないように注意.
			if(i_EventId < 0)
			{
				gameObject.SetActive(false);
				return;
			}

			GetEventTitle(EventTitleDefine.JSON_PATH_EVENT_TITLE)
				.Subscribe(eventTitleList =>
				   {
						// When no entry has this id, the images are left unchanged.
						EventTitle textData = eventTitleList.Find(item => item.Id == i_EventId);
						if(textData != null)
						{
							string imageName = textData.TitleImageName;
							
							for (int i = 0; i < m_EventTile.Count; i++) 
							{
								//Json化したTextDataからName取得
								
								// シート名の指定
								string sheetName = string.Format(EventTitleDefine.TEXTURE_PATH_EVENT_TITLE, imageName);
								// Example: image name "ev01" gives sheet
								// "Textures/Event_title/ev01" and textures ev01_0, ev01_1 and so
								// on for the first, second and later Images.
								string textureName = imageName + "_" + (i).ToString();
								// The loop index is copied, so each callback sets its own Image
								// even if it runs after the loop has finished.
								int index = i;
								TextureAtlasManager.Instance.SetSprite (sheetName, textureName, (Sprite sp) => 
							        {
										m_EventTile[index].sprite = sp;
									});
							}
						}
					}).AddTo(this);
		}
		
		private static IObservable<List<EventTitle>> GetEventTitle(string path)
		{
			var file = Resources.Load(path) as TextAsset;
			EventTitleList itemList = JsonUtility.FromJson<EventTitleList>(file.text);
			// The resource is loaded and parsed synchronously; the observable only wraps the
			// parsed list.
			return Observable.Return(itemList.EventList);
		}

		public void PlayOutAnimation(string i_Trigger)
		{
			// Inactive objects, such as those hidden for a negative id, play no animation.
			if(!gameObject.activeSelf)
				return;

			Animator animator = gameObject.GetComponent<Animator>();
			
			if(animator != null)
			{
				animator.SetTrigger(i_Trigger);
			}		
		}
	}
}
