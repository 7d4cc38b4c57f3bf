using UnityEngine;

/// <summary>
/// UnityのAPIの拡張メソッド
/// </summary>
public static class UnityEx {

	////////////////////////
	// ゲームオブジェクトを生成して取り出す.

	/// <summary>
	/// リソースからインスタンスを生成して取り出す
	/// </summary>
	/// <returns>生成されたゲームオブジェクトのコンポーネントの取り出し</returns>
	/// <param name="parent">親オブジェクト</param>
	/// <param name="path">リソースパス</param>
	/// <param name="isClearTransform">生成されたゲームオブジェクトの座標回転スケールといったものを初期化するか</param>
	public static T CreateInstanceForResources<T>(GameObject parent,string path, bool isClearTransform = false ) where T: Object {
		// An empty path result is passed straight to Instantiate, so a missing resource fails
		// there after the warning from ResourcesLoad is logged.
		GameObject obj = CreateAddChild( parent, ResourcesLoad( path ), isClearTransform );
		// Returns null when the instance lacks a T; the instance stays in the scene either way.
		T cmpnt = obj.GetComponent<T>();
		return cmpnt;
	}
	
	/// <summary>
	/// リソースからインスタンスを生成して取り出す
	/// </summary>
	/// <returns>生成されたゲームオブジェクト</returns>
	/// <param name="parent">親オブジェクト</param>
	/// <param name="path">リソースパス</param>
	/// <param name="isClearTransform">生成されたゲームオブジェクトの座標回転スケールといったものを初期化するか</param>
	public static GameObject CreateInstanceForResources( GameObject parent,string path, bool isClearTransform ) {
		GameObject obj = CreateAddChild( parent,ResourcesLoad( path ), isClearTransform );
		return obj;
	}

	/// <summary>
	/// BaseのInstantiate後に、子どもに追加
	/// </summary>
	/// <returns>生成されたゲームオブジェクト</returns>
	/// <param name="parent">親オブジェクト</param>
	/// <param name="prefab">リソースで読み込んだプレハブ</param>
	/// <param name="isClearTransform">生成されたゲームオブジェクトの座標回転スケールといったものを初期化するか</param>
	public static GameObject CreateAddChild(this GameObject parent, GameObject prefab,  bool isClearTransform = false ) {
		// The clone is created in the scene root first and only then moved under the parent.
		GameObject cobj = (GameObject)Object.Instantiate( prefab );
		
		if( cobj != null && parent != null ){
			Transform e_transform = cobj.transform;
			// Passing false keeps the prefab's local position, rotation and scale as local values
			// under the parent, rather than preserving its world placement.
			e_transform.SetParent(parent.transform, false );
			// Only the root takes the parent's layer; children of the instance keep the layers
			// they had in the prefab.
			cobj.layer = parent.layer;
			
			// With a null parent this reset is skipped as well, so the instance keeps the prefab's
			// transform values.
			if( isClearTransform == true ){
				e_transform.localPosition = Vector3.zero;
				e_transform.localRotation = Quaternion.identity;
				e_transform.localScale = Vector3.one;
			}
		}
		
		return cobj;
	}

	/// <summary>
	/// UGUIのインスタンス
	/// </summary>
	public static RectTransform CreateAddChildUGUI( this GameObject parent, RectTransform prefab,  bool isClearTransform = false ) {
		RectTransform cobj = (RectTransform)Object.Instantiate( prefab );
		
		if( cobj != null && parent != null ){
			// RectTransform is itself a Transform, so it can be parented directly without going
			// through gameObject.
			cobj.SetParent(parent.transform, false );
			cobj.gameObject.layer = parent.layer;

			if( isClearTransform == true ){
				// This is the same object as cobj; the reset writes the plain Transform values,
				// while anchors and sizeDelta keep the prefab's values.
				Transform e_transform = cobj.transform;
				e_transform.localPosition = Vector3.zero;
				e_transform.localRotation = Quaternion.identity;
				e_transform.localScale = Vector3.one;
			}
		}
		
		return cobj;
	}

	/// <summary>
	/// Resouceのロード
	/// </summary>
	/// <returns>ロードしたリソース</returns>
	/// <param name="path">リソースパス</param>
	public static GameObject ResourcesLoad( string path ) {
		// The "as" cast turns an asset of another type at this path into null, which logs the same
		// not-found warning.
		var resouceObj = Resources.Load(path) as GameObject;
		if( resouceObj == null ){
			Debug.LogWarning( path + " が見つかりません。" );
		}
		return resouceObj;
	}

	/// <summary>
	/// Resouceのロード
	/// </summary>
	/// <returns>ロードしたリソース</returns>
	/// <param name="path">リソースパス</param>
	public static T ResourcesLoad<T>( string path ) where T : UnityEngine.Object {
		T resouceObj = Resources.Load<T>(path);
		if( resouceObj == null ){
			Debug.LogWarning( path + " が見つかりません。" );
		}
		return resouceObj;
	}

	////////////////////////
	// ゲームオブジェクトの検索

	/// <summary>
	/// 取得
	/// </summary>
	/// <returns>取得したゲームオブジェクト</returns>
	/// <param name="path">指定のパス</param>
	public static GameObject FindObject( string path ){
		// GameObject.Find only sees active objects, so an inactive object at the path also
		// produces this warning.
		var eventCanvas = GameObject.Find( path );
		if( eventCanvas == null ){
			Debug.LogWarning( path + " が見つかりません" );
		}

		return eventCanvas;
	}

	/// <summary>
	/// 指定のゲームオブジェクトからコンポーネントを取得
	/// </summary>
	/// <returns>指定のコンポーネント</returns>
	/// <param name="path">Path.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static T FindComponent<T>( string path ) where T : UnityEngine.Component {
		GameObject obj = FindObject( path );
		if( obj == null  ) {
			return null;
		}

		T component = obj.GetComponent<T>();
		if( component == null ) {
			System.Type type = typeof(T);
			Debug.LogWarning( obj.name + " に " + type.Name + " が見つかりません" );
			return null;
		}
		return  component;
	}

	/// <summary>
	/// 親のコンポーネントも含める
	/// </summary>
	/// <returns>取得したコンポーネント</returns>
	/// <param name="gameObject">対象のゲームオブジェクト</param>
	public static T GetComponentInParent<T>(this GameObject gameObject) where T: Component {
		// Unity's own GetComponentInParent already checks this object before its parents, so the
		// fallback below only runs when neither has a T.
		if( gameObject.GetComponentInParent<T>() != null ){
			return gameObject.GetComponentInParent<T>();
		}
		return gameObject.GetComponent<T>();
	}

	/// <summary>
	/// 親のコンポーネントも含める
	/// </summary>
	/// <returns>取得したコンポーネント</returns>
	/// <param name="gameObject">対象のゲームオブジェクト</param>
	public static System.Collections.Generic.List<T> GetComponentsInParent<T>(this GameObject gameObject) where T: Component {
		// Unity's GetComponentsInParent already includes this object, so components already
		// listed are skipped.
		System.Collections.Generic.List<T> components = new System.Collections.Generic.List<T>( gameObject.GetComponents<T>() );
		foreach( T c in gameObject.GetComponentsInParent<T>() ){ if( !components.Contains( c ) ){ components.Add( c ); } }
		return components;
	}

	/// <summary>
	/// 子のコンポーネントも含める
	/// </summary>
	/// <returns>取得したコンポーネント</returns>
	/// <param name="gameObject">対象のゲームオブジェクト</param>
	public static T GetComponentInChildren<T>(this GameObject gameObject) where T: Component {
		// The lookup runs twice when a component is found; the fallback to GetComponent only runs
		// when the first search found nothing.
		if( gameObject.GetComponentInChildren<T>() != null ){
			return gameObject.GetComponentInChildren<T>();
		}
		return gameObject.GetComponent<T>();
	}

	/// <summary>
	/// 子のコンポーネントを含める
	/// </summary>
	/// <returns>取得したコンポーネント</returns>
	/// <param name="gameObject">対象のゲームオブジェクト</param>
	public static System.Collections.Generic.List<T> GetComponentsInChildren<T>(this GameObject gameObject) where T: Component {
		System.Collections.Generic.List<T> components = new System.Collections.Generic.List<T>( gameObject.GetComponents<T>() );
		// GetComponentsInChildren already includes this object, so components already listed
		// are skipped.
		foreach( T c in gameObject.GetComponentsInChildren<T>() ){ if( !components.Contains( c ) ){ components.Add( c ); } }
		return components;
	}
	
	//アニメーターのアニメーションが終わったか、デフォルト値は1
	//1だと最初の一回再生になるので、アニメ設定でループしているなら最大になった時でも終わっているのでそういうのには使えません
	public static bool IsAnimationEnd( this Animator animator, int layerIndex = 0)
	{
		return IsAnimationEnd( animator, layerIndex, 1.0f);
	}

	public static bool IsAnimationEnd( this Animator animator, int layerIndex, float loopNum)
	{
		if (animator != null) {
			// normalizedTime counts whole plays in its integer part, so 1.0 means the first play
			// has finished; with loopNum 2.5, this is true after two and a half plays. A strict
			// greater-than means a state held exactly at the end value is not yet reported as
			// ended.
			if (animator.GetCurrentAnimatorStateInfo (layerIndex).normalizedTime > loopNum) {
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// 変な書き方をするなら
	/// </summary>
	/// <returns>The get component.</returns>
	/// <param name="obj">オブジェクト</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static T SafeGetComponent<T>(this Component obj ) where T : Component {
		var com = obj.GetComponent<T>();
		if (com == null) {
			// Unlike FindComponent, this logs the full type name including its namespace.
			Debug.LogWarning (obj.name + " に " + typeof(T) + " が見つかりません");
		}
		return com;
	}

	/// <summary>
	/// GameObjectの安全に取得する
	/// </summary>
	/// <returns>The get component.</returns>
	/// <param name="obj">GameObject</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static T SafeGetComponent<T>(this GameObject obj ) where T : Component {
		var com = obj.GetComponent<T>();
		if (com == null) {
			Debug.LogWarning (obj.name + " に " + typeof(T) + " が見つかりません");
		}
		return com;
	}
	#region Transform

	/// <summary>
	/// 座標を変更する
	/// </summary>
	/// <param name="t">変更するオブジェクトのTransform</param>
	/// <param name="value">変更した値</param>
	public static void SetPositionX( this Transform t, float value ) {
		
		// Only X is replaced; Y and Z are read back in world space, so under a rotated or scaled
		// parent the local values can all change.
		SetPosition( t, value, t.position.y, t.position.z );
		
	}
	
	/// <summary>
	/// 座標を変更する/Y座標のみ変更
	/// </summary>
	/// <param name="t">変更するオブジェクトのTransform</param>
	/// <param name="value">変更した値</param>
	public static void SetPositionY( this Transform t, float value ) {
		
		SetPosition(t, t.position.x, value, t.position.z );
		
	}
	
	/// <summary>
	/// 座標を変更する/Z座標のみ変更
	/// </summary>
	/// <param name="t">変更するオブジェクトのTransform</param>
	/// <param name="value">変更した値</param>
	public static void SetPositionZ( this Transform t, float value ) {
		
		SetPosition( t, t.position.x, t.position.y, value );
		
	}
	
	/// <summary>
	/// 座標を変更する/全て
	/// </summary>
	/// <param name="t">変更するオブジェクトのTransform</param>
	/// <param name="x">変更した値/X座標</param>
	/// <param name="y">変更した値/Y座標</param>
	/// <param name="z">変更した値/z座標</param>
	public static void SetPosition( this Transform t, float x, float y, float z ) {
		
		t.position = new Vector3( x, y, z );
		
	}
	
	/// <summary>
	/// ローカル座標を変更する
	/// </summary>
	/// <param name="t">変更するオブジェクトのTransform</param>
	/// <param name="value">変更した値</param>
	public static void SetLocalX( this Transform t, float value ) {
		
		// Changes the position relative to the parent; for world-space values use SetPositionX.
		SetLocalPosition( t, value, t.localPosition.y, t.localPosition.z );
		
	}
	
	/// <summary>
	/// ローカル座標を変更する/Y座標のみ変更
	/// </summary>
	/// <param name="t">変更するオブジェクトのTransform</param>
	/// <param name="value">変更した値</param>
	public static void SetLocalY( this Transform t, float value ) {
		
		SetLocalPosition(t, t.localPosition.x, value, t.localPosition.z );
		
	}
	
	/// <summary>
	/// ローカル座標を変更する/Z座標のみ変更
	/// </summary>
	/// <param name="t">変更するオブジェクトのTransform</param>
	/// <param name="value">変更した値</param>
	public static void SetLocalZ( this Transform t, float value ) {
		
		SetLocalPosition( t, t.localPosition.x, t.localPosition.y, value );
		
	}
	
	/// <summary>
	/// ローカル座標を変更する/全て
	/// </summary>
	/// <param name="t">変更するオブジェクトのTransform</param>
	/// <param name="x">変更した値/X座標</param>
	/// <param name="y">変更した値/Y座標</param>
	/// <param name="z">変更した値/z座標</param>
	public static void SetLocalPosition( this Transform t, float x, float y, float z ) {
		
		t.localPosition = new Vector3( x, y, z );
		
	}
	
	/// <summary>
	/// スケールを変更する/X
	/// </summary>
	/// <param name="t">変更するオブジェクトのTransform</param>
	/// <param name="value">変更した値</param>
	public static void SetScaleX( this Transform t, float value ) {
		
		// Scale is always local; Unity has no writable world scale.
		SetScale( t, value, t.localScale.y, t.localScale.z );
		
	}
	
	/// <summary>
	/// スケールを変更する/Y
	/// </summary>
	/// <param name="t">変更するオブジェクトのTransform</param>
	/// <param name="value">変更した値</param>
	public static void SetScaleY( this Transform t, float value ) {
		
		SetScale(t, t.localScale.x, value, t.localScale.z );
		
	}
	
	/// <summary>
	/// スケールを変更する/Z
	/// </summary>
	/// <param name="t">変更するオブジェクトのTransform</param>
	/// <param name="value">変更した値</param>
	public static void SetScaleZ( this Transform t, float value ) {
		
		SetScale( t, t.localScale.x, t.localScale.y, value );
		
	}
	
	/// <summary>
	/// スケールを変更する/全て
	/// </summary>
	/// <param name="t">変更するオブジェクトのTransform</param>
	/// <param name="x">変更した値/X座標</param>
	/// <param name="y">変更した値/Y座標</param>
	/// <param name="z">変更した値/z座標</param>
	public static void SetScale( this Transform t, float x, float y, float z ) {
		
		t.localScale = new Vector3( x, y, z );
		
	}
	#endregion

	#region color

	/// <summary>
	/// カラーコードをRGB形式で作る
	/// </summary>
	/// <returns>The RGB color.</returns>
	/// <param name="red">赤</param>
	/// <param name="green">緑</param>
	/// <param name="blue">青</param>
	/// <param name="alpha">透明度</param>
	public static Color CreateColor( byte red, byte green, byte blue, byte alpha = byte.MaxValue ) {
		// Each byte is divided by 255, so 0 maps to 0.0 and 255 maps to 1.0; for example, 128
		// gives about 0.502. Alpha defaults to fully opaque.
		return new Color( red / (float)byte.MaxValue, green / (float)byte.MaxValue, blue / (float)byte.MaxValue, alpha / (float)byte.MaxValue );
	}

	#endregion

	/// <summary>
	/// マテリアルを複製する
	/// Instantiate()だとシェーダーやテクスチャが反映されない模様
	/// </summary>
	/// <returns>The clone material.</returns>
	/// <param name="srcMaterial">複製元</param>
	/// <returns>複製したもの</returns>
	public static Material CloneMaterial( Material srcMaterial ){
		// The copy constructor already copies the properties; the shader and main texture are then
		// assigned again explicitly.
		Material clonedMaterial = new Material( srcMaterial );
		clonedMaterial.shader           = srcMaterial.shader;
		clonedMaterial.mainTexture      = srcMaterial.mainTexture;
		return clonedMaterial;
	}

	/// <summary>
	/// URLにタイムスタンプを付け足して、強制キャッシュ対策をする
	/// </summary>
	/// <returns>The time stamp.</returns>
	/// <param name="url">Url.</param>
	public static string AddTimeStamp(string url){
		string url_ts = url;
		// Uses "&" when the address already has a query string, so the result is, for example,
		// "a?x=1&t=20240101120000".
		url_ts += ( url.Contains("?") )? "&" : "?";
		// Local time to the second, so two calls within the same second produce the same stamp.
		url_ts += "t="+System.DateTime.Now.ToString("yyyyMMddHHmmss");
		return url_ts;
	}
}
