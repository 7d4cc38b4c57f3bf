/*
 * Generic voice player that maps cue keys of type T to child CriAtomSource components. Init
 * assigns the sheet name to each child source, keys the source by a hash of sheet name plus cue
 * name, and only then calls the subclass OnInitialize. That method links each T to the same hash
 * through AddCueID. Play, Stop, Pause and Resume resolve both maps through Order, which logs and
 * returns null when either lookup misses.
 */
using System.Collections.Generic;
using UnityEngine;
using UniRx;

/// <summary>
/// ボイス管理 基底
/// </summary>
public abstract class VoiceManager<T> : MonoBehaviour {
    /// <summary>
    /// Sources keyed by hash; two children with the same cue name make Add throw.
    /// </summary>
    private Dictionary<int, CriAtomSource> m_sounds = new Dictionary<int, CriAtomSource>();
    private Dictionary<T, int>             m_cueIds = new Dictionary<T, int>();

    protected abstract void OnInitialize();

    protected VoiceManager() {
    }

    public void Init(string cueSheetName)
    {
        this.transform.Foreach((index, val) =>
        {
            var source = val.gameObject.GetComponent<CriAtomSource>();
            if (source != null) {
                source.cueSheet = cueSheetName;
                // The key uses the sheet name just assigned, so it matches keys later built by
                // AddCueID with that sheet name.
                m_sounds.Add(MakeHashCode(source.cueSheet, source.cueName), source);
            }
        });
        OnInitialize();
    }

    protected void AddCueID(T cueId, string cueSheetName, string cueName)
    {
        m_cueIds.Add(cueId, MakeHashCode(cueSheetName, cueName));
    }

    /// <summary>
    /// Cueが存在するか
    /// </summary>
    public bool CueExists(T cueID)
    {
        return m_cueIds.ContainsKey(cueID);
    }

    /// <summary>
    /// CueSheet名とCueName名からハッシュコードを作る
    /// </summary>
    private int MakeHashCode(string cueSheetName, string cueName)
    {
        // Concatenation means "AB"+"C" and "A"+"BC" produce the same key.
        return (cueSheetName + cueName).GetHashCode();
    }

    /// <summary>
    /// 再生
    /// </summary>
    public CriAtomSource Play(T cueId, System.Action onPlayEnd = null)
    {
        var atomsrc = this.Order(cueId, src =>
        {
            CriAtomWrapper.Play(src);
        });
        // Polls the source status every frame, fires onPlayEnd on the first PlayEnd only, and
        // disposes the subscription with this component.
        if (onPlayEnd != null && atomsrc != null) {
            this.ObserveEveryValueChanged(x => atomsrc.status)
                .Where(x => x == CriAtomSource.Status.PlayEnd)
                .Take(1)
                .Subscribe(_ => onPlayEnd())
                .AddTo(this);
        }

        return atomsrc;
    }

    /// <summary>
    /// 停止して再生（再生中であれば再生しない）
    /// </summary>
    public CriAtomSource StopAndPlay(T cueId, System.Action onPlayEnd = null)
    {
        var onPlayEndForPlayEfect = onPlayEnd;

        // When the cue is already playing, the callback is dropped, since a subscription from the
        // earlier Play may still be pending.
        if (onPlayEndForPlayEfect != null && IsPlaying(cueId) == true) {
            onPlayEndForPlayEfect = null;
        }

        this.Stop(cueId);
        return this.Play(cueId, onPlayEndForPlayEfect);
    }

    public CriAtomSource PlayIfStop(T cueId, System.Action onPlayEnd = null)
    {
        CriAtomSource src = null;
        // Returns null and registers no callback when the cue is already playing.
        if (IsPlaying(cueId) == false) {
            src = this.Play(cueId, onPlayEnd);
        }
        return src;
    }

    /// <summary>
    /// 一時停止
    /// </summary>
    public CriAtomSource Pause(T cueId)
    {
        return this.Order(cueId, src =>
        {
            src.Pause(true);
        });
    }

    /// <summary>
    /// 再開
    /// </summary>
    public CriAtomSource Resume(T cueId)
    {
        return this.Order(cueId, src =>
        {
            src.Pause(false);
        });
    }
    
    /// <summary>
    /// 停止
    /// </summary>
    public CriAtomSource Stop(T cueId)
    {
        return this.Order(cueId, src =>
        {
            src.Stop();
        });
    }

    /// <summary>
    /// 再生中か
    /// </summary>
    public bool IsPlaying(T cueId)
    {
        CriAtomSource src = null;
        var code = 0;
        // Unknown cues report false rather than throwing.
        if (m_cueIds.TryGetValue(cueId, out code) && m_sounds.TryGetValue(code, out src))
        {
            return src.status == CriAtomSource.Status.Playing;
        }
        return false;
    }

    /// <summary>
    /// 命令
    /// </summary>
    private CriAtomSource Order(T cueId, System.Action<CriAtomSource> action)
    {
        CriAtomSource src = null;
        var code = 0;
        if (m_cueIds.TryGetValue(cueId, out code) &&
            m_sounds.TryGetValue(code, out src))
        {
            action(src);
        }
        else
        {
            // Missing cues are only logged; the caller receives null.
            Debug.Log("CueId Not Found : " + cueId, this);
        }
        return src;
    }
}
