/*
 * Wraps System.Diagnostics.Stopwatch with start, pause and resume controls, plus an optional
 * countdown limit stored in milliseconds. A limit of 0 means no limit is set, so
 * GetRemainingSecond returns -1.
 */
using System.Diagnostics;

public class StopWatch
{
    private Stopwatch m_Timer;

    static readonly float Milli = 1000f;

    /// <summary>
    /// Example: SetTimeLimit(2.5f) stores 2500.
    /// </summary>
    private long m_TimeLimit;　// ミリ秒

    public StopWatch()
    {
        m_Timer = new Stopwatch();
        m_TimeLimit = 0;
    }

    /// <summary>
    /// ストップウォッチをスタート・リセット
    /// </summary>
    public void OnStart()
    {
        // The reset comes first so each start counts from zero; OnResume keeps the elapsed time.
        m_Timer.Reset();
        m_Timer.Start();
    }

    /// <summary>
    /// ストップウォッチを再開
    /// </summary>
    public void OnResume()
    {
        m_Timer.Start();
    }

    /// <summary>
    /// ストップウォッチを停止
    /// </summary>
    public void OnStop()
    {
        m_Timer.Stop();
    }

    /// <summary>
    /// ストップウォッチをリセット
    /// </summary>
    public void OnReset()
    {
        m_Timer.Reset();
    }

    /// <summary>
    /// ストップウォッチが動いているかを返す
    /// </summary>
    public bool IsPlay()
    {
        return m_Timer.IsRunning;
    }

    /// <summary>
    /// 制限時間をセットする
    /// </summary>
    public void SetTimeLimit(float timelimit)
    {
        m_TimeLimit = SecondToMilliSecond(timelimit);
    }

    /// <summary>
    /// 制限時間を追加
    /// </summary>
    public void AddTimeLimit(float addSecond)
    {
        m_TimeLimit = m_TimeLimit + SecondToMilliSecond(addSecond);
    }

    /// <summary>
    /// 制限時間を減らす
    /// </summary>
    /// <param name="subSecond"></param>
    public void SubtractTimeLimit(float subSecond)
    {
        m_TimeLimit = m_TimeLimit - SecondToMilliSecond(subSecond);
        // Clamped at 0, which GetRemainingSecond then reads as no limit and returns -1.
        if (m_TimeLimit < 0)
        {
            m_TimeLimit = 0;
        }
    }

    /// <summary>
    /// ストップウォッチの経過時間を返す
    /// </summary>
    public float GetNowSecond()
    {
        return MilliSecondToSecond(m_Timer.ElapsedMilliseconds);
    }

    /// <summary>
    /// ストップウォッチの経過時間を返す (millisec)
    /// </summary>
    public int GetNowMilliSecond()
    {
        // Cast to int, so it wraps after about 24.8 days of elapsed time.
        return (int)(m_Timer.ElapsedMilliseconds);
    }

    /// <summary>
    /// 制限時間の残り時間を秒で返す。制限時間が設定されていない場合は -1.0f
    /// </summary>
    public float GetRemainingSecond()
    {
        if (m_TimeLimit == 0)
        {
            return -1.0f;
        }

        // Example: a limit of 3000 ms with 1200 ms elapsed returns 1.8; past the limit the result
        // is clamped to 0.
        float remain = MilliSecondToSecond(m_TimeLimit - m_Timer.ElapsedMilliseconds);
        if (remain < 0)
        {
            remain = 0;
        }

        return remain;
    }

    /// <summary>
    /// ミリ秒から秒に変換
    /// </summary>
    private float MilliSecondToSecond(long millsecond)
    {
        return millsecond / Milli;
    }

    /// <summary>
    /// 秒からミリ秒に変換
    /// </summary>
    private long SecondToMilliSecond(float second)
    {
        // Truncates toward zero, so 1.0009 seconds becomes 1000 ms.
        return (long)(second * Milli);
    }
}
