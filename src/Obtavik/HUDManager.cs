/*
 * Runs the in-game HUD. Initialize caches child Text and Image components by fixed child index and
 * registers with NotificationCenter for named events that match the handler methods below. Those
 * handlers update life, armor, money, ammo, crosshair, hit feedback, minimap, prompts, pause,
 * game-event messages, the timer, reload gauges and the game-over screen. Update does the
 * per-frame work: it plays queued messages one at a time, fills the reload gauges, refreshes the
 * clock, toggles pause on Escape and counts down the streak windows. Initialize must run before
 * Update, which reads the fields it assigns. The static streak counters are shared by every
 * instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Prime31.TransitionKit;

namespace Obtavik {
    public class HUDManager : MonoBehaviour {
        public Texture      loadingTex;
        public GameObject   loadingIcon;

        #region Interface Variables

        /// combo/multiplier timer (if you kill something and wait too long, your combo resets)
        /// Determines the maximum time between each kill to keep the streak rolling
        public float        resetKillStreakTimer;
        /// <summary>
        /// Length in seconds of the multi-kill window. Each kill restarts it, and when it runs out
        /// with more than three kills, a multi-kill event is posted.
        /// </summary>
        public float        resetMultiKillTimer;

        /// Actual static variables linked to the previous timers (see how recent enemies have been killed)
        private static float    killStreakTimer, multiKillTimer;
        /// <summary>
        /// Static fields, so the counts are shared by every HUDManager and kept for as long as the
        /// program runs.
        /// </summary>
        private static int      killStreakCount = 0;
        private static int      multiKillCount;


        // RESSOURCES LINKED TO THE PLAYER
        private Level       level;

        // PLAYER SYSTEM
        private GameObject  _player;
        /// <summary>
        /// Caches the player from GameManager on first use. While GameManager has none this returns
        /// null, and the next access tries again.
        /// </summary>
        private GameObject  player {
            get {
                if (_player == null)
                    _player = GameManager.gm.GetPlayer();

                return _player;
            }
        }
        // [Life Interface]
        [SerializeField]
        private GameObject  life;
        private Text        life_Text;
        private GameObject  life_Bar;

        // [Shield Interface]
        [SerializeField]
        private GameObject  armor;
        private Text        armor_Text;
        private GameObject  armor_Bar;

        // [Money]
        [SerializeField]
        private GameObject  money;
        private Text        money_Text;

        // ARME SYSTEM
        // [Ammo | Reload]
        [SerializeField]
        private GameObject  ammo;
        private Text        ammo_Actual, ammo_Max;

        [SerializeField]
        private GameObject  crosshair;
        private Crosshair   ch;
        private Image       hitMarker, ennemyKilled;

        [SerializeField]
        private float       hitmarkerDuration;

        // Delay before the crosshair can show a new hit marker
        private float       crosshairDelay = 0.1f;


        // INCOMING HURT
        [SerializeField]
        private GameObject  hitFeedback;
        private Image       hitFeedback_life, hitFeedback_shield;


        // HEADGEAR & FEEDBACK
        [SerializeField]
        private HeadgearManager headGear;
        private bool        hasShield;


        // [MINIMAP]
        [SerializeField]
        private GameObject  minimap;
        [SerializeField]
        private GameObject  minimapFull;

        // [MINIMAP: PREFABS]
        private GameObject  roomPrefab, playerPrefab;

        // [MINIMAP: INTERFACE]
        private GameObject  playerIndicator, minimapCellContainer;

        private Vector3     offset;
        private bool        shouldUpdateMinimap;
        private int         zoomFactor = 8;


        // [INTERACTION: INTERFACE]
        [SerializeField]
        private GameObject  ui_Interaction;
        private Text        interaction_Text;


        // [PAUSE]
        private bool        isPaused;
        [SerializeField]
        private GameObject  pause;


        // [GAME EVENT]
        [SerializeField]
        private GameObject  gameEvents;
        /// <summary>
        /// Messages waiting to be shown. Update shows one whenever the game-event animation is
        /// idle, so a burst of events plays in order instead of overwriting itself.
        /// </summary>
        private Queue<string> queuedEvents = new Queue<string>();
        private Text        gameEvents_text;
        private Animation   gameEvents_anim;


        // [TIMER]
        [SerializeField]
        private GameObject timer;
        private Text        timer_Text;
        private bool        isTimerRunning;
        /// <summary>
        /// startTime is set by OnStartTimer, and elapsed is recomputed from it each frame while the
        /// timer runs. OnPlayerDied reads the last elapsed value for its time text.
        /// </summary>
        private DateTime    startTime;
        private TimeSpan    elapsed;


        // [RELOAD]
        private Image       reloadPrimary;
        private bool        isReloading;
        /// <summary>
        /// Full duration of the primary gauge in seconds. Update adds deltaTime / reloadingTime to
        /// the fill each frame.
        /// </summary>
        private float       reloadingTime;
        private Image       reloadModule;
        private bool        isReloadingModule;
        private float       reloadingModuleTime;


        // [GAME OVER]
        [SerializeField]
        private GameObject gameOver;
        private Text        gameOver_Score,
                            gameOver_Time;
        private Animator    gameOver_Anim;


        // [SCORE]
        [SerializeField]
        private GameObject  score;
        

        #endregion

        /// <summary>
        /// Every block here reads fields cached by Initialize, such as gameEvents_anim,
        /// reloadPrimary, reloadModule and timer_Text.
        /// </summary>
        void Update() {
            // Camera is going away, making the ENTIRE component not camera-oriented (making the UI move across world space)
            if(player != null && GetComponent<Canvas>().worldCamera == null) {
                // Once the player exists, the canvas that Initialize switched to ScreenSpaceCamera
                // gets the main camera to render in front of.
                GetComponent<Canvas>().worldCamera = Camera.main;
            }

            #region Display Queued Game Events
            // Display any queued events
            if (!gameEvents_anim.isPlaying && queuedEvents.Count > 0) {
                // Get information about the event, then dequeue it after displaying it
                string _evt = queuedEvents.Peek();

                gameEvents_text.text = _evt;
                // The message is written and played before it is dequeued, and a new one is taken
                // only after the animation stops, so each queued message shows once.
                gameEvents_anim.Play();

                queuedEvents.Dequeue();
            }
            #endregion

            #region Reloads
            if (isReloading) {
                // The fill rises by deltaTime / reloadingTime each frame, so the gauge fills in
                // reloadingTime seconds. With 2 s at 60 fps, each frame adds about 0.0083.
                reloadPrimary.fillAmount += (1f / reloadingTime) * Time.deltaTime;
                
                // Once full, the gauge hides and stays idle until the next OnReload.
                if (reloadPrimary.fillAmount >= 1f) {
                    isReloading = false;
                    reloadPrimary.enabled = false;
                }
            }

            if (isReloadingModule) {
                // Same fill rule as the primary gauge, timed by reloadingModuleTime.
                reloadModule.fillAmount += (1f / reloadingModuleTime) * Time.deltaTime;

                if (reloadModule.fillAmount >= 1f) {
                    isReloadingModule = false;
                    reloadModule.enabled = false;
                }
            }
            #endregion

            #region Game Timer
            // GAME TIMER
            if (isTimerRunning) {
                // Uses wall-clock DateTime rather than game time, so the clock keeps running while
                // Time.timeScale is 0 during pause.
                elapsed = (DateTime.Now - startTime);

                string lastString = timer_Text.text,
                       newString = string.Format("{0:D2}:{1:D2}:{2:D2}", elapsed.Hours, elapsed.Minutes, elapsed.Seconds);

                // The text changes once per second, so one TIME_ELAPSED score event is posted per
                // displayed second. Going from 00:01:09 to 00:01:10 posts one event.
                if(!lastString.Equals(newString)) {
                    NotificationCenter.Instance.PostNotification(this, "ScoreEvent", SCORE_EVENT.TIME_ELAPSED);
                }

                timer_Text.text = newString;
            }
            #endregion

            // Delay before the crosshair becomes appropriate shape
            if (crosshairDelay > 0)
                crosshairDelay -= Time.deltaTime;

            #region PAUSE
            // Escape toggles pause. timeScale 0 stops the deltaTime-driven code, including the
            // streak timers below, while the wall-clock timer above keeps counting.
            if(Input.GetKeyDown(KeyCode.Escape) && !isPaused) {
                OnPauseEnter();
                isPaused = true;
                Time.timeScale = 0;
            } else if (Input.GetKeyDown(KeyCode.Escape) && isPaused) {
                OnPauseExit();
                isPaused = false;
                Time.timeScale = 1;
            }
            #endregion

            #region   Streak & Combo
            // A streak lasts only while kills come within resetKillStreakTimer seconds of each
            // other. Once the timer runs out, the count drops to 0.
            if (killStreakTimer > 0) {
                killStreakTimer -= Time.deltaTime;
            } else {
                killStreakCount = 0;
                killStreakTimer = 0;
            }

            if(multiKillTimer > 0) {
                multiKillTimer -= Time.deltaTime;
            } else {
                // Posted only when the window closes with more than three kills. Four quick kills
                // post one "MultiKill : 4" message; three post nothing.
                if(multiKillCount > 3) {
                    NotificationCenter.Instance.PostNotification(this, "ScoreEvent", SCORE_EVENT.MULTI_KILL);
                    NotificationCenter.Instance.PostNotification(this, "OnGameEvent", new System.Object[] { "MultiKill : " + multiKillCount.ToString(), null });

                }
                multiKillCount = 0;
                multiKillTimer = 0;
            }
            #endregion
        }

        // Cette fonction est appelee au debut du jeu (depuis la class GameManager)
        public static void Init() {
            // Obtenir le component HUD et lance la fonction initialize.
            GameObject.Find("HUD").GetComponent<HUDManager>().Initialize();
        }

        // Initialise le HUD.
        // Cette fonction va chercher tout les composants texte et image dont nous aurons besoin pour afficher sur le HUD.
        public void Initialize() {
            // Setup for Screen Space Camera Canvas
            GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera;
            // The canvas plane sits 0.3 units in front of the camera that Update assigns.
            GetComponent<Canvas>().planeDistance = 0.3f;

            #region   LIFE Interface

            // Child order matters from here on. For life, child 0 is the bar and child 1 the text,
            // and reordering a panel's children breaks these lookups.
            life_Text = life.transform.GetChild(1).GetComponent<Text>();
            life_Bar = life.transform.GetChild(0).gameObject;

            // The handler of the same name below expects values as [float life, bool gain].
            NotificationCenter.Instance.AddObserver(this, "OnLifeChanged");

            #endregion

            #region   ARMOR Interface

            armor_Text = armor.transform.GetChild(1).GetComponent<Text>();
            armor_Bar = armor.transform.GetChild(0).gameObject;

            NotificationCenter.Instance.AddObserver(this, "OnArmorChanged");

            #endregion

            #region  MONEY Interface

            money_Text = money.transform.GetChild(0).GetComponent<Text>();

            NotificationCenter.Instance.AddObserver(this, "OnMoneyChanged");

            #endregion

            #region   AMMO | AMOUNT & MAX
            ammo_Actual = ammo.transform.GetChild(0).GetComponent<Text>();
            // Children 0 and 2 hold the current and maximum ammo texts; child 1 is not read.
            ammo_Max = ammo.transform.GetChild(2).GetComponent<Text>();

            NotificationCenter.Instance.AddObserver(this, "OnReloadFinished");
            #endregion

            #region   CROSSHAIR
            ch = crosshair.GetComponent<Crosshair>();

            hitMarker = crosshair.transform.GetChild(0).GetComponent<Image>();
            // Crosshair child 1 is the primary reload gauge, picked up under RELOAD GRAPHS below.
            ennemyKilled = crosshair.transform.GetChild(2).GetComponent<Image>();

            NotificationCenter.Instance.AddObserver(this, "OnEnnemyKilled");

            NotificationCenter.Instance.AddObserver(this, "OnFire");
            NotificationCenter.Instance.AddObserver(this, "OnEnnemyHit");
            #endregion

            #region   HIT FEEDBACK
            hitFeedback_life = hitFeedback.transform.GetChild(0).GetComponent<Image>();
            hitFeedback_shield = hitFeedback.transform.GetChild(1).GetComponent<Image>();

            NotificationCenter.Instance.AddObserver(this, "OnBeingHit");
            NotificationCenter.Instance.AddObserver(this, "OnShieldBroken");
            #endregion

            #region   MOVING FEEDBACK
            NotificationCenter.Instance.AddObserver(this, "OnBeginMove");
            NotificationCenter.Instance.AddObserver(this, "OnEndMove");
            #endregion

            #region   MINIMAP
            // Loaded by path from a Resources folder. Resources.Load returns null when nothing
            // matches that path.
            roomPrefab = Resources.Load<GameObject>("Prefabs/ui_Minimap_RoomPrefab");
            playerPrefab = Resources.Load<GameObject>("Prefabs/ui_Minimap_PlayerPrefab");

            playerIndicator = minimap.transform.GetChild(2).gameObject;
            minimapCellContainer = minimap.transform.GetChild(1).gameObject;
            NotificationCenter.Instance.AddObserver(this, "OnMinimapSwitch");
            #endregion

            #region   INTERACTION INTERFACE
            interaction_Text = ui_Interaction.transform.GetChild(0).GetComponent<Text>();

            NotificationCenter.Instance.AddObserver(this, "OnInteractionEnter");
            NotificationCenter.Instance.AddObserver(this, "OnInteractionExit");
            #endregion

            #region   PAUSE INTERFACE
            NotificationCenter.Instance.AddObserver(this, "OnPauseEnter");
            NotificationCenter.Instance.AddObserver(this, "OnPauseExit");
            #endregion

            #region  GAME EVENTS INTERFACE
            gameEvents_text = gameEvents.transform.GetChild(0).GetComponent<Text>();
            // Text and Animation come from the same child, so the animation plays whatever text
            // Update wrote into it.
            gameEvents_anim = gameEvents.transform.GetChild(0).GetComponent<Animation>();

            NotificationCenter.Instance.AddObserver(this, "OnGameEvent");
            #endregion

            #region   GAME TIMER INTERFACE
            timer_Text = timer.transform.GetChild(0).GetComponent<Text>();

            NotificationCenter.Instance.AddObserver(this, "OnStartTimer");
            NotificationCenter.Instance.AddObserver(this, "OnStopTimer");
            #endregion

            #region   RELOAD GRAPHS
            reloadPrimary = crosshair.transform.GetChild(1).GetComponent<Image>();
            NotificationCenter.Instance.AddObserver(this, "OnReload");

            // The module gauge lives under the ammo panel at child 3.
            reloadModule = ammo.transform.GetChild(3).GetComponent<Image>();
            NotificationCenter.Instance.AddObserver(this, "OnReloadModule");
            NotificationCenter.Instance.AddObserver(this, "OnModuleReady");
            #endregion

            #region   GAME OVER
            gameOver_Anim = gameOver.GetComponent<Animator>();
            gameOver_Score = gameOver.transform.GetChild(2).GetComponent<Text>();
            gameOver_Time = gameOver.transform.GetChild(3).GetComponent<Text>();
            NotificationCenter.Instance.AddObserver(this, "OnPlayerDied");

            // OnLevelUp is registered in this block too; its handler fades to scene 0.
            NotificationCenter.Instance.AddObserver(this, "OnLevelUp");
            #endregion
        }

        #region   Event Handlers

        #region  Player Is Getting Hurt

        /// <summary>
        /// Negative life shows as 0. The bar fraction is life over the player's current maximum, so
        /// 45 of 150 gives 0.3.
        /// </summary>
        private void OnLifeChanged(object[] values) {
            // Prevent life from going below 0
            float   life = ((float)values[0]) > 0 ? (float)values[0] : 0; 
            bool    gain = (bool)values[1];

            life_Text.text = ((int)life).ToString();
            life_Bar.GetComponent<_2dxFX_EnergyBar>().BarProgress = life / player.GetComponent<Player_Move>().CurrentStat.MaxLife.Value;

            // Pulses the text to 1.15x scale and green on a gain, or 0.85x and red on a loss, over
            // 0.25 s and back.
            new AniUtil(life_Text.rectTransform, "localScale", Vector3.one, Vector3.one * ((gain)? 1.15f : 0.85f), 0.25f, ANIM_MODE.PING_PONG, Ease.EASE_TYPE.CIRC_OUT);
            new AniUtil(life_Text, "color", Color.white, ((gain)? Color.green : Color.red), 0.25f, ANIM_MODE.PING_PONG, Ease.EASE_TYPE.CIRC_OUT);

            // Trigger Hit Feedback
            if (!gain) {
                NotificationCenter.Instance.PostNotification(this, "ScoreEvent", SCORE_EVENT.PLAYER_HIT);
            }
            
            // The headgear plays only on a gain here, using the shield flag last stored by
            // OnBeingHit.
            if(gain == true) {
                headGear.Trigger(hasShield);
            }
        }

        /// <summary>
        /// Same layout as OnLifeChanged, measured against MaxArmor. Here a gain always plays the
        /// shield material.
        /// </summary>
        private void OnArmorChanged(object[] values) {
            // Prevent armor from going below 0
            float   armor = ((float)values[0]) > 0 ? (float)values[0] : 0;
            bool    gain = (bool)values[1];

            armor_Text.text = ((int)armor).ToString();
            armor_Bar.GetComponent<_2dxFX_EnergyBar>().BarProgress = armor / player.GetComponent<Player_Move>().CurrentStat.MaxArmor.Value;

            new AniUtil(armor_Text.rectTransform, "localScale", Vector3.one, Vector3.one * ((gain) ? 1.15f : 0.85f), 0.25f, ANIM_MODE.PING_PONG, Ease.EASE_TYPE.CIRC_OUT);
            new AniUtil(armor_Text, "color", Color.white, ((gain) ? Color.green : Color.red), 0.25f, ANIM_MODE.PING_PONG, Ease.EASE_TYPE.CIRC_OUT);

            // Trigger Hit Feedback
            if (!gain) {
                NotificationCenter.Instance.PostNotification(this, "ScoreEvent", SCORE_EVENT.PLAYER_HIT);
            }

            if (gain == true) {
                headGear.Trigger(true);
            }
        }

        /// <summary>
        /// Expects [float money, bool gain]. The value is truncated to a whole number for display,
        /// so 12.9 shows as 12.
        /// </summary>
        private void OnMoneyChanged(object[] values) {
            float money = (float)values[0];
            bool gain = (bool)values[1];

            // Animate Money Gain
            new AniUtil(money_Text.rectTransform, "localScale", Vector3.one, Vector3.one * ((gain) ? 1.15f : 0.85f), 0.25f, ANIM_MODE.PING_PONG, Ease.EASE_TYPE.CIRC_OUT);
            new AniUtil(money_Text, "color", Color.white, ((gain) ? Color.green : Color.red), 0.25f, ANIM_MODE.PING_PONG, Ease.EASE_TYPE.CIRC_OUT);

            money_Text.text = ((int)money).ToString();
        }
        #endregion

        #region  * Reload Cooldown Displays
        /**
         * @param time: Number of seconds needed to full reload the melee
         */
        private void OnReload(float time) {
            reloadPrimary.enabled = true;
            // Restarting from 0 means a reload posted mid-fill starts the gauge over with the new
            // duration.
            reloadPrimary.fillAmount = 0;

            isReloading = true;
            reloadingTime = time;
        }

        /// <summary>
        /// Calcule le temps necessaire pour obtenir l'item actif a nouveau.
        /// </summary>
        /// <param name="time">Temps necessaire avant d'avoir l'item de nouveau.</param>
        private void OnReloadModule(float time) {
            reloadModule.enabled = true;
            // Same restart rule as OnReload, for the module gauge.
            reloadModule.fillAmount = 0;

            isReloadingModule = true;
            reloadingModuleTime = time;
        }

        private void OnModuleReady() {

        }
        #endregion

        #region   * Gun / Ammo handling
        private void OnEnnemyKilled() {
            // Play Animation
            ennemyKilled.GetComponent<Animation>().Play();
            NotificationCenter.Instance.PostNotification(this, "ScoreEvent", SCORE_EVENT.ENEMY_KILL);

            #region  Update Quick Kill Streak Timers
            // Update Cooldown
            killStreakTimer = resetKillStreakTimer;
            killStreakCount++;

            multiKillTimer = resetMultiKillTimer;
            multiKillCount++;

            // Every fifth kill of a streak (5, 10, 15 and so on) posts a streak bonus and a
            // message such as "Kill Streak!" with "+ 10".
            if(killStreakCount % 5 == 0) {
                NotificationCenter.Instance.PostNotification(this, "ScoreEvent", SCORE_EVENT.KILL_STREAK);
                NotificationCenter.Instance.PostNotification(this, "OnGameEvent", new System.Object[] { "Kill Streak!", "+ " + killStreakCount.ToString() });
            }
            #endregion
        }

        /// <summary>
        /// Expects [int ammo, int maxAmmo].
        /// </summary>
        private void OnReloadFinished(object[] values) {
            int ammo = (int)values[0];
            int max_ammo = (int)values[1];

            ammo_Actual.text = ammo.ToString();
            ammo_Max.text = max_ammo.ToString();
        }

        /// <summary>
        /// Expects [int ammo, float spread]. The spread is scaled by 17 before it reaches the
        /// crosshair, so 0.5 becomes 8.5.
        /// </summary>
        private void OnFire(object[] values) {
            int ammo = (int)values[0];
            float spreadSize = (float)values[1];

            ammo_Actual.text = ammo.ToString();

            ch.UpdateSpread(spreadSize * 17f);
        }
        #endregion

        #region   * Hit Feedbacks
        private IEnumerator HitMarker_OnHit(float duration) {
            float timer = duration;

            while(duration >= 0) {
                duration -= Time.deltaTime;

                hitMarker.transform.localScale = Vector3.Lerp(Vector3.one, Vector3.one * 2f, Ease.Evaluate(Ease.EASE_TYPE.CUBE_INOUT, timer / duration));

                yield return null;
            }
        }

        /// <summary>
        /// With fadeToVisible true, Desintegration moves from 0 towards 1, otherwise from 1 towards
        /// 0. It steps once at the end of each frame and covers the range in duration seconds, so
        /// duration must be above 0.
        /// </summary>
        IEnumerator FadeDesintegrationFX(Image element, bool fadeToVisible, float duration) {
            _2dxFX_DesintegrationFX effect = element.GetComponent<_2dxFX_DesintegrationFX>();

            float erpPos = 0f;
            while (erpPos < 1f) {
                effect.Desintegration = Mathf.Lerp((fadeToVisible) ? 0 : 1, (fadeToVisible) ? 1 : 0, erpPos);
                erpPos += Time.deltaTime * ( (1f / duration) );
                yield return new WaitForEndOfFrame();
            }
        }

        /// <summary>
        /// Shows at most one hit marker per 0.1 s; hits inside that window show nothing. PlayNow
        /// cuts off any marker animation already playing.
        /// </summary>
        private void OnEnnemyHit(bool isCritical = false ) {
            if (crosshairDelay <= 0) {
                if (isCritical == false)
                    hitMarker.GetComponent<Animation>().PlayQueued("ui_HitMarker_OnHit", QueueMode.PlayNow);
                else
                    hitMarker.GetComponent<Animation>().PlayQueued("ui_HitMarker_OnHitCrit", QueueMode.PlayNow);

                crosshairDelay = 0.1f;
            }
        }        

        /// <summary>
        /// Expects [Vector3 position or null, bool hasShield], and stores the shield flag for
        /// OnLifeChanged.
        /// </summary>
        private void OnBeingHit(object[] values) {
            // Without impact info (a beam trap) the position is null: the hit then shows with no side.
            Vector3 pos = (values[0] != null) ? (Vector3)values[0] : player.transform.position;
            hasShield = (bool)values[1];

            // Vector3.Angle is unsigned (0 to 180), so the cross product's y sign picks the side.
            // A hit from the right gives y > 0 and a negative angle. A null position gives a zero
            // offset and an angle of 0.
            float angle = Vector3.Angle(player.transform.forward, (pos - player.transform.position));

            // Determine right from left
            if (Vector3.Cross(player.transform.forward, (pos - player.transform.position)).y > 0)
                angle = -angle;

            // Activate and display the image
            Image _target;
            if (hasShield) {
                _target = hitFeedback_shield;
            } else {
                _target = hitFeedback_life;
            }

            _target.enabled = true;
            // Starts the effect at 1 with a fresh random seed, so each hit looks different, then
            // the coroutine drives the value over one second.
            _target.GetComponent<_2dxFX_DesintegrationFX>().Desintegration = 1f;
            _target.GetComponent<_2dxFX_DesintegrationFX>().Seed = UnityEngine.Random.value;
            // Rotating about Z turns the feedback image toward the side the hit came from.
            _target.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, angle));

            StartCoroutine( FadeDesintegrationFX(_target, true, 1f) );

            headGear.Trigger(hasShield);

            #region   Reset Timers
            // Being hit ends the kill streak but leaves the multi-kill window running.
            killStreakTimer = 0f;
            killStreakCount = 0;
            #endregion
        }

        /// <summary>
        /// Lorsque le bouclier ce brise, affiche en paralèle un fond aveuglant et
        /// ajoute un effet de vague de choc qui permet de voir ce qu'on tape.
        /// </summary>
        private void OnShieldBroken() {
            // Get Main Camera
            Camera cam = Camera.main;

            // Needs a Shockwave on the main camera and a CameraShake on the player.
            cam.GetComponent<Shockwave>().Trigger(false);
            GameManager.gm.PlayFeedback("armorbreak");
            player.GetComponent<CameraShake>().SetNewShake(0.5f, 1f);
        }
        #endregion

        #region   * Minimap

        /// <summary>
        /// true shows only the full map; false shows only the small one.
        /// </summary>
        private void OnMinimapSwitch(bool toFull) {
            if(toFull == true) {
                minimap.SetActive(false);
                minimapFull.SetActive(true);
            } else {
                minimap.SetActive(true);
                minimapFull.SetActive(false);
            }
        }
        #endregion

        #region   * UI Feedback
        private void OnBeginMove() {
            transform.GetChild(0).GetComponent<Animation>().Play("ui_OnMove");
        }

        private void OnEndMove() {
            transform.GetChild(0).GetComponent<Animation>().Play("ui_OnIdle");
        }
        #endregion

        #region   * Interaction Interface
        private void OnInteractionEnter(int price) {
            // A price of 0 means a free interaction. Any other price goes into the buy prompt, so
            // 250 gives "Press [E] to Buy (250)".
            if(price == 0) {
                interaction_Text.text = "Press [E] to Interact";
                interaction_Text.gameObject.SetActive(true);
            } else {
                interaction_Text.text = "Press [E] to Buy (" + price.ToString() + ")";
                interaction_Text.gameObject.SetActive(true);
            }
        }

        private void OnInteractionExit() {
            // Hides the same child that interaction_Text sits on.
            ui_Interaction.transform.GetChild(0).gameObject.SetActive(false);
        }
        #endregion

        #region   * Pause Menu
        /// <summary>
        /// Update calls this directly on Escape, and it is also registered as an event. Only Update
        /// sets isPaused and timeScale, so posting the event alone changes neither.
        /// </summary>
        private void OnPauseEnter() {
            // Hide Crosshair
            ch.gameObject.SetActive(false);

            // Display Dialog
            pause.SetActive(true);

            // Deal with Mouse Lock and Booleans
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.Confined;

            // Stops the player's camera look while the menu is open.
            player.GetComponent<Player_Move>().LockedCamera = true;
        }

        /// <summary>
        /// Undoes OnPauseEnter: it shows the crosshair, hides the menu and locks and hides the
        /// cursor again.
        /// </summary>
        private void OnPauseExit() {
            // Display Crosshair
            ch.gameObject.SetActive(true);

            // Display Dialog
            pause.SetActive(false);

            // Deal with Mouse Lock and Booleans
            Cursor.visible = false;
            Cursor.lockState = CursorLockMode.Locked;

            player.GetComponent<Player_Move>().LockedCamera = false;
        }
        #endregion

        #region   * In-House Events
        /// <summary>
        /// Enqueues game event based on objects passed in an object array
        /// </summary>
        /// <param name="values">The event's message and subMessage, usually a number, result from an effect.</param>
        private void OnGameEvent(object[] values) {
            // Expects [string message, string subMessage or null]. With a subMessage the text
            // becomes two lines, the second wrapped in a rich-text size tag.
            string message = (string)values[0];
            string subMessage = (string)values[1];

            // Enqueue event
            if(subMessage != null) {
                queuedEvents.Enqueue(message + "\n <size=35>(" + subMessage + ")</size>");
            } else {
                queuedEvents.Enqueue(message);
            }
        }
        #endregion
        #region   * Timer

        private void OnStartTimer() {
            // Initialize timer
            isTimerRunning = true;
            // Each start resets the clock to zero from the current wall-clock time.
            startTime = DateTime.Now;
        }

        private void OnStopTimer() {
            // Timer is not running anymore
            isTimerRunning = false;
        }
        #endregion
        #region Game Over

        /// <summary>
        /// elapsed holds the last value Update computed, and stopping the timer leaves it
        /// unchanged.
        /// </summary>
        private void OnPlayerDied() {
            crosshair.SetActive(false);
            headGear.gameObject.SetActive(false);

            // The "0,0" format groups thousands and keeps at least two digits: 1234567 shows as
            // "1,234,567", and 0 shows as "00".
            gameOver_Score.text = string.Format("Score: {0:0,0}", score.GetComponent<ScoreManager>().score);
            gameOver_Time.text = string.Format("Time: {0:D2}:{1:D2}:{2:D2}", elapsed.Hours, elapsed.Minutes, elapsed.Seconds);

            OnStopTimer();

            gameOver.SetActive(true);
            gameOver_Anim.Play("OnPlayerDied");
        }

        private void OnLevelUp() {
            Cursor.visible = true;
            // Frees the cursor, which gameplay keeps locked, before fading to scene 0 over 1.5 s.
            Cursor.lockState = CursorLockMode.None;

            FadeTransition transitionTo = new FadeTransition() {
                nextScene = 0,
                duration = 1.5f
            };

            TransitionKit.instance.transitionWithDelegate(transitionTo);
            
        }


        #endregion
        #endregion

        #region   Utility
        public void OnClickBack() {
            // Restores normal time, which the pause menu leaves at 0, before fading to scene 0
            // over one second.
            Time.timeScale = 1;
            FadeTransition transitionTo = new FadeTransition() {
                nextScene = 0,
                duration = 1f
            };

            TransitionKit.instance.transitionWithDelegate(transitionTo);
        }

        public void OnClickQuit() {
            // Application.Quit has no effect when running inside the Unity editor.
            Application.Quit();
        }
        #endregion
    }

}
