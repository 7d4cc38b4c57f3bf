/*
 * Wraps the UniRx ObservableWWW GET request and maps the response either to an object parsed by
 * JsonUtility or to its texture, both through Get with no post data or headers.
 */
using System;

using UnityEngine;
using UniRx;

public class WWWManager : MonoBehaviour 
{
    //通信を行いデータをJsonかテクスチャで受け取る関数
    //通信の処理をここに限定できるので修正が楽になる
    //汎用的にこれからも使いまわせるようにここにまとめる
    
    //Jsonを受け取る汎用処理
    public static IObservable<T> JsonLoad<T>(string path)
    {
        // JsonUtility needs T to be a serializable type matching the top-level JSON object.
        return Get(path)
                     .Select(www => JsonUtility.FromJson<T>(www.text));
    }

    //テクスチャをDLする汎用処理
    public static IObservable<Texture2D> Texture2DLoad(string path)
    {
        return Get(path)
                    .Select(www => www.texture);
    }

    private static IObservable<WWW> Get(string path)
    {
        return ObservableWWW.GetWWW(path, null, null);
    }
}
