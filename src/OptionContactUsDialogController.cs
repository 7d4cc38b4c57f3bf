/*
 * Builds a contact URL from four toggles and opens it. Each toggle that is on adds one key=value
 * part; the first part gets "?" and the rest get "&". The parts are then joined, every "?" is
 * turned into "&", and the result is appended to CommonDialogDefine.URL_CONTACT_US.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using DG.Tweening;
using General;
using System.Collections.Generic;

public class OptionContactUsDialogController : MonoBehaviour
{
	[SerializeField]
	private Toggle userIdPermission;
	[SerializeField]
	private Toggle applicationVersionPermission;
	[SerializeField]
	private Toggle osVersionPermission;
	[SerializeField]
	private Toggle deviceNamePermission;
	[SerializeField]
	private Button contactUsButton;
	[SerializeField]
	private Button closeButton;

	// Use this for initialization
	void Start()
	{
		this.contactUsButton.OnClickAsObservable().Subscribe(_ => {
			List<string> urlQuery = new List<string>();
			if(userIdPermission.isOn)
			{
				// The id value is the constant 1.
				urlQuery.Add(string.Format("?id={0}", 1));
			}
			if(applicationVersionPermission.isOn)
			{
				string separater = urlQuery.Count == 0 ? "?" : "&";
				urlQuery.Add(string.Format("{0}version={1}", separater, AppVersion.GetVersion()));
			}
			if(osVersionPermission.isOn)
			{
				string separater = urlQuery.Count == 0 ? "?" : "&";
				urlQuery.Add(string.Format("{0}osVersion={1}", separater, SystemInfo.operatingSystem));
			}
			if(deviceNamePermission.isOn)
			{
				string separater = urlQuery.Count == 0 ? "?" : "&";
				urlQuery.Add(string.Format("{0}deviceModel={1}", separater, SystemInfo.deviceModel));
			}
			// The contact URL already has a query, so the parts follow it after "&" instead of "?".
			string openUrl = CommonDialogDefine.URL_CONTACT_US + string.Concat(urlQuery.ToArray()).Replace("?", "&");
			Application.OpenURL(openUrl);
		}).AddTo(this);
		this.closeButton.OnClickAsObservable().Subscribe(_ => {
			// Destroys only this dialog; nothing is sent unless the contact button was used.
			Destroy(this.gameObject);
		}).AddTo(this);
	}
}
