/*
 * Resource paths for event titles: a format string for the texture sheet, filled with the image
 * name, and the path of the JSON list.
 */
using UnityEngine;
using UniRx;
using UnityEngine.UI;
using General;

namespace General
{
	public class EventTitleDefine
	{
		public readonly static string TEXTURE_PATH_EVENT_TITLE 	= "Textures/Event_title/{0}";
		public readonly static string JSON_PATH_EVENT_TITLE 	= "Texts/EventTitle";
	}
}
