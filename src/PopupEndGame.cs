/*
 * Runs the end-of-game popup. It builds fish cards from this game's kill list, banks the gold
 * earned, and computes the final score with the rank and combo multipliers, clamped to MAX_SCORE.
 * It then submits and saves the score and plays the reward steps as a chain: AnimatePopUp, then
 * onRunExpNow (directly or via the end collection callback), then AddExp calling
 * onExpRunCompleted, then AfterLevelUp and PremiumCoin, possibly after queued unlock popups. Every
 * step adds to m_totalRewardEarnThisGame, which the reward number shows. Button presses before
 * PremiumCoin sets m_isFinishDisplay only set m_skipAnimation. The first exit after that sets
 * m_scene and m_isRestart and tweens the popup out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Holoville.HOTween;

public class PopupEndGame : PopupBase
{
    public tk2dTextMesh m_totalDepthMeterText;
    public tk2dTextMesh m_rewardText; //Bank reward
    public tk2dTextMesh m_numNewText; //Fish new data
    public tk2dTextMesh m_numKillText; //Fish kill data
    public BadgeManager m_shopBadge;
    public tk2dUIItem m_buttonHome;
    public tk2dUIItem m_buttonStore;
    public tk2dUIItem m_buttonPlay;
    public tk2dUIItem m_buttonDetails;
    public tk2dUIItem m_buttonVideoAds;  //Video Ads button
    //
    public tk2dUIDimItem m_buttonHomeMask;
    public tk2dUIDimItem m_buttonStoreMask;
    public tk2dUIDimItem m_buttonPlayMask;
    public tk2dUIDimItem m_buttonDetailsMask;
    public tk2dUIDimItem m_buttonVideoAdsMask; //Video Ads button
    //
    protected PlayerLevelToolkit m_playerLevelToolkit = null;
    public tk2dTextMesh m_totalScoreText;
    public tk2dTextMesh m_scoreRankText;
    public tk2dBaseSprite m_badgeResultSprite; //best result badge
    public tk2dBaseSprite m_bestDepthSprite; //best depth badge
    public ComboSpriteNumber m_scoreMultiplierObject;
    /// <summary>
    /// The score display reaches its final value in two stages: first the rank subtotal, then the
    /// combo total. Its target is set in AnimatePopUp, and when skipping, both ends are set and
    /// committed.
    /// </summary>
    public tk2dTextLongTween m_totalScoreTextTween;
    public tk2dBaseSprite m_star; //star add bonus reward
    public GameObject m_rewardDetailObj; //resource Reward Result detail
    public tk2dTextMesh m_rewardDetailText; //resource Reward Result detail
    /// <summary>
    /// Matched by index with CardSystem.Instance.m_usedCards in updateCardData. The cards stay
    /// unavailable until PremiumCoin marks those whose Id is not "-1" as available.
    /// </summary>
    public CardItem[] m_cardsUsed;
    public FacebookPlayerPanel m_fbPlayerPanel;
    public EndUICollectionButton m_endUICollection;
    /// <summary>
    /// Set by the first exit handler (Restart, BackToHome, GoToShop, onclickShops), so later
    /// presses cannot start a second TweenOutAnim or overwrite m_scene.
    /// </summary>
    protected bool m_isRestart = false;
    /// <summary>
    /// Set when any button is pressed before the display finishes. Steps that have not run yet
    /// check it to drop their waits, flights and sounds and to jump numbers to their values; steps
    /// already played are not undone.
    /// </summary>
    protected bool m_skipAnimation = false;

    public tk2dUIScrollableArea m_scrollableArea;
    public GameObject m_prefabCard;
    /// <summary>
    /// Written inside each exit callback just before DestroyThePop and read in TerminatePop, so it
    /// holds the enum default until an exit button is used.
    /// </summary>
    protected GlobalDefination.GameScene m_scene;

    public GameObject m_layer1; //ScoreRank
    public GameObject m_layer2; //Multiplier
    public GameObject m_layer3; //Badge
    public GameObject m_layer4; //CardItem

    public Transform m_playerLevelCoinFlyTrans; //trans for coin fly from player exp lv up to reward test
    public Transform m_videoCoinFlyTrans; //trans for coin fly from Video ads btn to reward test

    /// <summary>
    /// Counted in updateFishData as the kinds killed this game that had no entry in the map's
    /// stored kill data.
    /// </summary>
    protected int m_numNewFish = 0;
    /// <summary>
    /// Kills summed over the fish cards plus the game's obstacle kill count, both from
    /// updateFishData.
    /// </summary>
    protected int m_numTotalKill = 0;
    /// <summary>
    /// Filled through the out parameter of AddExp in onRunExpNow, and banked later in AfterLevelUp
    /// only when a level was gained.
    /// </summary>
    protected int m_levelUpReward = 0;
    protected int m_newFishReward = 0;
    protected int m_totalKillReward = 0;
    protected int m_goldfishReward = 0;
    protected int m_videAdsReward = 0;
    /// <summary>
    /// Running total shown by the reward text: goldfish gold in Start, then new-fish and kill
    /// rewards, then the level-up bonus. PremiumCoin may multiply it, and a watched video adds to
    /// it.
    /// </summary>
    protected int m_totalRewardEarnThisGame = 0;
    /// <summary>
    /// X position of the first fish card; each following card sits 3.84 units further along the
    /// scroll content.
    /// </summary>
    public float m_initXPos = -7.1f;
    /// <summary>
    /// Set only at the end of PremiumCoin. Until then, buttons only request skipping, and
    /// onAndroidBack does nothing.
    /// </summary>
    protected bool m_isFinishDisplay = false;
    /// <summary>
    /// Set in onExpRunCompleted when the player level rose; it chooses whether AfterLevelUp runs
    /// before PremiumCoin.
    /// </summary>
    protected bool m_isLevelUp = false;

    protected bool m_needToShowRateUs = false;

    protected GlobalDefination.GameMap m_mapId;

    /** Initialize this instance. */
    protected override void Start()
    {
        // No Reward and NOT Level up by default
        m_levelUpReward = 0;
        m_newFishReward = 0;
        m_totalKillReward = 0;
        m_goldfishReward = 0;
        m_videAdsReward = 0;
        m_totalRewardEarnThisGame = 0;
        m_isLevelUp = false;

        //Best Result
        m_badgeResultSprite.gameObject.SetActive(false);//hide Best Result badge
        // The reward breakdown stays hidden until Details toggles it after the display finishes.
        m_rewardDetailObj.SetActive(false); //hide Reward Result

        if (m_bestDepthSprite != null)
            m_bestDepthSprite.gameObject.SetActive(false); //hide Best depth Badge
        m_scoreMultiplierObject.gameObject.SetActive(false);
        m_scoreRankText.gameObject.SetActive(false);

        // Colliders stay off until the intro tween in AnimatePopUp ends, so no button (not even a
        // skip request) fires during the intro.
        m_buttonHome.GetComponent<Collider>().enabled = false;
        m_buttonPlay.GetComponent<Collider>().enabled = false;
        m_buttonStore.GetComponent<Collider>().enabled = false;
        m_buttonDetails.GetComponent<Collider>().enabled = false;
        if (m_buttonVideoAds != null)
            m_buttonVideoAds.GetComponent<Collider>().enabled = false;

        // The masks stay dimmed through the whole reward chain and are released together in
        // PremiumCoin.
        m_buttonHomeMask.setDim();
        m_buttonPlayMask.setDim();
        m_buttonStoreMask.setDim();
        if (m_buttonDetailsMask != null)
            m_buttonDetailsMask.setDim();
        if (m_buttonVideoAdsMask != null)
            m_buttonVideoAdsMask.setDim();

        //Achievement
        m_mapId = GameSystem.Instance.GetCurrentFishMap();
        // The end collection is optional; each use of it is null-checked, and without it,
        // AnimatePopUp calls onRunExpNow itself.
        if (m_endUICollection != null)
            m_endUICollection.init(m_mapId);

        // Fish Card
        updateFishData();

        // Card being used
        updateCardData();

        // The toolkit comes from the in-game info UI, and clicks on that UI are turned off next,
        // until PremiumCoin turns them back on.
        m_playerLevelToolkit = PlayerGameInfoUI.Instance.GetPlayerLevelToolkit();

        // Disable clicking
        PlayerGameInfoUI.Instance.SetEnabledClick(false);

        // Coin to send Into player
        m_goldfishReward = GameDataManager.DataCurrentGame.GoldEarnCurrentGame;
        // Goldfish gold is banked and shown right away. It is the first part of the running total,
        // and PremiumCoin may multiply it later.
        m_totalRewardEarnThisGame += m_goldfishReward; //Fish Reward
        GameSystem.AddGoldToGoldBank(m_goldfishReward);
        setRewardText(m_goldfishReward);

        updatePremiumIcon();

        updateTotalDepthMeter();

        // The level is read here, before any experience from this game is added (that happens
        // later in onRunExpNow). So the score rank bonus uses the level the game was played at.
        int oldLevel = GameDataManager.PlayerLevel;
        int oldExp = (int)GameDataManager.PlayerLevelExperience;
        StartCoroutine(AnimatePopUp(oldLevel, oldExp));
    }

    /// <summary>
    /// Plays the popup's opening sound through the base class hook.
    /// </summary>
    protected override void PlaySoundSfx()
    {
        AudioManager.Instance.PlaySoundEffect(Audio.UI_ENDGAME_IN);
    }
    /// <summary>
    /// Overridden as empty so closing plays no sound here; TweenOutAnim plays its own exit sound
    /// instead.
    /// </summary>
    protected override void PlayCloseSoundSfx(){}

    /// <summary>
    /// Intro motion. Layer 2 slides in from 30 units right of where it stands. Layers 1 and 3 start
    /// at half height, then drop from y 2.7 and grow to full scale after 0.5s. Layer 4 rises from y
    /// -30 after 1.0s. The wait is only 0.8s, so the caller goes on while layer 4 is still moving
    /// (it ends at 1.3s).
    /// </summary>
    protected virtual IEnumerator UpdateTweenAnimation()
    {
        float duration = 0.3f;
        float delay = 0.5f;
        float tweenTo = 2.7f;
        m_layer1.transform.localScale = new Vector3(1f, 0.5f, 1f);
        m_layer3.transform.localScale = new Vector3(1f, 0.5f, 1f);

        HOTween.From(m_layer2.transform, duration, new TweenParms().Prop("localPosition", new Vector3(30f, 0.0f, 0.0f), true).Ease(EaseType.EaseOutQuart));
        HOTween.From(m_layer1.transform, duration, new TweenParms().Prop("localPosition", new Vector3(0.0f, tweenTo, 0.0f), false).Delay(delay).Ease(EaseType.EaseOutQuart));
        HOTween.From(m_layer3.transform, duration, new TweenParms().Prop("localPosition", new Vector3(0.0f, tweenTo, 0.0f), false).Delay(delay).Ease(EaseType.EaseOutQuart));
        HOTween.To(m_layer1.transform, duration, new TweenParms().Prop("localScale", Vector3.one, false).Delay(delay).Ease(EaseType.EaseOutQuart));
        HOTween.To(m_layer3.transform, duration, new TweenParms().Prop("localScale", Vector3.one, false).Delay(delay).Ease(EaseType.EaseOutQuart));
        HOTween.From(m_layer4.transform, duration, new TweenParms().Prop("localPosition", new Vector3(0.0f, -30f, 0.0f), false).Delay(delay + 0.5f).Ease(EaseType.EaseOutQuart));
        yield return new WaitForSeconds(delay + duration);
    }

    /// <summary>
    /// Computes the final score: the base score, plus a rank bonus, all multiplied by the combo.
    /// For example, with a base score of 1000, a level of 3 and SCORE_RANK_MUL taken as 10, the
    /// bonus is 1000 * 0.3 = 300, giving 1300. A combo of 3 then adds 1300 * 2, giving 3900. The
    /// method then stores, submits and saves the score, reveals each part, and flies the fish
    /// rewards to the total.
    /// </summary>
    protected virtual IEnumerator AnimatePopUp(int oldLevel, int oldExp)
    {
        //Score
        long _score = GameDataManager.DataCurrentGame.GameScoreCurrentGame;
        int _mul = LevelControlManager.Instance.m_comboSystem.ComboMultiplier;
        long _mulScore = 0;
        long _rankScore = 0;
        long _gameScore = _score;

        Util.Settk2dTextMesh(m_totalScoreText, _score.ToString("N0"));

        // Multiplier
        if (oldLevel > 1)
        {
            float _rankMul = oldLevel * GlobalDefination.SCORE_RANK_MUL / 100.0f;

            // Overflow guard: it checks against a float threshold of 1e15 before multiplying, and
            // any product beyond that is clamped to MAX_SCORE rather than computed.
            if ((1e+15f / _rankMul) < _score)
                _rankScore = GlobalDefination.MAX_SCORE;
            else 
                _rankScore = (long)((_score * _rankMul) + 0.5f);
            
            Util.Settk2dTextMesh(m_scoreRankText, string.Format(Language.Get("UI_END_SCORE"), (oldLevel * GlobalDefination.SCORE_RANK_MUL).ToString("N0"))); 

            // The addition is checked the same way, so the sum never passes MAX_SCORE.
            if ((GlobalDefination.MAX_SCORE - _rankScore) < _score)
                _gameScore = GlobalDefination.MAX_SCORE;
            else 
                _gameScore = _rankScore + _score;

            // From here on, _rankScore holds the subtotal including the rank bonus; it is the
            // first value the score display stops at.
            _rankScore = _gameScore;
        }
        
            
        // Combo
        if (_mul > 1)
        {
            // The division is safe because this branch only runs when _mul is at least 2. The
            // combo adds (_mul - 1) copies of the score, so the total comes to _gameScore * _mul.
            if ((GlobalDefination.MAX_SCORE / (_mul - 1)) < _gameScore)
                _mulScore = GlobalDefination.MAX_SCORE;
            else 
                _mulScore = _gameScore * (_mul - 1);

            GAAgent.Instance.sendEvent("EndGame", "Multiplier", string.Format("x{0}",_mul), 1);

            if ((GlobalDefination.MAX_SCORE - _mulScore) < _gameScore)
                _gameScore = GlobalDefination.MAX_SCORE;
            else 
                _gameScore += _mulScore;
        }
        
        // The final score is written back before the leaderboard submits and the save-data copy,
        // so both use the multiplied, clamped value.
        GameDataManager.DataCurrentGame.setGameScoreCurrentGame(_gameScore);
        // Recorded for every game, including a combo of 1.
        AchievementSystem.Instance.AddAchievement(AchievementType.MUL_COUNT, _mul, _mul);
        GameAgent.Instance.submitScore(GameSystem.Instance.getLeaderboardIdentifier(m_mapId), GameDataManager.DataCurrentGame.GameScoreCurrentGame);
        GameAgent.Instance.submitScore("YOUR_TOTAL_LEADERBOARD_ID", GameDataManager.DataCurrentGame.GameScoreCurrentGame);

        // Copies the game result into save data before the reward chain starts; the full save file
        // is written at the end of PremiumCoin.
        GameDataManager.DataCurrentGame.CopyCurrentDataToSaveGameData(m_mapId, GameSystem.Instance.PowerType);

        if (m_endUICollection != null)
            m_endUICollection.checkisUnlocked();

        m_fbPlayerPanel.Init(m_mapId);

        // The intro plays to its end, plus 0.1s, before the colliders come back. From then on, a
        // press sets m_skipAnimation.
        yield return StartCoroutine(UpdateTweenAnimation());
        yield return new WaitForSeconds(0.1f);
        m_buttonHome.GetComponent<Collider>().enabled = true;
        m_buttonPlay.GetComponent<Collider>().enabled = true;
        m_buttonStore.GetComponent<Collider>().enabled = true;
        m_buttonDetails.GetComponent<Collider>().enabled = true;
        if (m_buttonVideoAds != null)
            m_buttonVideoAds.GetComponent<Collider>().enabled = true;


        //Update score
        if (oldLevel > 1)
        {
            m_scoreRankText.gameObject.SetActive(true);

            // The rank line fades in over 0.2s unless skipping was requested.
            if (!m_skipAnimation)
            {
                HOTween.From(m_scoreRankText, 0.2f, new TweenParms().Prop("color", new Color(1f, 1f, 1f, 0f), false).Ease(EaseType.EaseOutExpo));
                yield return new WaitForSeconds(0.2f);
            }

            if (m_skipAnimation)
            {
                // Setting both ends to the same value and committing makes the number jump there
                // without rolling.
                m_totalScoreTextTween.m_fromNumber = _rankScore;
                m_totalScoreTextTween.m_toNumber = _rankScore;
                m_totalScoreTextTween.Commit();
            }
            else
            {
                AudioManager.Instance.PlaySoundEffect(Audio.UI_ENDGAME_NUMBER_ROLLING);
                // Without skipping, only the target moves to the rank subtotal, with the rolling
                // sound, and the method waits 0.4s before the combo step.
                m_totalScoreTextTween.m_toNumber = _rankScore;
                yield return new WaitForSeconds(0.4f);
            }
        }
        if (_mul > 1)
        {
            m_scoreMultiplierObject.gameObject.SetActive(true);
            // The multiplier sprite number is shown even when skipping; only its scale pop, sound
            // and wait are skipped.
            m_scoreMultiplierObject.PlayNumber(_mul, true);

            if (!m_skipAnimation)
            {
                AudioManager.Instance.PlaySoundEffect(Audio.UI_ENDGAME_MULTIPLIER);
                HOTween.From(m_scoreMultiplierObject.m_mainTransform , 0.2f, new TweenParms().Prop("localScale", Vector3.one * 2.0f, false).Ease(EaseType.EaseOutExpo));
                yield return new WaitForSeconds(0.3f);
            }

            if (m_skipAnimation)
            {
                // Jumps the display straight to the final combined score, the same way as the rank
                // step above.
                m_totalScoreTextTween.m_fromNumber = _gameScore;
                m_totalScoreTextTween.m_toNumber = _gameScore;
                m_totalScoreTextTween.Commit();
            }
            else
            {
                AudioManager.Instance.PlaySoundEffect(Audio.UI_ENDGAME_NUMBER_ROLLING);
                m_totalScoreTextTween.m_toNumber = _gameScore;
                yield return new WaitForSeconds(0.4f);
            }
        }

        // The best-result badge pops from triple scale and full transparency when this game set
        // the best zone score.
        if (GameDataManager.DataCurrentGame.BestZoneScore)
        {
            m_badgeResultSprite.gameObject.SetActive(true);//show Best Result badge
            if (!m_skipAnimation)
            {
                HOTween.From(m_badgeResultSprite, 0.2f, new TweenParms().Prop("scale", Vector3.one * 3.0f, false).Prop("color", new Color(1f, 1f, 1f, 0f), false).Ease(EaseType.EaseOutExpo));
                AudioManager.Instance.PlaySoundEffect(Audio.UI_BEST_RESULT);
                yield return new WaitForSeconds(0.2f);
            }
        }

        // The best-depth badge is optional and is only shown when this game reached a new best
        // depth.
        if (GameDataManager.DataCurrentGame.BestDepthAchieved && m_bestDepthSprite != null)
        {
            m_bestDepthSprite.gameObject.SetActive(true);//show Best Depth  badge
            if (!m_skipAnimation)
            {
                HOTween.From(m_bestDepthSprite, 0.2f, new TweenParms().Prop("scale", Vector3.one * 3.0f, false).Prop("color", new Color(1f, 1f, 1f, 0f), false).Ease(EaseType.EaseOutExpo));
                AudioManager.Instance.PlaySoundEffect(Audio.UI_BEST_RESULT);
                yield return new WaitForSeconds(0.2f);
            }
        }

        //Update animation
        float waitTime = 0.0f;
        
        // Each new kind is worth NEW_SPECIES_FISH_VALUE; for example, 2 new kinds give twice that
        // value. The coin flight runs from the new-count text to the reward text.
        if (m_numNewFish > 0)
        {
            if (!m_skipAnimation)
                waitTime = EffectSystem.Instance.CreateRewardEffect(m_numNewText.transform.position, m_rewardText.transform.position, GlobalDefination.MissionRewardType.COIN);
            m_newFishReward = (m_numNewFish * GlobalDefination.NEW_SPECIES_FISH_VALUE);
            m_totalRewardEarnThisGame += m_newFishReward; //Fish New Reward
        }

        // Every kill, including obstacle kills, is worth NORMAL_FISH_VALUE.
        if (m_numTotalKill > 0)
        {
            if (!m_skipAnimation)
            {
                float time = EffectSystem.Instance.CreateRewardEffect(m_numKillText.transform.position, m_rewardText.transform.position, GlobalDefination.MissionRewardType.COIN);
                // Only the longer of the two flight times is kept, so a single wait covers both
                // flights.
                if (waitTime < time) waitTime = time;
            }
            m_totalKillReward = (m_numTotalKill * GlobalDefination.NORMAL_FISH_VALUE);
            m_totalRewardEarnThisGame += m_totalKillReward; //Fish Kill Reward
        }

        // Both rewards are banked in one deposit and shown once the coins land; with no new fish
        // and no kills, nothing is added here.
        if (m_newFishReward + m_totalKillReward > 0)
        {
            if (!m_skipAnimation)
            {
                AudioManager.Instance.PlaySoundEffect(Audio.UI_COIN_FLY);
                yield return new WaitForSeconds(waitTime);
            }

            updateRewardText();
            GameSystem.AddGoldToGoldBank(m_newFishReward + m_totalKillReward);
        }

        // The chain continues through the end collection's callback when it exists; otherwise,
        // onRunExpNow is called directly.
        if (m_endUICollection != null)
            m_endUICollection.addNewFishTypeCount(new GlobalDefination.onVoidFunction(onRunExpNow) );
        else onRunExpNow();
    }

    /// <summary>
    /// Adds this game's experience through the toolkit. The level-up reward arrives through the out
    /// parameter, and onExpRunCompleted is passed as the completion callback with the level from
    /// before.
    /// </summary>
    protected void onRunExpNow()
    {
        int expUpReward = GameDataManager.DataCurrentGame.getExpCurrentGame();
        m_playerLevelToolkit.AddExp(expUpReward, onExpRunCompleted, out m_levelUpReward);
    }

    /// <summary>
    /// Compares the new level with oldLevel to queue unlock popups and saves, then picks the next
    /// step.
    /// </summary>
    protected void onExpRunCompleted(int oldLevel)
    {
        int playerLevel = GameDataManager.PlayerLevel;

        // A master hunter unlock held back earlier is queued now and the hold is cleared.
        if (GameSystem.Instance.m_holdMasterHunter)
        {
            GameSystem.Instance.m_holdMasterHunter = false;
            UnlockSystem.Instance.OpenPop(UnlockSystem.UnlockWindowType.UNLOCK_MASTER_HUNTER, GlobalDefination.PopInsertType.QUEUE, UnlockSystem.UnlockPopupMethod.SCALE_TO_CENTER);
        }

        if (playerLevel > oldLevel)
        {
            m_isLevelUp = true;

            // Equality is used, so this popup is only queued when the player lands on that exact
            // level.
            if (playerLevel == GlobalDefination.MASTER_HUNTER_LVL)
                UnlockSystem.Instance.OpenPop(UnlockSystem.UnlockWindowType.UNLOCK_MASTER_HUNTER, GlobalDefination.PopInsertType.QUEUE, UnlockSystem.UnlockPopupMethod.SCALE_TO_CENTER);

            //Unlock manager
            GlobalDefination.PowerType[] lvUnlockWeapons = GameSystem.Instance.CheckPowerTypeUnlockByLevelRange(oldLevel, playerLevel);
            // Each check covers the levels passed through, from oldLevel to the new level, so a
            // jump of several levels shows every unlock in that range.
            if (lvUnlockWeapons.Length > 0)
            {
                m_playerLevelToolkit.showWeaponsUnlock(lvUnlockWeapons);
            }

            // Unlock utilities
            GlobalDefination.ShopUtility[] lvUnlockUtiilities = GameSystem.Instance.CheckShopUtilityTypeUnlockByLevelRange(oldLevel, playerLevel);
            if (lvUnlockUtiilities.Length > 0)
                m_playerLevelToolkit.showUtilitiesUnlock(lvUnlockUtiilities);

            //Unlock map
            GlobalDefination.GameMap[] lvUnlockMaps = GameSystem.Instance.CheckGameMapTypeUnlockByLevelRange(oldLevel, playerLevel);
            // New maps are saved to the game data before being shown.
            if (lvUnlockMaps.Length > 0)
            {
                GameDataManager.DataCurrentGame.SaveGameMapUnlockedToSaveData(lvUnlockMaps);
                m_playerLevelToolkit.showMapsUnlock(lvUnlockMaps);
            }

            //Unlock slot card
            CardSystem.Instance.checkUnlockSlot(oldLevel, playerLevel);
        }

        FishManager.Instance.checkSendAchievment(m_mapId);

        // When unlock popups are queued, the rest of the sequence waits for them to finish.
        // Otherwise it moves straight on to the level-up bonus, if any, or the premium step.
        if (UnlockSystem.Instance.HasPopStack())
            UnlockSystem.Instance.m_popUpFinishRunEvent += onUnlockFinishRun;
        else
            StartCoroutine(m_isLevelUp ? AfterLevelUp() : PremiumCoin());
    }

    /// <summary>
    /// Unsubscribes first, so the handler runs only once for each subscription made in
    /// onExpRunCompleted.
    /// </summary>
    private void onUnlockFinishRun()
    {
        UnlockSystem.Instance.m_popUpFinishRunEvent -= onUnlockFinishRun;

        if (m_isLevelUp)
            StartCoroutine(AfterLevelUp());
        else
            StartCoroutine(PremiumCoin());
    }

    /// <summary>
    /// Flies coins from the level badge position to the reward text, then adds and banks the
    /// level-up bonus. It refills lives to the maximum and waits 0.3s before PremiumCoin.
    /// </summary>
    private IEnumerator AfterLevelUp()
    {
        if (!m_skipAnimation)
        {
            AudioManager.Instance.PlaySoundEffect(Audio.UI_COIN_FLY);
            float time = EffectSystem.Instance.CreateRewardEffect(m_playerLevelCoinFlyTrans.position, m_rewardText.transform.position, GlobalDefination.MissionRewardType.COIN);

            yield return new WaitForSeconds(time);
        }

        m_totalRewardEarnThisGame += m_levelUpReward; // Level up bonus
        updateRewardText();
        GameSystem.AddGoldToGoldBank(m_levelUpReward);

        AudioManager.Instance.PlaySoundEffect(Audio.SFX_REFILL_ENERGY);
        GameSystem.LifeBank.setLifeMax();

        yield return new WaitForSeconds(0.3f);
        
        StartCoroutine(PremiumCoin());
    }

    /// <summary>
    /// For a DOUBLE premium, each reward part is multiplied by GetPremiumDoubleCoinValue. One more
    /// copy of the running total is banked before the total is scaled: for example, 500 earned with
    /// a value of 2 deposits another 500 and shows 1000. It then unlocks the menu, saves, and sets
    /// m_isFinishDisplay.
    /// </summary>
    private IEnumerator PremiumCoin()
    {
        GlobalDefination.PremiumRewardDoubleCoin premiumCoin = GameDataManager.PremiumDoubleCoin;

        if (premiumCoin == GlobalDefination.PremiumRewardDoubleCoin.DOUBLE)
        {
            if (!m_skipAnimation)
            {
                // A copy of the star is parented to the reward text. It moves to the text's local
                // origin over 0.5s, doubles in scale, then shrinks and fades, for a 0.5s wait in
                // total.
                GameObject flyStar = GameObject.Instantiate(m_star.gameObject);
                flyStar.transform.parent = m_rewardText.transform;
                flyStar.transform.position = m_star.transform.position;
                flyStar.transform.localEulerAngles = Vector3.zero;
                flyStar.transform.SetLocalZ(-1);

                HOTween.To(flyStar.transform, 0.5f, new TweenParms().Prop("localPosition", new Vector3(0, 0, -1.0f), false));
                HOTween.To(flyStar.transform, 0.1f, new TweenParms().Prop("localScale", Vector3.one * 2.0f, false));
                HOTween.To(flyStar.transform, 0.2f, new TweenParms().Prop("localScale", Vector3.zero, false).Delay(0.3f));
                HOTween.To(flyStar.GetComponent<tk2dBaseSprite>(), 0.1f, new TweenParms().Prop("color", new Color(1f, 1f, 1f, 0f), false).Delay(0.4f));

                AudioManager.Instance.PlaySoundEffect(Audio.UI_ENDGAME_DOUBLE_COIN);

                yield return new WaitForSeconds(0.5f);
            }

            m_newFishReward *= GameSystem.Instance.GetPremiumDoubleCoinValue();
            m_totalKillReward *= GameSystem.Instance.GetPremiumDoubleCoinValue();
            m_goldfishReward *= GameSystem.Instance.GetPremiumDoubleCoinValue();
            m_levelUpReward *= GameSystem.Instance.GetPremiumDoubleCoinValue();

            GameSystem.AddGoldToGoldBank(m_totalRewardEarnThisGame);
            m_totalRewardEarnThisGame *= GameSystem.Instance.GetPremiumDoubleCoinValue();
            updateRewardText();

            if (!m_skipAnimation)
                yield return new WaitForSeconds(0.2f);
        }

        //Menu Interactive
        m_buttonHomeMask.releaseDim();
        m_buttonPlayMask.releaseDim();
        m_buttonStoreMask.releaseDim();
        // The shop badge refreshes once the gold from this game has been banked.
        m_shopBadge.updateStatus();

        if (m_buttonDetailsMask != null)
            m_buttonDetailsMask.releaseDim();

        if (m_buttonVideoAdsMask != null)
            m_buttonVideoAdsMask.releaseDim();

        m_fbPlayerPanel.setLoginButtonNotDim();
        PlayerGameInfoUI.Instance.SetEnabledClick(true);

        if (m_endUICollection != null)
            m_endUICollection.setButtonEnabled(true);

        // Only card slots with a real Id become available; "-1" marks an empty slot.
        for (int i = 0; i < m_cardsUsed.Length; i++)
            m_cardsUsed[i].setAvailable(m_cardsUsed[i].Id != "-1");

        // From here on, button presses act instead of requesting a skip.
        m_isFinishDisplay = true;

        // The breakdown is filled only now, so it shows the values after any premium doubling.
        updateRewardDetailText();

        // End-game cards are only generated when the player level is at least CARD_ACTIVATE_RANK.
        if (GameDataManager.PlayerLevel >= GlobalDefination.CARD_ACTIVATE_RANK)
            CardSystem.Instance.generateEndGameCards();

        // Saves after all gold, unlocks and map data from this game are applied.
        GameSystem.Instance.GameSave.SaveGame();

        GameSystem.Instance.m_gameCount++;

        checkNeedRateUs();
        sendRevivieEvent();

        yield return null;
    }

    /// <summary>
    /// Sends the revive count only when the recover feature is unlocked.
    /// </summary>
    protected virtual void sendRevivieEvent()
    {
        if (GameSystem.Instance.CheckIsRecoverFeatureUnlock())
            GAAgent.Instance.sendEvent("EndGame", "Revive", PlayerControlSystem.Instance.m_reviveCount.ToString(), 1);
    }

    /// <summary>
    /// Asks for a rating only if all of these hold: the player is at level 6 or higher, the rate-us
    /// preference is still 0, GameSystem's m_rateUs flag is off, and this game set the best zone
    /// score. TerminatePop reads the result.
    /// </summary>
    protected virtual void checkNeedRateUs()
    {
        m_needToShowRateUs = GameDataManager.PlayerLevel >= 6 && PlayerPrefs.GetInt(GlobalDefination.RATE_US_PREF_KEY, 0) == 0 && !GameSystem.Instance.m_rateUs &&
                             GameDataManager.DataCurrentGame.BestZoneScore;
    }

    /// <summary>
    /// Writes the depth reached this game into the localized meters text, with thousands
    /// separators.
    /// </summary>
    protected void updateTotalDepthMeter()
    {
        Util.Settk2dTextMesh(m_totalDepthMeterText, string.Format(Language.Get("UI_METERS"), GameDataManager.DataCurrentGame.DepthMeterReachCurrentGame.ToString("N0")));
    }

    /// <summary>
    /// Values other than NONE and DOUBLE leave the star as it is.
    /// </summary>
    protected virtual void updatePremiumIcon()
    {
        switch (GameDataManager.PremiumDoubleCoin)
        {
            case GlobalDefination.PremiumRewardDoubleCoin.NONE:
                m_star.gameObject.SetActive(false);
                break;
            case GlobalDefination.PremiumRewardDoubleCoin.DOUBLE:
                m_star.gameObject.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// One line each, in this order: kills, new fish, goldfish, level up, video. It is called at
    /// the end of PremiumCoin and again after a video reward.
    /// </summary>
    protected virtual void updateRewardDetailText()
    {
        m_rewardDetailText.text =
            string.Format("+{0}\n+{1}\n+{2}\n+{3}\n+{4}",
                          m_totalKillReward.ToString("N0"),
                          m_newFishReward.ToString("N0"),
                          m_goldfishReward.ToString("N0"),
                          m_levelUpReward.ToString("N0"), //level up
                          m_videAdsReward.ToString("N0")); //video
    }

    //Update fish
    protected void updateFishData()
    {
        // Builds one card for each fish key this game killed. A key missing from the zone data
        // gets an empty sprite name and type 0. A key missing from the map's stored kill data
        // counts as new; for these entries, the locked field means new.
        m_numNewFish = 0;
        m_numTotalKill = 0;
        Dictionary<string, FishData> fishZoneRef = FishManager.Instance.getZoneFishData(m_mapId);
        tk2dSpriteCollectionData spriteCollect = GameSystem.Instance.getFishSpriteCollectionByMap(m_mapId);

        Dictionary<string, FishCollection> fishCollect = GameDataManager.getFishKillDataFromMap(m_mapId);
        Dictionary<string, int> fishKillListData = GameDataManager.DataCurrentGame.FishListDataCurrentGame;

        if (m_endUICollection != null)
            m_endUICollection.setInitialFishTypeCount(fishCollect.Count, fishZoneRef.Count);


        float diffPos = 3.84f;
        List<FishAssetData> fishAssetList = new List<FishAssetData>();

        if (fishKillListData != null)
        {
            for (int i = 0; i < fishKillListData.Count; i++)
            {
                FishAssetData fishAsset = new FishAssetData();
                string spriteName = string.Empty;
                int type = 0;

                string key = fishKillListData.Keys.ElementAt(i);
                if (fishZoneRef.ContainsKey(key))
                {
                    spriteName = fishZoneRef[key].sprite_name;
                    type = (int)fishZoneRef[key].type;
                }

                if (fishCollect.ContainsKey(key))
                { //Old Fish
                    fishAsset.locked = false;
                }
                else
                { //New Fish
                    m_numNewFish++;
                    fishAsset.locked = true;
                }
                fishAsset.type = type;
                fishAsset.numKill = fishKillListData[key];
                fishAsset.spriteName = spriteName;

                fishAssetList.Add(fishAsset);
            }

            //Rankning fish

            fishAssetList = fishAssetList.OrderByDescending(x=>x.spriteName).OrderByDescending(x=>x.type).OrderByDescending(x=>x.locked).ToList();

            // Each OrderByDescending re-sorts the whole list, and the sort is stable, so the last
            // key decides first. New fish come first, then higher type, then sprite name in
            // reverse order.
            for (int i = 0; i < fishAssetList.Count; i++)
            {
                GameObject fCard = GameObject.Instantiate(m_prefabCard);
                fCard.SetActive(true);
                fCard.transform.localScale = Vector3.one;
                fCard.transform.parent = m_scrollableArea.contentContainer.transform;
                // Cards are laid out left to right; for example, the third card (i = 2) sits at
                // -7.1 + 2 * 3.84 = 0.58.
                fCard.transform.localPosition = new Vector3(m_initXPos + (i * diffPos), 0.0f, 0.0f);
                FishCard fishCard = fCard.GetComponent<FishCard>();
                fishCard.SetIsNew(fishAssetList[i].locked);
                fishCard.setRarity((GlobalDefination.FishRarity)fishAssetList[i].type);
                fishCard.SetNumFishKilled(fishAssetList[i].numKill);
                fishCard.SetFishSprite(spriteCollect, fishAssetList[i].spriteName, 2.0f);

                m_numTotalKill += fishAssetList[i].numKill;
            }
        }

        // Obstacle kills are added after the cards, so the kill count can be higher than the sum
        // of the card counts.
        m_numTotalKill += GameDataManager.DataCurrentGame.TotalObstacleFishKillCount;
        Util.Settk2dTextMesh(m_numNewText, m_numNewFish.ToString());
        Util.Settk2dTextMesh(m_numKillText, m_numTotalKill.ToString());
        AchievementSystem.Instance.AddAchievement(AchievementType.OBMEVEL_COUNT, m_numTotalKill, m_numTotalKill); //Achievement FishesPerTime
        long fishKill = GameDataManager.getTotalFishKill();
        AchievementSystem.Instance.AddAchievement(AchievementType.OBMEVEL_COUNT_TOTAL, (int)fishKill, (int)fishKill); //Achievement FishesKillInMaps
        // The scroll length is measured after all cards are parented to the content, so it covers
        // the full row.
        m_scrollableArea.ContentLength = m_scrollableArea.MeasureContentLength();
    }

    /// <summary>
    /// Expects m_usedCards to have at least as many entries as m_cardsUsed. Each slot gets its Id
    /// but stays unavailable until PremiumCoin.
    /// </summary>
    protected void updateCardData()
    {
        for (int i = 0; i < m_cardsUsed.Length; i++)
        {
            m_cardsUsed[i].setId(CardSystem.Instance.m_usedCards[i]);
            m_cardsUsed[i].setAvailable(false);
        }
    }

    /// <summary>
    /// Sets the text directly, bypassing the number tween; it is used only for the first goldfish
    /// amount in Start.
    /// </summary>
    protected virtual void setRewardText(int _num)
    {
        m_rewardText.text = _num.ToString("N0");
    }

    /// <summary>
    /// Pushes m_totalRewardEarnThisGame to the reward number tween; when not skipping, only the
    /// target changes.
    /// </summary>
    protected virtual void updateRewardText()
    {
        if (m_skipAnimation)
        {
            // When skipping, both ends are set and committed so the reward number jumps instead of
            // counting.
            m_rewardText.GetComponent<tk2dTextNumberTween>().m_toNumber = m_totalRewardEarnThisGame;
            m_rewardText.GetComponent<tk2dTextNumberTween>().m_fromNumber = m_totalRewardEarnThisGame;
            m_rewardText.GetComponent<tk2dTextNumberTween>().Commit();
        }
        else
            m_rewardText.GetComponent<tk2dTextNumberTween>().m_toNumber = m_totalRewardEarnThisGame;
    }

    /// <summary>
    /// After the base teardown, either shows the rate-us prompt (which receives m_scene) or loads
    /// m_scene directly.
    /// </summary>
    protected override void TerminatePop()
    {
        base.TerminatePop();
        if (m_needToShowRateUs)
            PlayerControlSystem.Instance.showRateUs(m_scene);
        else
            GameSystem.Instance.LoadScene(m_scene);
    }

    /// <summary>
    /// Plays the intro in reverse and fades out the music. It hides the scroll area after 0.3s, and
    /// the callback runs 0.5s later, once layer 2's delayed slide has ended.
    /// </summary>
    protected virtual IEnumerator TweenOutAnim(Action callback)
    {
        AudioManager.Instance.PlaySoundEffect(Audio.UI_ENDGAME_OUT);

        //Audio
        AudioManager.Instance.StopBGM(true, 0.6f);

        if (m_rewardDetailObj.activeSelf)
            m_rewardDetailObj.SetActive(false);

        float duration = 0.3f;
        float delay = 0.5f;
        float tweenTo = 2.7f;

        HOTween.To(m_layer1.transform, duration, new TweenParms().Prop("localPosition", new Vector3(0, tweenTo, 0), false).Ease(EaseType.EaseInQuart));
        HOTween.To(m_layer3.transform, duration, new TweenParms().Prop("localPosition", new Vector3(0, tweenTo, 0), false).Ease(EaseType.EaseInQuart));
        HOTween.To(m_layer4.transform, duration, new TweenParms().Prop("localPosition", new Vector3(0, -30, 0), false).Ease(EaseType.EaseInQuart));
        HOTween.To(m_layer2.transform, duration, new TweenParms().Prop("localPosition", new Vector3(-30, 0, 0), true).Ease(EaseType.EaseInQuart).Delay(delay));

        HOTween.To(m_layer1.transform, duration, new TweenParms().Prop("localScale", new Vector3(1, 0.5f, 1), false).Ease(EaseType.EaseInQuart));
        HOTween.To(m_layer3.transform, duration, new TweenParms().Prop("localScale", new Vector3(1, 0.5f, 1), false).Ease(EaseType.EaseInQuart));

        PlayerGameInfoUI.Instance.TweenOut(delay, 1.0f);

        yield return new WaitForSeconds(duration);
        m_scrollableArea.gameObject.SetActive(false);

        yield return new WaitForSeconds(delay);
        callback();
    }

    //Event
    protected virtual void Details()
    {
        // The same guard is shared by every button: it acts only after the display finishes and
        // before an exit starts. A press during the reward chain instead sets m_skipAnimation
        // once.
        if (!m_isRestart && m_isFinishDisplay)
        {
            AudioManager.Instance.PlaySoundEffect(Audio.SFX_BUTTON_CLICK);
            m_rewardDetailObj.SetActive(!m_rewardDetailObj.activeSelf);
        }
        else
            if (!m_isFinishDisplay && !m_skipAnimation)
                m_skipAnimation = true;
    }

    protected virtual void VideoAds()
    {
        if (!m_isRestart && m_isFinishDisplay)
        {
            // Input stays off while the ad plays and is restored in onVideoPlayed. If no ad can be
            // shown, a dialog says so and input is left as it was.
            if (GoogleAdsAgent.Instance.showVideoAds(onVideoPlayed))
            {
                tk2dUIManager.Instance.InputEnabled = false;
            }
            else
                PluginAgent.Instance.callDialogBox(string.Empty, Language.Get("POP_MSG_NO_VIDEO"), Language.Get("UI_OK"), null);
        }
        else
            if (!m_isFinishDisplay && !m_skipAnimation)
                m_skipAnimation = true;
    }

    /// <summary>
    /// On success, the button is turned off and dimmed, so the reward is paid once. The reward is
    /// the running total times END_ADS_FREE_GOLD_RATE, rounded up: a rate of 0.1 on 1005 gives
    /// 100.5, which becomes 101.
    /// </summary>
    private void onVideoPlayed(bool success)
    {
        tk2dUIManager.Instance.InputEnabled = true;
        if (success)
        {
            m_buttonVideoAds.GetComponent<Collider>().enabled = false;
            m_buttonVideoAdsMask.setDim();
            m_videAdsReward = Mathf.CeilToInt(m_totalRewardEarnThisGame * GlobalDefination.END_ADS_FREE_GOLD_RATE);
            m_totalRewardEarnThisGame += m_videAdsReward;
            StartCoroutine(videoFlyCoin());
        }
    }

    /// <summary>
    /// Banks the video gold only after the coins land, refreshes both reward texts, then waits for
    /// the save coroutine to finish.
    /// </summary>
    private IEnumerator videoFlyCoin()
    {
        float time = EffectSystem.Instance.CreateRewardEffect(m_buttonVideoAds.transform.position, m_videoCoinFlyTrans.position, GlobalDefination.MissionRewardType.COIN);
        AudioManager.Instance.PlaySoundEffect(Audio.UI_COIN_FLY);

        yield return new WaitForSeconds(time);
        GameSystem.AddGoldToGoldBank(m_videAdsReward);
        updateRewardDetailText();
        updateRewardText();

        yield return StartCoroutine(GameSystem.Instance.GameSave.saveGameEnumerator());
    }

    /// <summary>
    /// Sets the menu state to BOOST and goes back to the main menu through the exit tween.
    /// </summary>
    protected virtual void Restart()
    {
        if (!m_isRestart && m_isFinishDisplay)
        {
            m_isRestart = true;
            StartCoroutine(TweenOutAnim(() => 
            {
                GameSystem.Instance.MenuState = MainMenuState.BOOST;
                m_scene = GlobalDefination.GameScene.MAIN_MENU;
                DestroyThePop();
            }));
        }
        else
            if (!m_isFinishDisplay && !m_skipAnimation)
                m_skipAnimation = true;
    }

    /// <summary>
    /// Goes to the main menu on its MAP state, with m_showAds switched on.
    /// </summary>
    protected virtual void BackToHome()
    {
        if (!m_isRestart && m_isFinishDisplay)
        {
            m_isRestart = true;
            StartCoroutine(TweenOutAnim(() => 
            {
                GameSystem.Instance.m_showAds = true;
                GameSystem.Instance.MenuState = MainMenuState.MAP;
                m_scene = GlobalDefination.GameScene.MAIN_MENU;
                DestroyThePop();
            }));
        }
        else
        if (!m_isFinishDisplay && !m_skipAnimation)
            m_skipAnimation = true;
    }

    /// <summary>
    /// Opens the shop on the page selected by the shop badge, with ads switched off.
    /// </summary>
    protected virtual void GoToShop()
    {
        if (!m_isRestart && m_isFinishDisplay)
        {
            m_isRestart = true;
            StartCoroutine(TweenOutAnim(() => 
            {
                GameSystem.Instance.m_showAds = false;
                GameSystem.ShopSelectionPaging = m_shopBadge.m_selection;
                m_scene = GlobalDefination.GameScene.SHOP;
                DestroyThePop();
            }));
        }
        else
        if (!m_isFinishDisplay && !m_skipAnimation)
            m_skipAnimation = true;
    }

    //Input Event
    public void onAndroidBack()
    {
        // Acts only after the display finishes; unlike the buttons, it never requests a skip.
        if (m_isFinishDisplay)
            BackToHome();
    }

    /// <summary>
    /// Same as GoToShop, but leaves ShopSelectionPaging unchanged.
    /// </summary>
    public void onclickShops()
    {
        if (!m_isRestart && m_isFinishDisplay)
        {
            m_isRestart = true;
            StartCoroutine(TweenOutAnim(() => 
            {
                GameSystem.Instance.m_showAds = false;
                m_scene = GlobalDefination.GameScene.SHOP;
                DestroyThePop();
            }));
        }
        else
        if (!m_isFinishDisplay && !m_skipAnimation)
            m_skipAnimation = true;
    }
}
