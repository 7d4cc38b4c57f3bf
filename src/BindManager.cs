/*
 * Binds a downloaded sound CPK file from the sound folder into a CriFsBinder inside a coroutine
 * and hands the bound result to a callback. BinderInfo keeps the binder and its bind id so Dispose
 * can release both.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class BinderInfo
{
    public CriFsBinder binder;
    public uint bindID;

    public BinderInfo()
    {
        this.binder = new CriFsBinder();
        this.bindID = 0;
    }

    public void Dispose()
    {
        // Zero means not bound, so only a successfully bound binder is unbound before the binder
        // itself is disposed.
        if (this.bindID > 0)
        {
            CriFsBinder.Unbind(this.bindID);
            this.bindID = 0;
        }
        this.binder.Dispose();
        this.binder = null;
    }
}

public class BindManager
{
    public static IEnumerator LoadBinder(MonoBehaviour instance, string bankName, System.Action<BinderInfo> callBack)
    {
        string path = string.Format("{0}/{1}.cpk", LoadUtils.SoundPath, bankName);
        if (!File.Exists(path))
        {
            Debug.LogWarning("file not found. " + path);
            // A missing file, like a bind error below, ends the coroutine without calling
            // callBack, so callers receive nothing rather than an unbound binder.
            yield break;
        }

        BinderInfo newBinder = new BinderInfo();
        CriFsBindRequest request = CriFsUtility.BindCpk(newBinder.binder, path);
        yield return request.WaitForDone(instance);
        if (request.error != null)
        {
            Debug.LogError(request.error);
            yield break;
        }
        // Recorded only after a successful bind, so a nonzero id always comes from the request.
        newBinder.bindID = request.bindId;

        if (callBack != null)
        {
            callBack(newBinder);
        }
    }

    public static bool IsExistCpkFile(string bankName)
    {
        string path = string.Format("{0}/{1}.cpk", LoadUtils.SoundPath, bankName);
        return File.Exists(path);
    }
}
