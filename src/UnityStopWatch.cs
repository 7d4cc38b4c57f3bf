/*
 * Measures time by adding up Time.deltaTime each frame, not by reading a system clock, so it moves
 * only while this component's Update runs. Elapsed time is held in whole milliseconds by the
 * nested InnerTimer. The outer class adds a millisecond time limit and works out remaining seconds
 * from it. OnStart zeroes the count and runs, OnResume continues from the current count, and
 * OnStop pauses without clearing.
 */
using UnityEngine;


public class UnityStopWatch : MonoBehaviour
{
    static readonly float Milli = 1000f;

    //経過時間制限
    private long m_TimeLimit = 0;

    private InnerTimer m_Timer = new InnerTimer();

	void Update()
	{
		m_Timer.Update();
	}

    public void OnStart()
    {
        this.m_Timer.OnReset();
        this.m_Timer.OnStart();
    }

    public void OnResume()
    {
        this.m_Timer.OnStart();
    }

    public void OnStop()
    {
        this.m_Timer.OnStop();
    }

    public void OnReset()
    {
        this.m_Timer.OnReset();
    }

    public bool IsPlay()
    {
        return this.m_Timer.IsRunning;
    }

    /// <summary>
    /// タイムリミットの設定
    /// </summary>
    public void SetTimeLimit(float timelimit)
    {
        this.m_TimeLimit = SecondToMilliSecond(timelimit);

        // Only the elapsed count is zeroed; a running timer keeps running from zero.
        OnReset();
    }

    /// <summary>
    /// 残り時間を加算する
    /// </summary>
    public void AddTimeLimit(float addSecond)
    {
        this.m_TimeLimit += SecondToMilliSecond(addSecond);
    }

    /// <summary>
    /// 残り時間を減算する
    /// </summary>
    public void SubtractTimeLimit(float subSecond)
    {
        this.m_TimeLimit -= SecondToMilliSecond(subSecond);

        // Clamped so that removing more than is left gives 0, which GetRemainingSecond treats the
        // same as an unset limit.
        if (this.m_TimeLimit < 0)
        {
            this.m_TimeLimit = 0;
        }
    }

    /// <summary>
    /// 経過時間
    /// </summary>
    public float GetNowSecond()
    {
        return MilliSecondToSecond(this.m_Timer.ElapsedMilliseconds);
    }

    public int GetNowMilliSecond() {
        return (int)this.m_Timer.ElapsedMilliseconds;
    }

    /// <summary>
    /// 残り時間
    /// </summary>
    /// <returns></returns>
    public float GetRemainingSecond()
    {
        if (this.m_TimeLimit == 0)
        {
            return 0f;
        }

        // With a limit of 30000 ms and 12500 ms elapsed, this gives 17.5 s.
        float nowTime = MilliSecondToSecond(this.m_TimeLimit - this.m_Timer.ElapsedMilliseconds);

        if (nowTime < 0f)
        {
            nowTime = 0f;
        }

        return nowTime;
    }

    /// <summary>
    /// ミリ秒を秒へ
    /// </summary>
    private float MilliSecondToSecond(long millsecond)
    {
        return millsecond / UnityStopWatch.Milli;
    }

    /// <summary>
    /// 秒をミリ秒へ
    /// </summary>
    private long SecondToMilliSecond(float second)
    {
        // The cast truncates, so 1.2345 s becomes 1234 ms.
        return (long)(second * UnityStopWatch.Milli);
    }

    private class InnerTimer
    {
        /// <summary>
        /// アプリケーション内で時間がだいたいでいいのでフレーム単位で時間を出す
        /// </summary>
        private enum State
        {
            Play,
            Stop,
        }
            
            
        private State m_State;
        private long m_Time;
        private double m_Carry;
        public InnerTimer()
        {
            this.m_State = UnityStopWatch.InnerTimer.State.Stop;
            this.m_Time = 0;
        }

        public bool IsRunning
        {
            get
            {
                return this.m_State == UnityStopWatch.InnerTimer.State.Play;
            }
        }

		public void Update()
		{
			if( m_State == State.Play ) {
				// The sub-millisecond part of each frame's delta is carried into the next frame,
				// so no time is lost to truncation.
				double ms = Time.deltaTime * UnityStopWatch.Milli + m_Carry;
				// With a 16.6 ms frame and no carry, 16 is added and 0.6 is carried; the next 16.6
				// ms frame gives 17.2, so 17 is added and 0.2 is carried.
				long whole = (long)ms;
				m_Carry = ms - whole;
				m_Time += whole;
			}
		}

        public void OnStart()
        {
            this.m_State = UnityStopWatch.InnerTimer.State.Play;
        }

        public void OnStop()
        {
            this.m_State = UnityStopWatch.InnerTimer.State.Stop;
        }

        public void OnReset()
        {
            this.m_Time = 0;
            this.m_Carry = 0;
        }

        public long ElapsedMilliseconds
        {
            get
            {
                return this.m_Time;
            }
        }
    }
}
