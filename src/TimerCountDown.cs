using System;

/// <summary>
/// Counts down rounds of a set length from an anchor time on the system clock. Update reports the
/// time left of the round and, once it has run out, raises m_OnTimeUp once; Init starts it again.
/// </summary>
public class TimerCountDown
{
	public delegate void onTimeLeft(float _hours, float _minutes, float _seconds);

	public GlobalDefination.onVoidFunction m_OnTimeUp;
	public onTimeLeft m_OnUpdate;

	private DateTime m_startTime;
	private double m_roundInSeconds;
	private bool m_isRunning;

	public void Init(DateTime _startTime)
	{
		m_startTime = _startTime;
		m_isRunning = true;
	}

	public void SetTimeRoundInSeconds(float _seconds)
	{
		m_roundInSeconds = _seconds;
	}

	public void Update()
	{
		if(!m_isRunning)
		{
			return;
		}

		TimeSpan left = TimeSpan.FromSeconds(Math.Max(0.0, m_roundInSeconds - DateTime.UtcNow.Subtract(m_startTime).TotalSeconds));
		if(m_OnUpdate != null)
		{
			m_OnUpdate((float)Math.Floor(left.TotalHours), left.Minutes, left.Seconds);
		}

		if(left.TotalSeconds <= 0.0)
		{
			m_isRunning = false;
			if(m_OnTimeUp != null)
			{
				m_OnTimeUp();
			}
		}
	}
}
