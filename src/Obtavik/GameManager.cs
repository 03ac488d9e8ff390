/*
 * A single GameManager runs the session. It seeds the random generator, keeps one level generated
 * ahead of the one being played, and places or restores the player at each level's starting room.
 * It also tracks the current room and crossfades between the calm and battle music. Level flow
 * goes Start, then ProgressLevel, then StartLevel, then UpdateCurrentRoom. Other code reaches the
 * instance through the static gm, which also serves audio helpers built on SoundPlayer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;
using DorviLix;

namespace Obtavik
{
    public class GameManager : MonoBehaviour
    {
        /// <summary>
        /// Level data passed to LevelGenerator; while it is null, GenerateLevel returns null.
        /// </summary>
        [SerializeField]
        LevelDatas ld = null;
        public int tileSize;
        public int nbTiles;

        List<RoomManager> loadedRooms;
        RoomManager currentRoom;

        public VideoPlayer video;
        public bool demoMode = false;
        public bool monsterDebugInfo = false;

        /// <summary>
        /// Set by the first instance to run Awake.
        /// </summary>
        public static GameManager gm;

        [SerializeField]
        AudioSource feedbackAudioSource;

        public static string primary, secondary;

        /// <summary>
        /// Static and marked DontDestroyOnLoad once spawned, so the same player object carries over
        /// from level to level.
        /// </summary>
        public static GameObject player = null;

        /// <summary>
        /// A non-zero value reproduces a run; with 0, Start picks a seed and logs it.
        /// </summary>
        [SerializeField][Tooltip("Seed for random generation (no seed if == 0)")]
        int randomSeed = 0;
        GameObject coinPrefab;

        #region transitions
        private AudioSource bgmCalm;
        private AudioSource bgmBattle;
        
        /// <summary>
        /// Counts down from 1 by Time.deltaTime, so a music crossfade lasts about one second.
        /// </summary>
        private float soundLerp = 0;
        #endregion

        public Level currentLevel;
        public Level nextLevel;
        public Level toDelete;
        public LevelContainer lc;
        bool isBattle = false;

        /// <summary>
        /// Starts at 0, so the first ProgressLevel makes it 1, and value 1 marks the first level in
        /// ProgressLevel and StartLevel.
        /// </summary>
        public static int levelIndex;

        /// <summary>
        /// Applied to the player in StartLevel on every level after the first.
        /// </summary>
        public static float savedLife = 0;
        public static float savedArmor = 0;

        List<Continue_EffectStat> continuEffectPlayer;

        /// <summary>
        /// The first instance becomes gm and initialises the passive library once; any later
        /// instance destroys its own GameObject.
        /// </summary>
        private void Awake()
        {
            if (gm == null)
            {
                gm = this;

                PassifLibraryRuntime.InitLibrary();
            }
            else
            {
                Destroy(this.gameObject);
            }
        }

        public GameObject GetPlayer()
        {
            return player;
        }

        /// <summary>
        /// Returns null when there is no current room or the room has no enemy manager.
        /// </summary>
        public MonsterRoomManager GetCurrentMonsterManager()
        {
            if (currentRoom != null && currentRoom.enemyManager != null)
                return currentRoom.enemyManager;
            return null;
        }

        // Use this for initialization
        void Start()
        {
            // lc has to be found before GenerateLevel, which returns null without it. After that,
            // nextLevel is generated so that ProgressLevel can promote it to current and generate
            // the next one.
            video.Prepare();
            //Debug
            DorviLix.Logger.Formatter = new FormatterCustom();
            DorviLix.Logger.minimumLevel = LogLevel.DEBUG;

            if (randomSeed != 0)
                UnityEngine.Random.InitState(randomSeed);
            else
            { 
                randomSeed = UnityEngine.Random.Range(int.MaxValue, int.MinValue);
                UnityEngine.Random.InitState(randomSeed);
            }

            // The seed is logged in both branches, so a random run can be replayed by setting
            // randomSeed to the logged value.
            DorviLix.Logger.D("Seed : {0}", randomSeed);

            lc = GameObject.Find("LevelContainer").GetComponent<LevelContainer>();

            PassifUtility.Init();
            HUDManager.Init();
            MinimapManager.Init();
            SoundLibraryRuntime.InitLibrary();

            currentLevel = null;

            loadedRooms = new List<RoomManager>();
            nextLevel = GenerateLevel();

            ProgressLevel();

            //Notif timer HUD
            NotificationCenter.Instance.PostNotification(this, "OnStartTimer");

            #region LinkAudio
            // Both tracks start together and loop, with the battle track at volume 0, so a
            // crossfade only changes volumes and the two stay in step.
            bgmCalm = gameObject.AddComponent<AudioSource>();
            bgmCalm.clip = SoundLibraryRuntime.GetSound("OSTCalme").asset;
            bgmCalm.volume = 1;
            bgmCalm.loop = true;
            bgmCalm.Play();

            bgmBattle = gameObject.AddComponent<AudioSource>();
            bgmBattle.clip = SoundLibraryRuntime.GetSound("OSTBattle").asset;
            bgmBattle.volume = 0;
            bgmBattle.loop = true;
            bgmBattle.Play();

            #endregion
        }

        /// <summary>
        /// The fade restarts only when the state actually changes; repeated calls with the same
        /// value leave a running fade alone.
        /// </summary>
        public void SwitchBGM(bool battle)
        {
            if (isBattle != battle)
            {
                isBattle = battle;
                soundLerp = 1f;
            }
        }

        #region Level Management

        /// <summary>
        /// Returns null when ld or lc is missing.
        /// </summary>
        private Level GenerateLevel()
        {
            Level lvl = null;
            if (ld != null && lc != null)
                lvl = LevelGenerator.GenerateLevel(ld);
            return lvl;
        }

        /// <summary>
        /// The old current level is kept in toDelete, nextLevel becomes current and is
        /// instantiated, and a new next level is generated at once. nextLevel must be non-null when
        /// this is called.
        /// </summary>
        public void ProgressLevel()
        {
            levelIndex++;

            if (levelIndex != 1)
                NotificationCenter.Instance.PostNotification(this, "ScoreEvent", SCORE_EVENT.NEXT_LEVEL);

            toDelete = currentLevel;

            currentLevel = nextLevel;
            currentLevel.InstantiateRuntimeLevel();
            //Nouveau level
            nextLevel = GenerateLevel();

            StartLevel();
        }

        /// <summary>
        /// The player goes to the starting room manager's position offset by (-10, 1, -2). A
        /// manager at (100, 0, 50) puts the player at (90, 1, 48), whether the player is spawned
        /// new or moved.
        /// </summary>
        private void StartLevel()
        {
            NotificationCenter.Instance.PostNotification(this, "OnGameEvent", new object[] { "Level " + levelIndex,  null});
            Room r = currentLevel.GetStartingRoom();

            if (player == null)
            {
                player = GameObject.Instantiate(Resources.Load("Player") as GameObject, r.linkedRM.transform.position + Vector3.up * 1f + Vector3.left * 10 + Vector3.back * 2, Quaternion.identity);
                GameObject.DontDestroyOnLoad(player);
            }
            else
            {
                player.transform.position = r.linkedRM.transform.position + Vector3.up * 1f + Vector3.left * 10 + Vector3.back * 2;
            }
            // On later levels, life and armor come from the saved statics and the change handlers
            // run with true.
            if (levelIndex != 1)
            {
                Player_Move p = GetPlayer().GetComponent<Player_Move>();
                p.life = savedLife;
                p.armor = savedArmor;
                p.OnlifeChanged(true);
                p.OnArmorChanged(true);
                // The new HUD also gets the kept gold (a pick-up of no coin posts it) and magazine.
                p.GetComponent<PlayerPickUps>().PickUp(LootType.COIN, 0);
                Primary_Weapon w = p.GetComponentInChildren<Weapon_base>().Primary_weap;
                NotificationCenter.Instance.PostNotification(this, "OnReloadFinished", new object[] { (int)w.ActualAmmo, w.AmmoPerMagazine });
            }
            // With loadedRooms cleared, UpdateCurrentRoom makes the start room current and
            // triggers it with the player.
            loadedRooms.Clear();
            UpdateCurrentRoom(r.linkedRM);
        }
        #endregion

        // Update is called once per frame
        void Update()
        {
            AniUtil.Update(Time.deltaTime);

            //Si jamais le player n'est pas set, on le found sur la scene courrante 
            if (player == null)
            {
                // Picks up a Player_Move already in the scene when no player has been spawned or
                // assigned.
                Player_Move p = GameObject.FindObjectOfType<Player_Move>();
                if (p != null)
                    player = p.gameObject;
            }

            // The track for the new state gets 1 - sineIn(soundLerp) and the other gets
            // sineIn(soundLerp), so the two volumes always add up to 1 while soundLerp falls from
            // 1 toward 0.
            if (soundLerp > 0)
            {
                if(!isBattle)
                {
                    bgmCalm.volume = 1 - Ease.sineIn(soundLerp);
                    bgmBattle.volume = Ease.sineIn(soundLerp);
                }
                else
                {
                    bgmCalm.volume = Ease.sineIn(soundLerp);
                    bgmBattle.volume = 1 - Ease.sineIn(soundLerp);
                }

                soundLerp -= Time.deltaTime;
            }
        }

        /// <summary>
        /// Spanning-tree segments from LevelGenerator are drawn shifted 500 units along x, and the
        /// player is marked with a blue sphere of radius 5.
        /// </summary>
        void OnDrawGizmos()
        {
            if (LevelGenerator.m_spanningTree != null)
            {
                foreach (Delaunay.Geo.LineSegment seg in LevelGenerator.m_spanningTree)
                {
                    Gizmos.DrawLine(new Vector2(500, 0) + (Vector2)seg.p0, new Vector2(500, 0) + (Vector2)seg.p1);
                }
            }

            Gizmos.color = Color.blue;
            if (player != null)
            {
                Gizmos.DrawSphere(player.transform.position, 5);
            }
        }

        #region Audio
        /// <summary>
        /// Plays at the world origin on a temporary object that removes itself.
        /// </summary>
        public void PlayFeedback(string name)
        {
            PlaySoundAtPosition(name, Vector3.zero);
        }

        /// <summary>
        /// The SoundPlayer is added to target with autodestruction off, so when it finishes only
        /// the player component and its AudioSource are removed, not target. A volume or pitch of
        /// -1 means the asset's own value.
        /// </summary>
        public AudioSource PlaySoundOnTarget(string name, GameObject target, float volume = -1, float pitch = -1)
        {
            SoundPlayer s = target.AddComponent<SoundPlayer>();
            s.FeedAudio(name, false, volume, pitch);
            return s.source;
        }

        /// <summary>
        /// A temporary GameObject holds the sound and is destroyed as a whole after the clip ends;
        /// -1 again means the asset's value.
        /// </summary>
        public AudioSource PlaySoundAtPosition(string name, Vector3 position, float volume = -1, float pitch = -1)
        {
            GameObject go = new GameObject("tmpAudioSource");
            go.transform.position = position;
            SoundPlayer s = go.AddComponent<SoundPlayer>();
            s.autodestruction = true;
            s.FeedAudio(name, true, volume, pitch);
            return s.source;
        }
        #endregion

        public Level GetLevel()
        {
            return this.currentLevel;
        }

        /// <summary>
        /// Null and the room that is already current are ignored. Otherwise the old room loses
        /// isCurrent, the new one is activated, announced with OnRoomChange and then triggered with
        /// the player, in that order.
        /// </summary>
        public void UpdateCurrentRoom(RoomManager newRoom)
        {
            if (currentRoom != newRoom && newRoom != null)
            {
                if(currentRoom != null)
                    currentRoom.isCurrent = false;
                currentRoom = newRoom;
                currentRoom.ActiveRoom(true);
                NotificationCenter.Instance.PostNotification(this, "OnRoomChange", currentRoom);
                currentRoom.TriggerRoom(player);
            }
        }

        /// <summary>
        /// Closes the DorviLix logger when the application exits.
        /// </summary>
        public void OnApplicationQuit()
        {
            DorviLix.Logger.Close();
        }
    }
}
