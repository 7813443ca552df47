/*
 * Tracks lives that regenerate over time. On load it credits each full regeneration period that
 * has passed since the stored timestamp, and a TimerCountDown then drives the countdown text and
 * the clip bar. The state it shares is GameDataManager.PlayerGameLife: NumberOfLife, and
 * LastTimerRecord, which holds DateTime.ToBinary text for the start of the current round.
 * Consuming, refilling and upgrading change the count. Reaching the cap resets the timestamp and
 * shows the stop text in place of the timer.
 */
using UnityEngine;
using System;

public class LifeToolkit : MonoBehaviour
{
    public tk2dTextMesh m_timerText;
    public tk2dTextMesh m_lifeNumberText;
    public tk2dClippedSprite m_timerClipSprite;
    public GameObject m_refillEnergyEffect;

    private int m_lifeMaxCapNumber = 2;
    private float m_timeRegenerateInSeconds = GlobalDefination.LIFE_REGENERATION_TIME_IN_SECONDS; //into seconds, 6 mins
    private int m_currentLifeNumber = 0;

    private TimerCountDown m_timerCountDown;

    void Awake()
    {
        m_timerCountDown = new TimerCountDown();

        // Until data is loaded, the count and the countdown stay uninitialised until
        // updateFromStart is called.
        if (GameSystem.Instance.m_isDataLoaded)
            this.updateFromStart();
    }

    public void updateFromStart()
    {
        string recordTime = GameDataManager.PlayerGameLife.LastTimerRecord;
        m_lifeMaxCapNumber = GameDataManager.PlayerGameLife.MaxNumberOfLife;
        m_currentLifeNumber = GameDataManager.PlayerGameLife.NumberOfLife;

        // The catch-up must run before the countdown is initialised, because it moves the record
        // forward by the periods it credited.
        DateTime _calLastTimerRecord = UpdateNewTimeAndSave(recordTime);

        m_timerCountDown.Init(_calLastTimerRecord);
        m_timerCountDown.SetTimeRoundInSeconds(m_timeRegenerateInSeconds);
        m_timerCountDown.m_OnTimeUp += OnTimeUp;
        m_timerCountDown.m_OnUpdate += OnTimerUpdate;

        SetLifeNumber(m_currentLifeNumber);

        GameDataManager.PlayerGameLife.NumberOfLife = m_currentLifeNumber;

        GameDataManager.PlayerGameLife.LastTimerRecord = _calLastTimerRecord.ToBinary().ToString();
        m_refillEnergyEffect.SetActive(false);
    }

    /// <summary>
    /// Parses the stored time and falls back to now when the string is empty or can't be parsed,
    /// which gives zero periods. It then credits one life per whole period. With a 360-second
    /// period, a record 800 seconds old gives 2 lives and moves the record forward 720 seconds, so
    /// the 80 spare seconds stay in the current round. A record later than now gives a negative
    /// count.
    /// </summary>
    private DateTime UpdateNewTimeAndSave(string sysTime)
    {
        long data = DateTime.UtcNow.Ticks;
        DateTime now = DateTime.UtcNow;

        if (sysTime != string.Empty)
        {
            try
            {
                data = Convert.ToInt64(sysTime);
            }
            catch
            {
                Debug.LogError("time tick load failed");
                data = now.Ticks;
            }
        }

        now = DateTime.FromBinary(data);

        float difSeconds = (float)DateTime.UtcNow.Subtract(now).TotalSeconds;

        int numberOfRegen = Mathf.FloorToInt(difSeconds / m_timeRegenerateInSeconds);
        AddLifeNumber(numberOfRegen);

        now = now.AddSeconds(numberOfRegen * m_timeRegenerateInSeconds);
        return now;
    }

    private void OnTimerUpdate(float hours, float minutes, float seconds)
    {
        // At full life the timer text keeps the stop message.
        if (!IsFullLife())
        {
            SetTimer(minutes, seconds);
        }
    }

    void Update()
    {
        m_timerCountDown.Update();
    }

    [ContextMenu("Cosume")]
    public bool CosumeIt()
    {
        bool success = false;
        if (m_currentLifeNumber > 0)
        {
            m_currentLifeNumber--;
            success = true;

            UpdateLifeNumber();

            // Dropping from full to one below full starts a new round now. Lower counts keep the
            // older timestamp, so the running round continues.
            if (m_currentLifeNumber == m_lifeMaxCapNumber - 1)
                this.SaveLifeAndLastRecordTime(DateTime.UtcNow);
        }

        return success;
    }

    /// <summary>
    /// Upgrades only from the default cap, so later calls do nothing. It stores the new cap and
    /// fills lives to it.
    /// </summary>
    public void upgradeLifeMaxCap()
    {
        //warning this current max cap hard code
        if (m_lifeMaxCapNumber == GlobalDefination.LIFE_DEDAULT_CAP)
        {
            m_lifeMaxCapNumber = GlobalDefination.LIFE_MAX_CAP;
            GameDataManager.PlayerGameLife.MaxNumberOfLife = m_lifeMaxCapNumber;
            m_currentLifeNumber = m_lifeMaxCapNumber;

            this.SaveLifeAndLastRecordTime(DateTime.UtcNow);
            //do ui update
            m_timerClipSprite.ClipRect = new Rect(0, 0, 0, 1);
            this.SetStopTimerText();
            this.UpdateLifeNumber();
            m_refillEnergyEffect.SetActive(true);
        }
    }

    public void setLifeMax()
    {
        m_currentLifeNumber = m_lifeMaxCapNumber;

        if (m_currentLifeNumber >= m_lifeMaxCapNumber)
        {
            m_currentLifeNumber = m_lifeMaxCapNumber;
            m_timerClipSprite.ClipRect = new Rect(0, 0, 0, 1); //full clear
            this.SetStopTimerText();
            this.SaveLifeAndLastRecordTime(DateTime.UtcNow);
        }
        this.UpdateLifeNumber();
        m_refillEnergyEffect.SetActive(true);
    }

    /// <summary>
    /// Adds rewarded lives and clamps them to the cap. When full, it clears the clip bar and shows
    /// the stop text; SetLifeNumber writes the count to the saved data.
    /// </summary>
    public void addVideoLife(int _amount)
    {
        m_currentLifeNumber += _amount;

        if (m_currentLifeNumber >= m_lifeMaxCapNumber)
        {
            m_currentLifeNumber = m_lifeMaxCapNumber;
            m_timerClipSprite.ClipRect = new Rect(0, 0, 0, 1); //full clear
            this.SetStopTimerText();
        }
        this.UpdateLifeNumber();
        m_refillEnergyEffect.SetActive(true);
    }

    private void SaveLifeAndLastRecordTime(DateTime now)
    {
        GameDataManager.PlayerGameLife.NumberOfLife = m_currentLifeNumber;
        GameDataManager.PlayerGameLife.LastTimerRecord = now.ToBinary().ToString();
    }

    private bool IsFullLife()
    {
        return m_currentLifeNumber >= m_lifeMaxCapNumber;
    }

    /// <summary>
    /// Handler for the countdown's m_OnTimeUp event. It reruns the catch-up from the stored record,
    /// restarts the countdown from the advanced time, and saves both.
    /// </summary>
    private void OnTimeUp()
    {
        DateTime newTime = UpdateNewTimeAndSave(GameDataManager.PlayerGameLife.LastTimerRecord);
        m_timerCountDown.Init(newTime);
        SaveLifeAndLastRecordTime(newTime);
    }

    private void AddLifeNumber(int number)
    {
        m_currentLifeNumber += number;

        // Clamping at the cap also resets the timestamp to now, so time spent while full does not
        // count toward the next life. A negative count is held at -5.
        if (m_currentLifeNumber >= m_lifeMaxCapNumber)
        {
            m_currentLifeNumber = m_lifeMaxCapNumber;
            m_timerClipSprite.ClipRect = new Rect(0, 0, 0, 1); //full clear
            this.SaveLifeAndLastRecordTime(DateTime.UtcNow);
            this.SetStopTimerText();
        }
        else if (m_currentLifeNumber < -5)
        {
            m_currentLifeNumber = -5;
            this.SaveLifeAndLastRecordTime(DateTime.UtcNow);
        }

        UpdateLifeNumber();
    }

    private void UpdateLifeNumber()
    {
        SetLifeNumber(m_currentLifeNumber);
    }

    private void SetLifeNumber(int number)
    {
        Util.Settk2dTextMesh(m_lifeNumberText,  string.Format("{0}/{1}", number, m_lifeMaxCapNumber));

        GameDataManager.PlayerGameLife.NumberOfLife = m_currentLifeNumber;
    }

    private void SetStopTimerText()
    {
        Util.Settk2dTextMesh(m_timerText, Language.Get("UI_EMPTY_TIMER"));
    }

    private void SetTimer(float minute, float seconds)
    {
        int min = Mathf.Max(0, Mathf.FloorToInt(minute));
        int sec = Mathf.Max(0, Mathf.FloorToInt(seconds));
        
        Util.Settk2dTextMesh(m_timerText, string.Format("{0:00}:{1:00}", Mathf.Floor(min), Mathf.Floor(sec)));

        // With a 360-second period and 2:30 left, timeInSec is 150, the ratio is about 0.42 and
        // the clip width about 0.58. The bar widens as the round runs.
        int timeInSec = min * 60 + sec;
        float ratio = timeInSec / m_timeRegenerateInSeconds;
        m_timerClipSprite.ClipRect = new Rect(0, 0, 1 - ratio, 1);
    }
}
