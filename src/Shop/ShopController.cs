/*
 * Drives the shop scene. Start plays the shop music, wires the header back button and the footer,
 * then runs a setup coroutine. That coroutine fetches store product data behind a loading window
 * and groups the static product definitions into one parameter object per product category. It
 * then hands those to the UI, selects the card pack tab and fades in. If the store reports an
 * item-list error, a dialog is shown instead, and closing it fades out and loads the TopMenu
 * scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Alralin.Modules.Data;
using Alralin.Modules.Data.Enums;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Managers;
using DG.Tweening;
using General;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Utage;
using UniRx;

namespace Shop
{

	public class ShopController : SingletonMonoBehaviour<ShopController>
	{

		private ShopUIManager m_ui;

		/// <summary>
		/// Fetches the ShopUIManager on this same GameObject the first time it is read, then reuses
		/// the cached value; later code reads m_ui directly and relies on this getter having run
		/// first.
		/// </summary>
		public ShopUIManager UI
		{
			get
			{
				if( m_ui == null )
				{
					m_ui = GetComponent<ShopUIManager>();
				}
				return m_ui;
			}
		}

		/// <summary>
		/// Holds the same Param objects built in SetupShopCategoryItem; it stays null until setup
		/// completes.
		/// </summary>
		private List<ShopDefine.Param> m_shopList;

		void Start()
		{
			SoundObjectManager.Instance.PlayBGM( "bgm_020", true );
			UI.ShopHeader.SetBackButton( () =>
			{
				StartCoroutine( OnClickBackButton() );
			} );
			UI.Footer.Initialize();

			StartCoroutine( CoroutineShopSetup() );
		}

		private IEnumerator CoroutineShopSetup()
		{
			LoadingWindowManager.Instance.Open( LoadingWindowManager.OpenType.CONNECTING );
			// Setup waits for the product request to finish before asking BillingStore about an
			// error, so the check sees this request's result.
			yield return StartCoroutine( PurchaseController.Instance.RequestProductData(true) );
			LoadingWindowManager.Instance.Close();

			var store = BillingStore.Instance;
			if( store.IsErrorRequestItemList() )
			{
				BillingStore.Instance.DoneStateRequestItemList();
				CommonDialogOK d = CommonDialogManager.Instance.DialogOK;
				d.SetAction( null, () =>
				{
					store.DoneStateRequestItemList();
					StartCoroutine( OnClickBackButton() );
				} );
				d.SetInfo( ShopDefine.TEXT_ERROR_SHOP_LIST_TITLE, ShopDefine.TEXT_ERROR_SHOP_LIST_MESSAGE );
				d.Open( CommonDialogOK.ButtonType.CLOSE );
				// Ends setup here, so no categories are built and no fade-in runs; the dialog's
				// close action is the only way forward.
				yield break;
			}

			yield return StartCoroutine( SetupShopCategoryItem() );

			FadeManager.Instance.SetColor( Color.white );
			FadeManager.Instance.FadeIn(0.2f);

			while( !FadeManager.Instance.IsFadeEnd() )
			{
				yield return null;
			}
			// m_ui is already set here because Start read UI before it started this coroutine.
			if(m_ui.AgeAuthController != null){
				m_ui.AgeAuthController.AnnounceAgeAuth(true);
			}else{
				Debug.Log("設定忘れ");
			}
		}

		private IEnumerator SetupShopCategoryItem()
		{
			List<ShopDefine.Param> categoryList = new List<ShopDefine.Param>();

			ReadOnlyCollection<IShopProducts> products = StaticDataManager.Instance.GetProducts();

			// One Param is made per enum name, numbered from 1. For example, three names give
			// categories 1, 2 and 3, and a product whose Category is 2 then goes to
			// categoryList[1]. This depends on the enum values running consecutively from 1.
			int categoryNum = Enum.GetNames(typeof( ProductCategory )).Length;
			for( int i = 0; i < categoryNum; i++ )
			{
				ShopDefine.Param p = new ShopDefine.Param();
				p.DetailItemList = new List<ShopDefine.Item>();
				p.Category = ( ProductCategory )( i + 1 );
				categoryList.Add( p );
			}

			foreach( IShopProducts data in products )
			{
				ShopUtil.AddCategoryItem( categoryList[( int )data.Category - 1], data );
			}

			//各カテゴリ
			yield return StartCoroutine( this.UI.Initialize( categoryList ) );

			//ショップ内商品リスト
			m_shopList = new List<ShopDefine.Param>();
			foreach( ShopDefine.Param p in categoryList )
			{
				m_shopList.Add( p );
			}

			// Card pack is the tab shown first once the UI has finished initializing.
			OnTabClick( ProductCategory.CardPack );
		}

		private IEnumerator OnClickBackButton()
		{
			FadeManager.Instance.FadeOut(0.2f);
			while( !FadeManager.Instance.IsFadeEnd() )
			{
				yield return null;
			}
			// AddTo ties the scene-load subscription to this component's lifetime.
			AssetLoader.Instance.LoadScene( "TopMenu" ).Subscribe().AddTo( this );
		}

		private void OnTabClick( ProductCategory i_category )
		{

			UI.ChangeCategory( i_category );
		}

		/// <summary>
		/// Builds one Item with a single price entry (quantity 1, price 100, empty product id),
		/// SellType None and IsBuy false, then appends it to the given category's DetailItemList.
		/// </summary>
		public static void AddCategoryItem( ShopDefine.Param i_category, int i_packId, string i_name, string i_detail_url )
		{
			ShopDefine.Item item = new ShopDefine.Item();
			item.ProductName = i_name;
			item.IsBuy = false;
			item.DetailUrl = i_detail_url;
			item.PackId = i_packId;
			item.SellType = ShopDefine.SellType.None;
			if( item.PriceDataList == null )
			{
				item.PriceDataList = new List<ShopDefine.PriceData>();
			}
			item.PriceDataList.Clear();

			ShopDefine.PriceData priceData = new ShopDefine.PriceData();
			priceData.ProductId = string.Empty;
			priceData.Num = 1;
			priceData.Price = 100;
			item.PriceDataList.Add( priceData );

			i_category.DetailItemList.Add( item );
		}

	}
}
