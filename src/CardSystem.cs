/*
 * Keeps the player's card collection (owned counts, use counts, found ids and the timed active
 * card) and turns the cards chosen for a run into power effects on other game systems. InitCards
 * must run first: it creates every collection, then loads card definitions from a JSON resource
 * into per-zone drop pools, where each zone's pool also holds the cards of all lower zones. A run
 * goes through useCards, which spends the chosen cards and fills the power table, and then
 * CreatePower, which hands each entry to the player, combo or power systems. End-of-game drops,
 * free cards, exchanges and shop purchases all draw random ids from the zone pools, often split by
 * grade into A, B and C pools. Slot unlocks and the free-card gift compare the player level
 * against fixed thresholds.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class CardSystem : MonoSingleton<CardSystem> {

    /// <summary>
    /// Every card definition keyed by id, filled by populateCardDatas; a duplicate id in the data
    /// makes Dictionary.Add throw during loading.
    /// </summary>
    protected Dictionary<string, CardData> m_cardDatas;
    /// <summary>
    /// "-1" means no active card; useCards compares against this id to decide whether a chosen
    /// active card continues or starts fresh.
    /// </summary>
    public string m_currentActiveId { get; private set; }
    /// <summary>
    /// UTC tick count set to ACTIVE_CARD_TIMER seconds after an active card was spent, or -1 when
    /// there is none or the saved value failed to parse.
    /// </summary>
    public long m_currentActiveTimer { get; private set; }
    public bool m_unlockGift { get; private set; }
    /// <summary>
    /// Owned count per card id. deductCardAmount removes an entry once it reaches zero, so a key's
    /// presence means the card is owned; checkActivePassive, checkNewCardCount and
    /// randomPickAllCards iterate these keys on that basis.
    /// </summary>
    public Dictionary<string, int> m_cardAmounts { get; private set; }
    /// <summary>
    /// Times each card has been used; a missing key counts as never used in isCardNew and
    /// checkNewCardCount.
    /// </summary>
    public Dictionary<string, int> m_cardUsedCounts { get; private set; }
    /// <summary>
    /// Ids the player has ever received; addCardAmount appends without duplicates and the save
    /// loaders rebuild or restore it.
    /// </summary>
    public List<string> m_foundCards { get; private set; }
    /// <summary>
    /// Slot layout for the current run: index 0 is the active card, indices 1 to 4 are passive
    /// cards, and "-1" marks an empty slot.
    /// </summary>
    public string[] m_usedCards { get; private set; }

    #region Ingame Variables
    /// <summary>
    /// Power type to value for the current run, rebuilt by every useCards call and read by
    /// CreatePower, isPowerType and getPowerValue. Each power type can appear once, since entries
    /// are added with Dictionary.Add.
    /// </summary>
    protected Dictionary<CardPowerType, float> m_inGamePowerTypes;
    /// <summary>
    /// Kills counted within one streak; addKillCount restarts a one-second timer on each kill, and
    /// the count returns to zero when that timer fires.
    /// </summary>
    protected int m_inGameKillCount;
    #endregion

    #region Drop Lists
    /// <summary>
    /// Zone pools of card ids. After populateCardDatas, each higher zone's list also contains every
    /// id from the lower zones, so zone 4 holds all cards of its kind.
    /// </summary>
    protected List<string> m_zone1ActiveDrop;
    protected List<string> m_zone2ActiveDrop;
    protected List<string> m_zone3ActiveDrop;
    protected List<string> m_zone4ActiveDrop;
    protected List<string> m_zone1PassiveDrop;
    protected List<string> m_zone2PassiveDrop;
    protected List<string> m_zone3PassiveDrop;
    protected List<string> m_zone4PassiveDrop;
    #endregion

    /// <summary>
    /// Clears the kill streak and keeps this object alive across scene loads, so collection state
    /// survives level changes.
    /// </summary>
    protected override void init()
    {
        base.init();
        resetInGameKillCount();
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Empties the collection and clears the active card; card definitions and drop pools are left
    /// as they are.
    /// </summary>
    public void resetData()
    {
        m_cardAmounts = new Dictionary<string, int>();
        m_cardUsedCounts = new Dictionary<string, int>();
        m_foundCards = new List<string>();
        m_currentActiveTimer = -1;
        m_currentActiveId = "-1";
        m_unlockGift = false;
	}

    /// <summary>
    /// Rebuilds all state from scratch, so calling it again discards owned cards until save data is
    /// applied with setCardSaveData. m_cardDatas and the drop lists must exist before
    /// populateCardDatas fills them.
    /// </summary>
    public void InitCards()
    {
        // Init Card Data
        m_cardDatas = new Dictionary<string, CardData>();

        // Reset previous Card Data
        resetData();
        resetUnlockSlot();
        m_checkGiveFree = false;
        m_onCheckDoneCallback = null;

        m_usedCards = new string[5] { "-1", "-1", "-1", "-1", "-1" };
        m_zone1ActiveDrop = new List<string>();
        m_zone2ActiveDrop = new List<string>();
        m_zone3ActiveDrop = new List<string>();
        m_zone4ActiveDrop = new List<string>();
        m_zone1PassiveDrop = new List<string>();
        m_zone2PassiveDrop = new List<string>();
        m_zone3PassiveDrop = new List<string>();
        m_zone4PassiveDrop = new List<string>();
        m_inGamePowerTypes = new Dictionary<CardPowerType, float>();
        TextAsset jsonData = Resources.Load("GameData/Card/CardData") as TextAsset;
        
        populateCardDatas(Util.readData<CardData>(jsonData.text));
    }

    /// <summary>
    /// Scans owned card ids: activeAvailable becomes true if any owned card is active, and
    /// passiveCount counts distinct owned passive ids, not their quantities. Every owned key must
    /// be a known card id, since getCardFromId returns null otherwise. Example: with an active card
    /// first followed by seven passives, the loop stops after the fifth passive and reports true
    /// and 5.
    /// </summary>
    public void checkActivePassive(out bool activeAvailable, out int passiveCount)
    {
        activeAvailable = false;
        passiveCount = 0;
        for (int i = 0; i < m_cardAmounts.Count; i++)
        {
            if (getCardFromId(m_cardAmounts.Keys.ElementAt(i)).active)
            {
                activeAvailable = true;
            }
            else
            {
                passiveCount++;
            }

            // Stops early once an active card and more than four passives are found; no caller
            // needs more, so passiveCount then stays at 5.
            if (activeAvailable && passiveCount > 4)
            {
                break;
            }
        }
    }

    public void clearActiveCard()
    {
        m_currentActiveTimer = -1;
        m_currentActiveId = "-1";
    }

    public void setUnlockGiftGiven()
    {
        m_unlockGift = true;
    }

    /// <summary>
    /// Files each card under its zone and kind. drop_zone 0 to 3 map to zones 1 to 4, and any other
    /// value falls into zone 1 through the default label.
    /// </summary>
    private void populateCardDatas(CardData[] _data)
    {
        foreach (CardData d in _data) {
            m_cardDatas.Add(d.id, d);
            switch (d.drop_zone)
            {
                default:
                case 0:
                    if (d.active)
                    {
                        m_zone1ActiveDrop.Add(d.id);
                    }
                    else
                    {
                        m_zone1PassiveDrop.Add(d.id);
                    }
                    break;
                case 1:
                    if (d.active)
                    {
                        m_zone2ActiveDrop.Add(d.id);
                    }
                    else
                    {
                        m_zone2PassiveDrop.Add(d.id);
                    }
                    break;
                case 2:
                    if (d.active)
                    {
                        m_zone3ActiveDrop.Add(d.id);
                    }
                    else
                    {
                        m_zone3PassiveDrop.Add(d.id);
                    }
                    break;
                case 3:
                    if (d.active)
                    {
                        m_zone4ActiveDrop.Add(d.id);
                    }
                    else
                    {
                        m_zone4PassiveDrop.Add(d.id);
                    }
                    break;
            }
        }

        // Chains the pools so each zone includes all lower zones. The order matters: zone 2 is
        // extended before zone 3 copies it. Example: zone1 {a}, zone2 {b}, zone3 {c} becomes zone2
        // {b,a} and zone3 {c,b,a}.
        m_zone2ActiveDrop.AddRange(m_zone1ActiveDrop.ToArray());
        m_zone3ActiveDrop.AddRange(m_zone2ActiveDrop.ToArray());
        m_zone4ActiveDrop.AddRange(m_zone3ActiveDrop.ToArray());
        m_zone2PassiveDrop.AddRange(m_zone1PassiveDrop.ToArray());
        m_zone3PassiveDrop.AddRange(m_zone2PassiveDrop.ToArray());
        m_zone4PassiveDrop.AddRange(m_zone3PassiveDrop.ToArray());
    }

    /// <summary>
    /// Packs the current state for saving; the active timer is stored as a decimal string and
    /// parsed back by setCardSaveData.
    /// </summary>
    public CardSaveData getSaveData()
    {
        return new CardSaveData() { ActiveId = m_currentActiveId, ActiveTicks = m_currentActiveTimer.ToString(), CardAmounts = m_cardAmounts, CardUsedCounts = m_cardUsedCounts, UnlockGift = m_unlockGift, FoundCards = m_foundCards };
    }

    /// <summary>
    /// Restores from a CardSaveDataV210. That type supplies no found list here, so one is rebuilt
    /// as the union of used and owned card ids, used ids first, without duplicates. Null data
    /// leaves the current state untouched.
    /// </summary>
    public void setCardSaveData(CardSaveDataV210 data)
    {
        if (data != null)
        {
            m_currentActiveId = data.ActiveId;
            try
            {
                // long.Parse throws on a null or non-numeric string; the catch treats that as no
                // active timer (-1) while keeping the saved active id.
                m_currentActiveTimer = long.Parse(data.ActiveTicks);
            }
            catch
            {
                m_currentActiveTimer = -1;
            }
            m_cardAmounts = data.CardAmounts;
            m_cardUsedCounts = data.CardUsedCounts;
            m_unlockGift = data.UnlockGift;
            m_foundCards = new List<string>();
            foreach (KeyValuePair<string, int> k in m_cardUsedCounts)
            {
                if (m_foundCards.IndexOf(k.Key) == -1)
                {
                    m_foundCards.Add(k.Key);
                }
            }
            foreach (KeyValuePair<string, int> k in m_cardAmounts)
            {
                if (m_foundCards.IndexOf(k.Key) == -1)
                {
                    m_foundCards.Add(k.Key);
                }
            }
        }
    }

    /// <summary>
    /// Restores from the current save format, including the stored found list. Null data leaves the
    /// state untouched.
    /// </summary>
    public void setCardSaveData(CardSaveData data)
    {
        if (data != null)
        {
            m_currentActiveId = data.ActiveId;
            try
            {
                m_currentActiveTimer = long.Parse(data.ActiveTicks);
            }
            catch
            {
                m_currentActiveTimer = -1;
            }
            m_cardAmounts = data.CardAmounts;
            m_cardUsedCounts = data.CardUsedCounts;
            m_unlockGift = data.UnlockGift;
            m_foundCards = data.FoundCards;
        }
    }

	/// <summary>
	/// Called at the start of a game so a streak from the previous run does not carry over.
	/// </summary>
	public void InitGame()
	{
        resetInGameKillCount();
	}

    public void resetInGameKillCount()
    {
        m_inGameKillCount = 0;
    }

    /// <summary>
    /// Each kill raises the streak, reports the new count to PowerSystem, and restarts a one-second
    /// reset. Example: kills at 0.0s, 0.5s and 1.2s report 1, 2 and 3; the reset then fires at
    /// 2.2s, so a kill at 2.5s reports 1 again.
    /// </summary>
    public void addKillCount()
    {
        m_inGameKillCount++;
        Singleton<PowerSystem>.Instance.checkInGameKillStreak(m_inGameKillCount);
        // Cancelling the pending reset before scheduling a new one makes the one-second window
        // count from the latest kill, not the first.
        if (base.IsInvoking("resetInGameKillCount"))
        {
            base.CancelInvoke("resetInGameKillCount");
        }
        base.Invoke("resetInGameKillCount", 1f);
    }

    public bool isPowerType(CardPowerType type)
    {
        return m_inGamePowerTypes.ContainsKey(type);
    }

    /// <summary>
    /// Throws KeyNotFoundException when the type was not granted this run; check isPowerType first.
    /// </summary>
    public float getPowerValue(CardPowerType type)
    {
        return m_inGamePowerTypes[type];
    }

    /// <summary>
    /// Returns null for an unknown id. Many callers dereference the result directly, so the ids
    /// they pass must come from the loaded data.
    /// </summary>
    public CardData getCardFromId(string id)
    {
        if (m_cardDatas.ContainsKey(id))
        {
            return m_cardDatas[id];
        }
        return null;
    }

    /// <summary>
    /// Applies a loadout laid out like m_usedCards. The array is stored as given and the power
    /// table is replaced. Every non-empty passive slot spends one card and counts a use. For the
    /// active slot, _useNew spends a card and starts a new timer. Reusing the current active id
    /// only re-grants its power. Any other id is handled like a new card after logging a warning.
    /// </summary>
    public void useCards(string[] ids, bool _useNew)
    {
        m_usedCards = ids;
        m_inGamePowerTypes = new Dictionary<CardPowerType, float>();
        if (ids[0] != "-1")
        {
            CardData active = getCardFromId(ids[0]);
            if (_useNew)
            {
                m_currentActiveId = active.id;
                // The timer is an absolute UTC tick value ACTIVE_CARD_TIMER seconds from now, so
                // it keeps running while the game is closed.
                m_currentActiveTimer = DateTime.UtcNow.AddSeconds(GlobalDefination.ACTIVE_CARD_TIMER).Ticks;
                deductCardAmount(m_currentActiveId, 1);
                if (m_cardUsedCounts.ContainsKey(m_currentActiveId))
                {
                    m_cardUsedCounts[m_currentActiveId]++;
                }
                else
                {
                    m_cardUsedCounts.Add(m_currentActiveId, 1);
                }
                m_inGamePowerTypes.Add(active.power_type, active.power_var);
            }
            else if (ids[0] == m_currentActiveId)
            {
                // Continuing the active card already in progress: no card is spent, no use is
                // counted and the existing timer is kept.
                m_currentActiveId = active.id;
                m_inGamePowerTypes.Add(active.power_type, active.power_var);
            }
            else
            {
                // Old Card not exist, just treat this as new!
                Debug.LogWarning("Active Power up seems like got problem! " + ids[0]);
                m_currentActiveId = active.id;
                m_currentActiveTimer = DateTime.UtcNow.AddSeconds(GlobalDefination.ACTIVE_CARD_TIMER).Ticks;
                deductCardAmount(m_currentActiveId, 1);
                if (m_cardUsedCounts.ContainsKey(m_currentActiveId))
                {
                    m_cardUsedCounts[m_currentActiveId]++;
                }
                else
                {
                    m_cardUsedCounts.Add(m_currentActiveId, 1);
                }
                m_inGamePowerTypes.Add(active.power_type, active.power_var);
            }
        }
        // Passive slots start at index 1. Two chosen cards sharing a power type would make the Add
        // below throw, because the table allows one entry per type.
        for (int i = 1; i < ids.Length; i++)
        {
            if (ids[i] != "-1")
            {
                deductCardAmount(ids[i], 1);
                if (m_cardUsedCounts.ContainsKey(ids[i]))
                {
                    m_cardUsedCounts[ids[i]]++;
                }
                else
                {
                    m_cardUsedCounts.Add(ids[i], 1);
                }
                CardData c = getCardFromId(ids[i]);
                m_inGamePowerTypes.Add(c.power_type, c.power_var);
            }
        }
    }

    /// <summary>
    /// Sets the active timer to now plus the given seconds in UTC ticks. Example: 30 gives
    /// DateTime.UtcNow plus 30 seconds.
    /// </summary>
    public void UpdateCurrentActiveCardTimer(long _seconds)
    {
        m_currentActiveTimer = DateTime.UtcNow.AddSeconds((float)_seconds).Ticks;
    }

    /// <summary>
    /// Pushes every power granted by useCards into the systems that run it. It needs those
    /// singletons to exist, so it belongs after the level is set up. Casts to int truncate the
    /// value, so 2.9 becomes 2. Power types not listed in the switch are ignored.
    /// </summary>
    public void CreatePower()
    {
        foreach (KeyValuePair<CardPowerType, float> c in m_inGamePowerTypes)
        {
            switch (c.Key)
            {
                // Passive Cards Power
                case CardPowerType.Passive_SHIELD:
                    MonoSingleton<PlayerControlSystem>.Instance.setShield((int)c.Value);
                    break;
                case CardPowerType.Passive_BLASTER:
                    MonoSingleton<PlayerControlSystem>.Instance.setBlasterRangeSize(c.Value);
                    break;
                case CardPowerType.Passive_LAUNCHER:
                    MonoSingleton<PlayerControlSystem>.Instance.setLauncher(c.Value);
                    break;
                case CardPowerType.Passive_MINESIZE:
                    MonoSingleton<PlayerControlSystem>.Instance.setTinyMineSize(c.Value);
                    break;
                case CardPowerType.Passive_INGAME_COMBO:
                    MonoSingleton<LevelControlManager>.Instance.m_comboSystem.setComboConstant((int)c.Value);
                    break;
                case CardPowerType.Passive_ENDGAME_EXP:
                    GameDataManager.DataCurrentGame.setEXPMultiplier(c.Value);
                    break;
                case CardPowerType.Passive_BURST_SCORE:
                    MonoSingleton<PlayerControlSystem>.Instance.setBurstPercent(c.Value);
                    break;
                case CardPowerType.Passive_ENGAME_MUL:
                    MonoSingleton<LevelControlManager>.Instance.m_comboSystem.setExtraMultiplier((int)c.Value);
                    break;
                case CardPowerType.Passive_FASTER_BURST:
                    MonoSingleton<PlayerControlSystem>.Instance.addBurstSpeed(c.Value);
                    break;
                case CardPowerType.Passive_FUEL_TANK:
                    MonoSingleton<PlayerControlSystem>.Instance.addBurstFuelTank(c.Value);
                    break;
                case CardPowerType.Passive_MUL_REQUIREMENT:
                    MonoSingleton<LevelControlManager>.Instance.m_comboSystem.setMultiplierConstant((int)c.Value);
                    break;
                case CardPowerType.Passive_AUTO_RESTORE_FUEL:
                    MonoSingleton<PlayerControlSystem>.Instance.setRechargable(c.Value);
                    break;
                case CardPowerType.Passive_MIMIC_FISH:
                    // The three mimic cards each swap the sea mine by name; the absorber and
                    // medusa variants then apply extra settings.
                    MonoSingleton<PlayerControlSystem>.Instance.resetSeaMine("mimic_fish");
                    break;
                case CardPowerType.Passive_MIMIC_ABSOBER:
                    MonoSingleton<PlayerControlSystem>.Instance.resetSeaMine("mimic_absorber");
                    MonoSingleton<PlayerControlSystem>.Instance.setAbsorberRate(c.Value);
                    Singleton<PowerSystem>.Instance.setAbsorberLightOn();
                    break;
                case CardPowerType.Passive_MIMIC_MEDUSA:
                    MonoSingleton<PlayerControlSystem>.Instance.resetSeaMine("mimic_medusa");
                    MonoSingleton<PlayerControlSystem>.Instance.setMimicMedusa();
                    break;
                case CardPowerType.Passive_TAIL_BLADE_A:
                    Singleton<PowerSystem>.Instance.createEngineBlade();
                    break;
                // End of Passive

                // Active Power Cards
                case CardPowerType.Active_BURST_GIANT:
                    MonoSingleton<PlayerControlSystem>.Instance.setGiantMineSize(c.Value);
                    break;
                case CardPowerType.Active_BURST_MEDUSA_KILLER:
                    MonoSingleton<PlayerControlSystem>.Instance.setObstacleDestroyOnCollide();
                    break;
                case CardPowerType.Active_BURST_WEAPON:
                    Singleton<PowerSystem>.Instance.setPowerActiveDuringBurst();
                    break;
                case CardPowerType.Active_BURST_BOUNCING:
                    MonoSingleton<PlayerControlSystem>.Instance.setBouncing();
                    break;
                case CardPowerType.Active_BURST_VORTEX:
                    Singleton<PowerSystem>.Instance.setVortex();
                    break;
                case CardPowerType.Active_STREAK_LIGHTNING:
                    Singleton<PowerSystem>.Instance.createLightningStreak((int)c.Value);
                    break;
                case CardPowerType.Active_STREAK_BLASTER:
                    Singleton<PowerSystem>.Instance.createBlastStreak((int)c.Value);
                    break;
                case CardPowerType.Active_STREAK_MEDUSA:
                    Singleton<PowerSystem>.Instance.createMedusaStreak((int)c.Value);
                    break;
                case CardPowerType.Active_STREAK_SUMMON:
                    Singleton<PowerSystem>.Instance.createSummonStreak((int)c.Value);
                    break;
                case CardPowerType.Active_AUTO_FIREBALL:
                    Singleton<PowerSystem>.Instance.createFireTailAuto(c.Value);
                    break;
                case CardPowerType.Active_AUTO_CRAB:
                    Singleton<PowerSystem>.Instance.createCrabAuto(c.Value);
                    break;
                case CardPowerType.Active_AUTO_MEDUSA_LASER:
                    Singleton<PowerSystem>.Instance.createMedusaAuto(c.Value);
                    break;
                    // End of Active
            }
        }
    }

    #region Tutorial Power
    /// <summary>
    /// Grants a fixed set of powers without reading the loadout or changing any card counts.
    /// </summary>
    public void CreateTutorialPower()
    {
        MonoSingleton<PlayerControlSystem>.Instance.setShield(2);
        MonoSingleton<PlayerControlSystem>.Instance.setBlasterRangeSize(7.5f);
        MonoSingleton<PlayerControlSystem>.Instance.setLauncher(500);
        Singleton<PowerSystem>.Instance.createLightningStreak(3);
    }
    #endregion

    #region Endgame Cards
    /// <summary>
    /// Runs only when the current game earned cards. On any map other than JOURNEY the zone comes
    /// from the map, and on JOURNEY it comes from player level. Each drawn card goes straight into
    /// the inventory before the popup shows them.
    /// </summary>
    public void generateEndGameCards()
    {
        if (GameDataManager.DataCurrentGame.m_cardAmount > 0)
        {
            // Get Possible Cards
            int zone = getCurrentZone(GameSystem.Instance.GetCurrentFishMap()!=GlobalDefination.GameMap.JOURNEY, GameSystem.Instance.GetCurrentFishMap());
            List<string> possibleCards = new List<string>();
            possibleCards.AddRange(getActiveDropCards(zone));
            // The combined pool holds each active and passive id once, so every id is equally
            // likely. Draws are with replacement, so duplicates can appear.
            possibleCards.AddRange(getPassiveDropCards(zone));

            List<CardData> cds = new List<CardData>();
            for (int i = 0; i < GameDataManager.DataCurrentGame.m_cardAmount; i++)
            {
                string cid = takeRandomCardIdFromList(possibleCards);
                cds.Add(getCardFromId(cid));
                addCardAmount(cid, 1);
            }
            // Orders active cards first, then by category, then by grade ascending. buyCards uses
            // the same order, and getAllCardsInfoInOrder puts passives first instead.
            cds.Sort((CardData card1, CardData card2) => {
                if (card1.active == card2.active)
                {
                    int r = card1.category.CompareTo(card2.category);
                    if (r == 0)
                    {
                        return card1.grade.CompareTo(card2.grade);
                    }
                    else
                    {
                        return r;
                    }
                }
                else
                {
                    if (card1.active)
                    {
                        return -1;
                    }
                    else
                    {
                        return 1;
                    }
                }
            });
            UnlockCards uc = Singleton<UnlockSystem>.Instance.OpenPop(UnlockSystem.UnlockWindowType.UNLOCK_INGAME_CARD, GlobalDefination.PopInsertType.QUEUE, UnlockSystem.UnlockPopupMethod.SCALE_TO_CENTER) as UnlockCards;
            // Picks the singular or plural message so a single card reads correctly; the count is
            // passed as the format argument.
            if (cds.Count == 1)
            {
                uc.setText(string.Format(Language.Get("POP_MSG_CARD_SINGULAR"), cds.Count));
            }
            else
            {
                uc.setText(string.Format(Language.Get("POP_MSG_CARD_PLURAL"), cds.Count));
            }
            uc.setButtonText(Language.Get("UI_CONTINUE"));
            uc.setCards(cds.ToArray(), true);
        }
    }

    /// <summary>
    /// Gives _cardNum random passive cards from the pool for the player's level and shows them.
    /// Passing false to setCards is the only difference in the popup call from
    /// generateEndGameCards.
    /// </summary>
    public void generateFreeCard(int _cardNum=1)
    {
        // Get Possible Cards
        int zone = getCurrentZone(false, GlobalDefination.GameMap.CORALBAY);
        List<string> possibleCards = new List<string>();
        possibleCards.AddRange(getPassiveDropCards(zone));

        List<CardData> cds = new List<CardData>();
        for (int i = 0; i < _cardNum; i++)
        {
            string cid = takeRandomCardIdFromList(possibleCards);
            cds.Add(getCardFromId(cid));
            addCardAmount(cid, 1);
        }
        UnlockCards uc = Singleton<UnlockSystem>.Instance.OpenPop(UnlockSystem.UnlockWindowType.UNLOCK_INGAME_CARD, GlobalDefination.PopInsertType.QUEUE, UnlockSystem.UnlockPopupMethod.SCALE_TO_CENTER) as UnlockCards;

        uc.setText(string.Format(Language.Get(cds.Count == 1 ? "POP_MSG_CARD_SINGULAR" : "POP_MSG_CARD_PLURAL"), cds.Count));
        uc.setButtonText(Language.Get("UI_CONTINUE"));
        uc.setCards(cds.ToArray(), false);
    }
    #endregion

    #region Cards Amount
    /// <summary>
    /// Ignores ids the player does not own. Removing an entry at zero or below keeps key presence
    /// equal to ownership.
    /// </summary>
    public void deductCardAmount(string id, int _amount)
    {
        if (m_cardAmounts.ContainsKey(id))
        {
            m_cardAmounts[id] -= _amount;
            if (m_cardAmounts[id] <= 0)
            {
                m_cardAmounts.Remove(id);
            }
        }
    }

    /// <summary>
    /// Increases an existing count up to MAX_CARD_CAP. A card not yet owned is stored with _amount
    /// as given. Either way the id is marked as found.
    /// </summary>
    public void addCardAmount(string id, int _amount)
    {
        if (m_cardAmounts.ContainsKey(id))
        {
            m_cardAmounts[id] += _amount;
            if (m_cardAmounts[id] > GlobalDefination.MAX_CARD_CAP)
            {
                m_cardAmounts[id] = GlobalDefination.MAX_CARD_CAP;
            }
        }
        else
        {
            m_cardAmounts.Add(id, _amount);
        }
        if (m_foundCards.IndexOf(id) == -1)
        {
            m_foundCards.Add(id);
        }
    }

    public int getCardAmount(string id)
    { 
        if (m_cardAmounts.ContainsKey(id))
        {
            return m_cardAmounts[id];
        }
        return 0;
    }

    public int getCardUsedAmount(string id)
    {
        if (m_cardUsedCounts.ContainsKey(id))
        {
            return m_cardUsedCounts[id];
        }
        return 0;
    }

    public bool getCardIsFound(string id)
    {
        return m_foundCards.Contains(id);
    }

    /// <summary>
    /// Returns every defined card, passives first, then by category, then by grade ascending. This
    /// reverses the active-first order used for drops and purchases.
    /// </summary>
    public CardData[] getAllCardsInfoInOrder()
    {
        List<CardData> data = new List<CardData>(m_cardDatas.Values);
        data.Sort(delegate(CardData card1, CardData card2) {
            if (card1.active == card2.active)
            {
                int r = card1.category.CompareTo(card2.category);
                if (r == 0)
                {
                    return card1.grade.CompareTo(card2.grade);
                }
                else
                {
                    return r;
                }
            }
            else
            {
                if (card1.active)
                {
                    return 1;
                }
                else
                {
                    return -1;
                }
            }
        });
        return data.ToArray();
    }

    /// <summary>
    /// Counts owned card ids with no used-count entry, i.e. owned cards never used.
    /// </summary>
    public int checkNewCardCount()
    {
        int result = 0;
        for (int i = 0; i < m_cardAmounts.Count; i++)
        {
            if (!m_cardUsedCounts.ContainsKey(m_cardAmounts.Keys.ElementAt(i)))
            {
                result++;
            }
        }
        return result;
    }

    /// <summary>
    /// A card counts as new when it has no used-count entry or its count is zero, whether or not it
    /// is owned.
    /// </summary>
    public bool isCardNew(string id)
    {
        if (m_cardUsedCounts.ContainsKey(id))
        {
            return (m_cardUsedCounts[id] == 0);
        }
        else
        {
            return true;
        }
    }
    #endregion

    #region Cards Exchange
    /// <summary>
    /// Builds a random loadout from owned cards. Slot 0 is a random owned active card when
    /// _isActiveNeed is set. Slots 1 to 4 each come from a different passive category, skipping
    /// categories listed in passiveCats. Unfilled slots stay "-1", and _isEmpty stays true only if
    /// nothing was chosen. Example: owned passives in categories 2, 2 and 5 fill two slots, one per
    /// category, and leave two slots empty.
    /// </summary>
    public string[] randomPickAllCards(bool _isActiveNeed, List<int> passiveCats, out bool _isEmpty)
    {
        string[] gacha = new string[5];
        Dictionary<int, List<string>> passiveCards = new Dictionary<int, List<string>>();
        List<string> activeCards = new List<string>();
        _isEmpty = true;
        // Cards that need fuel are only eligible when the burst tank shop utility is neither
        // LOCKED nor NONE.
        bool _canBurstTank = GameSystem.Instance.GetShopUtilityLevel(GlobalDefination.ShopUtility.BURST_TANK)!= GlobalDefination.PowerLevel.LOCKED && GameSystem.Instance.GetShopUtilityLevel(GlobalDefination.ShopUtility.BURST_TANK) != GlobalDefination.PowerLevel.NONE;
        for (int i = 0; i < m_cardAmounts.Count; i++)
        {
            string cardId = m_cardAmounts.Keys.ElementAt(i);

            CardData card = getCardFromId(cardId);
            if (card.fuel_needed && !_canBurstTank)
            {
                continue;
            }

            if (card.active)
            {
                activeCards.Add(cardId);
            }
            else
            {
                int cat = card.category;
                if (passiveCats.Contains(cat))
                {
                    continue;
                }
                if (passiveCards.ContainsKey(cat))
                {
                    passiveCards[cat].Add(cardId);
                }
                else
                {
                    passiveCards.Add(cat, new List<string>() { cardId });
                }
            }
        }

        gacha[0] = "-1";
        if (_isActiveNeed && activeCards.Count > 0)
        {
            gacha[0] = activeCards[UnityEngine.Random.Range(0, activeCards.Count)];
            _isEmpty = false;
        }

        for (int i = 1; i < 5; i++)
        {
            if (passiveCards.Count == 0)
            {
                gacha[i] = "-1";
            }
            else
            {
                int cat = passiveCards.Keys.ElementAt(UnityEngine.Random.Range(0, passiveCards.Count));
                List<string> sameCat = passiveCards[cat];
                gacha[i] = sameCat[UnityEngine.Random.Range(0, sameCat.Count)];
                // Removing the used category is what keeps two passive slots from sharing a
                // category, and it also ends the filling once categories run out.
                passiveCards.Remove(cat);
                _isEmpty = false;
            }

        }

        return gacha;
    }

    /// <summary>
    /// Trades three cards of the given grades (1 = C, 2 = B, 3 = A) for one active card. Their
    /// grade mix selects a rates row over the A, B and C pools, and Util.Choose returns the pool
    /// index. Pools come from the active drop list for the player's level. Grades outside 1 to 3
    /// throw in getExchangeTypeFromCardsGrade.
    /// </summary>
    public string convertToActiveCard(int card1Grade, int card2Grade, int card3Grade)
    {
        // Get Info
        CardExchangeType exchangeType = getExchangeTypeFromCardsGrade(card1Grade, card2Grade, card3Grade);
        int zone = getCurrentZone(false, GlobalDefination.GameMap.CORALBAY);
        // Get Rate
        int[] rates;
        switch (exchangeType)
        {
            case CardExchangeType.AAA:
                rates = new int[3] { 90, 10, 0 };
                break;
            case CardExchangeType.AAB:
                rates = new int[3] { 60, 40, 0 };
                break;
            case CardExchangeType.AAC:
                rates = new int[3] { 55, 30, 15 };
                break;
            case CardExchangeType.ABC:
                rates = new int[3] { 30, 55, 15 };
                break;
            case CardExchangeType.ABB:
                rates = new int[3] { 25, 75, 0 };
                break;
            case CardExchangeType.ACC:
                rates = new int[3] { 20, 20, 60 };
                break;
            case CardExchangeType.BBB:
                rates = new int[3] { 20, 80, 0 };
                break;
            case CardExchangeType.BBC:
                rates = new int[3] { 0, 75, 25 };
                break;
            case CardExchangeType.BCC:
                rates = new int[3] { 0, 50, 50 };
                break;
            case CardExchangeType.CCC:
            default:
                rates = new int[3] { 0, 20, 80 };
                break;
        }

        // Get Possible Cards
        List<string> possibleCards = new List<string>();
        possibleCards.AddRange(getActiveDropCards(zone));

        List<string>[] cardSorted = new List<string>[3] { new List<string>(), new List<string>(), new List<string>() };
        for (int i = 0; i < possibleCards.Count; i++)
        {
            cardSorted[convertGradeToIndex(getCardFromId(possibleCards[i]).grade)].Add(possibleCards[i]);
        }

        // Empty A or B pools get a zero rate so they are not chosen. The C pool is not adjusted,
        // so choosing an empty C pool reaches the fallback below.
        if (cardSorted[0].Count == 0)
        {
            rates[0] = 0;
        }
        if (cardSorted[1].Count == 0)
        {
            rates[1] = 0;
        }
        int pool = Util.Choose(rates);
        if (cardSorted[pool].Count > 0)
        {
            return cardSorted[pool][UnityEngine.Random.Range(0, cardSorted[pool].Count)];
        }
        else
        {
            Debug.Log("No Active Cards!");
            // Fixed fallback id returned when the chosen pool has no cards.
            return "A_a_01";
        }
    }

    /// <summary>
    /// Trades a card of the given grade for three passive cards. The grade selects ten rates, one
    /// per grade pattern AAA to CCC, and Util.Choose picks a pattern. Each letter in the pattern
    /// draws one card from the matching grade pool of the level's passive list. A pattern whose
    /// pool is empty throws in takeRandomCardIdFromList.
    /// </summary>
    public string[] convertToPassiveCards(int cardGrade)
    {
        // Get Possible Cards
        int zone = getCurrentZone(false, GlobalDefination.GameMap.CORALBAY);
        List<string>[] cardSorted = new List<string>[3] { new List<string>(), new List<string>(), new List<string>() };

        string[] cards = getPassiveDropCards(zone);
        for (int i = 0; i < cards.Length; i++)
        {
            cardSorted[convertGradeToIndex(getCardFromId(cards[i]).grade)].Add(cards[i]);
        }

        // Get Rate
        int[] rates;
        switch (cardGrade)
        {
            case 3:
                rates = new int[10] { 
                    0,      //AAA
                    10,     //AAB
                    15,     //AAC
                    15,     //ABC
                    15,     //ABB
                    15,     //ACC
                    15,     //BBB
                    15,     //BBC
                    0,      //BCC
                    0       //CCC
                };
                break;
            case 2:
                // Player levels up to 12 give zone 1, the only level-based zone below 2. At that
                // zone grade 2 leaves out the ABB and ACC patterns, and the remaining rates total
                // 65 instead of 100.
                if (zone < 2)
                {
                    rates = new int[10] { 
                        0,      //AAA
                        0,      //AAB
                        0,      //AAC
                        0,      //ABC
                        0,      //ABB
                        0,      //ACC
                        10,     //BBB
                        30,     //BBC
                        25,     //BCC
                        0       //CCC
                    };
                }
                else
                {
                    rates = new int[10] { 
                        0,      //AAA
                        0,      //AAB
                        0,      //AAC
                        0,      //ABC
                        10,     //ABB
                        25,     //ACC
                        10,     //BBB
                        30,     //BBC
                        25,     //BCC
                        0       //CCC
                    };
                }
                break;
            case 1:
            default:
                rates = new int[10] { 
                    0,      //AAA
                    0,      //AAB
                    0,      //AAC
                    0,      //ABC
                    0,      //ABB
                    0,      //ACC
                    0,      //BBB
                    5,      //BBC
                    10,     //BCC
                    85      //CCC
                };
                break;
        }

        // The pattern index follows the rates order: 0 is AAA and 9 is CCC. Pool index 0 is grade
        // A, 1 is B and 2 is C, as set by convertGradeToIndex.
        int pattern = Util.Choose(rates);
        cards = new string[3];
        switch (pattern)
        {
            case 0:
                for (int i = 0; i < cards.Length; i++)
                {
                    cards[i] = takeRandomCardIdFromList(cardSorted[0]);
                }
                break;
            case 1:
                cards[0] = takeRandomCardIdFromList(cardSorted[0]);
                cards[1] = takeRandomCardIdFromList(cardSorted[0]);
                cards[2] = takeRandomCardIdFromList(cardSorted[1]);
                break;
            case 2:
                cards[0] = takeRandomCardIdFromList(cardSorted[0]);
                cards[1] = takeRandomCardIdFromList(cardSorted[0]);
                cards[2] = takeRandomCardIdFromList(cardSorted[2]);
                break;
            case 3:
                cards[0] = takeRandomCardIdFromList(cardSorted[0]);
                cards[1] = takeRandomCardIdFromList(cardSorted[1]);
                cards[2] = takeRandomCardIdFromList(cardSorted[1]);
                break;
            case 4:
                cards[0] = takeRandomCardIdFromList(cardSorted[0]);
                cards[1] = takeRandomCardIdFromList(cardSorted[1]);
                cards[2] = takeRandomCardIdFromList(cardSorted[2]);
                break;
            case 5:
                cards[0] = takeRandomCardIdFromList(cardSorted[0]);
                cards[1] = takeRandomCardIdFromList(cardSorted[2]);
                cards[2] = takeRandomCardIdFromList(cardSorted[2]);
                break;
            case 6:
                for (int i = 0; i < cards.Length; i++)
                {
                    cards[i] = takeRandomCardIdFromList(cardSorted[1]);
                }
                break;
            case 7:
                cards[0] = takeRandomCardIdFromList(cardSorted[1]);
                cards[1] = takeRandomCardIdFromList(cardSorted[1]);
                cards[2] = takeRandomCardIdFromList(cardSorted[2]);
                break;
            case 8:
                cards[0] = takeRandomCardIdFromList(cardSorted[1]);
                cards[1] = takeRandomCardIdFromList(cardSorted[2]);
                cards[2] = takeRandomCardIdFromList(cardSorted[2]);
                break;
            case 9:
            default:
                for (int i = 0; i < cards.Length; i++)
                {
                    cards[i] = takeRandomCardIdFromList(cardSorted[2]);
                }
                break;
        }

        return cards;
    }
    #endregion

    #region Shop
    /// <summary>
    /// Fills a pack of _totalCards cards for the player's level. If every card is active, the grade
    /// counts draw from active pools. Otherwise _totalActive actives are drawn from the whole
    /// active list regardless of grade, and the grade counts draw from passive pools. The remaining
    /// cards up to _totalCards come from the C pool. Example: 5 cards with 1 active, 1 A and 1 B
    /// give one active, one A, one B and two C passives.
    /// </summary>
    public CardData[] buyCards(int _totalCards, int _totalActive, int _totalA, int _totalB)
    {
        List<CardData> result =new List<CardData>();

        int used = 0;
        int zone = getCurrentZone(false, GlobalDefination.GameMap.CORALBAY);
        string[] ids = getActiveDropCards(zone);
        List<string>[] cardSorted = new List<string>[3] { new List<string>(), new List<string>(), new List<string>()};

        if (_totalCards == _totalActive)
        {
            for (int i = 0; i < ids.Length; i++)
            {
                cardSorted[convertGradeToIndex(getCardFromId(ids[i]).grade)].Add(ids[i]);
            }
        }
        else
        {

            // Active picks ignore grade and do not go through cardSorted, so in this branch grade
            // A and B counts always come from passive cards.
            if (_totalActive > 0)
            {
                for (int i = 0; i < _totalActive; i++)
                {
                    result.Add(getCardFromId(ids[UnityEngine.Random.Range(0, ids.Length)]));
                }
                used += _totalActive;
            }

            ids = getPassiveDropCards(zone);
            for (int i = 0; i < ids.Length; i++)
            {
                cardSorted[convertGradeToIndex(getCardFromId(ids[i]).grade)].Add(ids[i]);
            }
        }

        if (_totalA > 0)
        {
            if (cardSorted[0].Count > 0)
            {
                for (int i = 0; i < _totalA; i++)
                {
                    result.Add(getCardFromId(takeRandomCardIdFromList(cardSorted[0])));
                }
                used += _totalA;
            }
            else
            {
                Debug.Log("No Grade A Card Available!");
                // With no grade A cards, the A quota moves to the B request. It is not added to
                // used, so if B is also empty those cards are filled from C.
                _totalB += _totalA;
            }
        }

        if (_totalB > 0)
        {
            if (cardSorted[1].Count > 0)
            {
                for (int i = 0; i < _totalB; i++)
                {
                    result.Add(getCardFromId(takeRandomCardIdFromList(cardSorted[1])));
                }
                used += _totalB;
            }
            else
            {
                Debug.Log("No Grade B Card Available!");
            }
        }

        // Whatever was not filled above comes from the C pool; used counts only the quotas
        // actually drawn.
        for (int i = used; i < _totalCards; i++)
        {
            result.Add(getCardFromId(takeRandomCardIdFromList(cardSorted[2])));
        }

        result.Sort((CardData card1, CardData card2) =>
        {
            if (card1.active == card2.active)
            {
                int res = card1.category.CompareTo(card2.category);
                if (res == 0)
                {
                    return card1.grade.CompareTo(card2.grade);
                }
                else
                {
                    return res;
                }
            }
            else
            {
                if (card1.active)
                {
                    return -1;
                }
                else
                {
                    return 1;
                }
            }
        });

        return result.ToArray();
    }

    /// <summary>
    /// Returns a fixed starter set of four definitions, two copies of each of two ids; inventory is
    /// not changed here.
    /// </summary>
    public CardData[] getIntroFreeCards()
    {
        string[] ids = new string[4] { "P_a_01", "P_a_01", "P_c_01", "P_c_01" };
        List<CardData> result = new List<CardData>();
        foreach (string id in ids)
        {
            result.Add(getCardFromId(id));
        }
        return result.ToArray();
    }
    #endregion
    
    #region Card Convert Exchange Logic
    /// <summary>
    /// Draws uniformly and does not remove the id, so repeated calls can return the same card. An
    /// empty list throws, because Random.Range(0, 0) returns 0.
    /// </summary>
    private string takeRandomCardIdFromList(List<string> listOfIds)
    {
        return listOfIds[UnityEngine.Random.Range(0, listOfIds.Count)];
    }

    /// <summary>
    /// Tallies the three grades into counts for C (index 0), B (1) and A (2) and names the mix.
    /// Example: grades 3, 3, 1 give counts [1,0,2], which no earlier branch matches, so the result
    /// is AAC.
    /// </summary>
    private CardExchangeType getExchangeTypeFromCardsGrade(int _card1, int _card2, int _card3)
    {
        int[] result = new int[3];
        result[_card1 - 1]++;
        result[_card2 - 1]++;
        result[_card3 - 1]++;
        if (result[0] == 3)
        {
            return CardExchangeType.CCC;
        }
        else if (result[0] == 2 && result[1] == 1)
        {
            return CardExchangeType.BCC;
        }
        else if (result[1] == 2 && result[0] == 1)
        {
            return CardExchangeType.BBC;
        }
        else if (result[1] == 3)
        {
            return CardExchangeType.BBB;
        }
        else if (result[2] == 1 && result[0] == 2)
        {
            return CardExchangeType.ACC;
        }
        else if (result[2] == 1 && result[1] == 2)
        {
            return CardExchangeType.ABB;
        }
        else if (result[0] == 1 && result[1] == 1 && result[2] == 1)
        {
            return CardExchangeType.ABC;
        }
        else if (result[0] == 1 && result[2] == 2)
        {
            return CardExchangeType.AAC;
        }
        else if (result[1] == 1 && result[2] == 2)
        {
            return CardExchangeType.AAB;
        }
        else
        {
            return CardExchangeType.AAA;
        }
    }

    /// <summary>
    /// Inverse of convertGradeToIndex: pool 0 is grade 3, pool 1 is grade 2, and anything else is
    /// grade 1.
    /// </summary>
    private int convertIndexToGrade(int index)
    {
        if (index == 0)
        {
            return 3;
        }
        else if (index == 1)
        {
            return 2;
        }
        else
        {
            return 1;
        }
    }

    /// <summary>
    /// Maps grade A (3) to pool 0 and B (2) to pool 1; every other grade value lands in pool 2.
    /// </summary>
    private int convertGradeToIndex(int grade)
    {
        if (grade == 3)
        {
            return 0;
        }
        else if (grade == 2)
        {
            return 1;
        }
        else
        {
            return 2;
        }
    }

    /// <summary>
    /// Returns the localized grade label, passing a fixed code string as its format argument. Any
    /// grade other than 1 or 2 is shown as A.
    /// </summary>
    public string getGradeText(int grade)
    {
        if (grade == 1)
        {
            return string.Format(Language.Get("UI_CARD_GRADE_C"), "^CE1E1E1FF");
        }
        else if (grade == 2)
        {
            return string.Format(Language.Get("UI_CARD_GRADE_B"), "^CFED500FF");
        }
        else
        {
            return string.Format(Language.Get("UI_CARD_GRADE_A"), "^CFE4047FF");
        }
    }

    /// <summary>
    /// During a run, the map picks zones 0 to 3, and unlisted maps get 0. Otherwise player level
    /// picks the zone: up to 12 gives 1, up to 24 gives 2, and above that 3. Level-based zones
    /// therefore never return the first zone's pool alone. Example: level 13 gives 2.
    /// </summary>
    private int getCurrentZone(bool _ingame = false, GlobalDefination.GameMap _mapId = GlobalDefination.GameMap.CORALBAY)
    {
        if (_ingame)
        {
            switch (_mapId)
            {
                case GlobalDefination.GameMap.CORALBAY:
                default:
                    return 0;
                case GlobalDefination.GameMap.HAZARD:
                    return 1;
                case GlobalDefination.GameMap.FROZEN:
                    return 2;
                case GlobalDefination.GameMap.BLUEHOLE:
                    return 3;
            }
        } 
        else
        {
            int level = GameDataManager.PlayerLevel;
            if (level <= 12)
            {
                return 1;
            }
            else if (level <= 24)
            {
                return 2;
            }
            else
            {
                return 3;
            }
        }
    }

    /// <summary>
    /// Returns a fresh array of the zone's pool, so callers can keep it without changing the list.
    /// An unknown zone falls back to zone 1.
    /// </summary>
    private string[] getActiveDropCards(int zone)
    {
        switch (zone)
        {
            case 0:
            default:
                return m_zone1ActiveDrop.ToArray();
            case 1:
                return m_zone2ActiveDrop.ToArray();
            case 2:
                return m_zone3ActiveDrop.ToArray();
            case 3:
                return m_zone4ActiveDrop.ToArray();
        }
    }

    /// <summary>
    /// Passive counterpart of getActiveDropCards; an unknown zone also falls back to zone 1.
    /// </summary>
    private string[] getPassiveDropCards(int zone)
    {
        switch (zone)
        {
            case 0:
            default:
                return m_zone1PassiveDrop.ToArray();
            case 1:
                return m_zone2PassiveDrop.ToArray();
            case 2:
                return m_zone3PassiveDrop.ToArray();
            case 3:
                return m_zone4PassiveDrop.ToArray();
        }
    }
    #endregion

    #region Give Free Cards when need
    /// <summary>
    /// Set by setCheckGiveFreeCards and cleared at the end of every checkGiveFreeCards call, so the
    /// gift check runs once per request.
    /// </summary>
    protected bool m_checkGiveFree;
    /// <summary>
    /// Callback stored by checkGiveFreeCards and cleared after it runs.
    /// </summary>
    protected Action m_onCheckDoneCallback;
    public void setCheckGiveFreeCards()
    {
        m_checkGiveFree = true;
    }

    /// <summary>
    /// Runs _onDone at once unless a gift check was requested and the player has reached the first
    /// passive slot level. In that case it marks the gift as given and queues an intro popup and a
    /// free-card popup, with the pack chosen by level. _onDone then waits until that popup closes
    /// and UnlockSystem finishes its next popup run.
    /// </summary>
    public void checkGiveFreeCards(Action _onDone)
    {
        m_onCheckDoneCallback = _onDone;
        if (m_checkGiveFree)
        {
            // Starting from level 1 flags every slot whose unlock level the player has reached.
            // Example: level 16 unlocks the active slot and passive slots 0, 1 and 2.
            checkUnlockSlot(1, GameDataManager.PlayerLevel);
            int level = GameDataManager.PlayerLevel;
            if (level < getPassiveSlotUnlockLevel(0))
            {
                onCheckDoneCallback();
            }
            else
            {
                setUnlockGiftGiven();
                PopupCardIntro introP = PopupSystem.Instance.OpenPop(PopupSystem.PopupWindowType.CARD_INTRODUCTION, GlobalDefination.PopInsertType.QUEUE, GlobalDefination.PopUpMethod.MOVE_TOP_CENTER) as PopupCardIntro;
                introP.setSloganText(Language.Get("POP_MSG_CARD_INTRO_OLD"));

                PopupFreeCard fp = PopupSystem.Instance.OpenPop(PopupSystem.PopupWindowType.FREE_CARD, GlobalDefination.PopInsertType.QUEUE, GlobalDefination.PopUpMethod.MOVE_TOP_CENTER) as PopupFreeCard;
                fp.m_onCloseCallback += onGiftClaimStart;
                fp.setPopTitle(Language.Get("POP_TITLE_CARD_INTRO_OLD"));
                // Pack tier by level: below 10 gives pack 1, 10 to 15 gives pack 2, and above 15
                // gives pack 3.
                if (level < 10)
                {
                    fp.setCardType(ShopCardType.CARD_PACK_1);
                }
                else if (level <= 15)
                {
                    fp.setCardType(ShopCardType.CARD_PACK_2);
                }
                else
                {
                    fp.setCardType(ShopCardType.CARD_PACK_3);
                }
            }
        }
        else
        {
            onCheckDoneCallback();
        }
        m_checkGiveFree = false;
    }

    /// <summary>
    /// Second step of the chain: closing the free-card popup only subscribes, so the callback waits
    /// for UnlockSystem's next finish event.
    /// </summary>
    private void onGiftClaimStart()
    {
        Singleton<UnlockSystem>.Instance.m_popUpFinishRunEvent += onGiftClaim;
    }

    private void onGiftClaim()
    {
        // Unsubscribing first makes this handler run once even if the event fires again.
        Singleton<UnlockSystem>.Instance.m_popUpFinishRunEvent -= onGiftClaim;
        onCheckDoneCallback();
    }

    /// <summary>
    /// Clears the stored callback after calling it, so each check's callback runs at most once.
    /// </summary>
    private void onCheckDoneCallback()
    {
        if (m_onCheckDoneCallback != null)
        {
            m_onCheckDoneCallback();
            m_onCheckDoneCallback = null;
        }
    }
    #endregion

    #region Slot Unlock
    /// <summary>
    /// Indices of passive slots newly unlocked by checkUnlockSlot. Calls add to the list until
    /// resetUnlockSlot runs, so overlapping ranges can record a slot twice.
    /// </summary>
    public List<int> m_passiveSlotUnlock { get; private set; }
    public bool m_isActiveUnlock { get; private set; }
    public void resetUnlockSlot()
    {
        m_passiveSlotUnlock = new List<int>();
        m_isActiveUnlock = false;
    }

    /// <summary>
    /// A slot unlocks when its level is crossed: _old is below the threshold and _new is at or
    /// above it. Example: 5 to 7 crosses 6 and adds passive slot 1, but not the active slot at 10.
    /// </summary>
    public void checkUnlockSlot(int _old, int _new)
    {
        if (_old < getActiveSlotUnlockLevel() && _new >= getActiveSlotUnlockLevel())
        {
            m_isActiveUnlock = true;
        }
        for (int i = 0; i < 4; i++)
        {
            if (_old < getPassiveSlotUnlockLevel(i) && _new >= getPassiveSlotUnlockLevel(i))
            {
                m_passiveSlotUnlock.Add(i);
            }
        }
    }

    public int getActiveSlotUnlockLevel()
    {
        return 10;
    }

    /// <summary>
    /// Passive slots unlock at levels 3, 6, 15 and 20; any other index returns the first threshold.
    /// </summary>
    public int getPassiveSlotUnlockLevel(int index)
    {
        switch (index)
        {
            case 0:
            default:
                return 3;
            case 1:
                return 6;
            case 2:
                return 15;
            case 3:
                return 20;
        }
    }
    #endregion
}
