/*
 * Owns the local player's profile. On Start it reads the text asset Texts/UserData from Resources,
 * parses it with JsonUtility and keeps the result. Callers get copies through GetUserData, while
 * the setters change the held instance directly.
 */
using UnityEngine;

public class GeneralUserDataManager : SingletonMonoBehaviour<GeneralUserDataManager>
{
    /// <summary>
    /// ロード中かどうか
    /// </summary>
    public bool IsLoading { get; set; }

    GeneralUserData userdata;

    private void Start()
    {
        Load();
    }

    public GeneralUserData GetUserData()
    {
        // The copy is shallow. Changing its name or AP does not reach the held data, but its
        // battle records and lists are the held ones.
        return new GeneralUserData(userdata);
    }

    public void Load()
    {
        // Load runs synchronously, so IsLoading is true only while this method runs.
        IsLoading = true;

        //Json読み込み
        var datas = Resources.Load("Texts/UserData") as TextAsset;
        Debug.Log(datas.text);
        // Each call replaces the held profile with a new parse, discarding changes made through
        // the setters.
        userdata = JsonUtility.FromJson<GeneralUserData>(datas.text);

        IsLoading = false;
    }

    public void Save()
    {

    }

    public void SetUserName(string newUserName)
    {
        userdata.SetUserName(newUserName);
    }

    public void UpdateAp(long amount)
    {
        userdata.UpdateAP(amount);

    }
    public void UpdateRank(int amount)
    {
        userdata.UpdateRank(amount);

    }
}
