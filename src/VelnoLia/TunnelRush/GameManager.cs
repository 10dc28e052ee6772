/*
 * Central game controller: a single scene instance reached through static members, holding the
 * game state, the player and level references, and the screen-fade overlay. It moves between
 * menus, play, pause and death by opening named menus, switching music and low-pass filtering, and
 * fading the overlay. Actions such as StartLevel and GoToMenus are deferred until a fade to black
 * finishes. Records, difficulty and counters are kept in PlayerPrefs, and Update tracks the
 * distance record during play, announcing the first time it is beaten in a run.
 */
using System;
using VelnoLia.SimpleTween;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace VelnoLia.TunnelRush
{
    public class GameManager : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake; the static accessors read through it, so they work only after this object
        /// has woken.
        /// </summary>
        private static GameManager instance;
        public enum GameState
        {
            InMenus,
            Playing,
            Paused,
            Dead
        }

        public static PlayerControl Player
        {
            get
            {
                return instance ? instance.player : null;
            }
        }

        public static LevelManager LevelManager
        {
            get
            {
                return instance ? instance.level : null;
            }
        }

        public static GameState CurrentState
        {
            get
            {
                return instance.currentState;
            }
        }

        private GameState currentState;

        private PlayerControl player;
        private LevelManager level;

        private InfoPopup infoPopup;

        //Used for screenfading
        private CanvasGroup screenFade;
        /// <summary>
        /// Running overlay tween, kept so a new fade can cancel it; it is reset to null when a
        /// tween completes.
        /// </summary>
        private SimpleTween.Tween curScreenFadeTween = null;

        //The total number of gems collected in the level
        public int GemCount { get; set; }

        /// <summary>
        /// Record distance at the start of the run. Update compares against it, so the popup fires
        /// once per run even though RecordDistance keeps rising.
        /// </summary>
        private float lastRecord = 0;
        private bool announcedRecord = false;


        public static int RecordGemCount {
            get {
                return PlayerPrefs.GetInt("RecordGemCount", 0);
            }
            set {
                PlayerPrefs.SetInt("RecordGemCount", value);
            }
        }

        public static float RecordDistance {
            get {
                return PlayerPrefs.GetFloat("RecordDistance", 0);
            }
            set {
                PlayerPrefs.SetFloat("RecordDistance", value);
            }
        }

        public static int Difficulty {
            get {
                return PlayerPrefs.GetInt("Difficulty", 1);
            }

            set {
                // Out-of-range values are clamped, so setting 5 stores 2; the getter defaults to 1
                // when unset.
                PlayerPrefs.SetInt("Difficulty", Mathf.Clamp(value, 0, 2));
            }
        }


        public static GameManager Instance {
            get {
                return instance;
            }
        }

		private int initVersion;

        void Awake ()
        {
            instance = this;

            // The first launch stores 3, and later launches read back the stored value, which
            // names the analytics event.
            if (PlayerPrefs.HasKey("InitVersion"))
            {
                initVersion = PlayerPrefs.GetInt("InitVersion");
            }
            else
            {
                initVersion = 3;
                PlayerPrefs.SetInt("InitVersion", initVersion);
            }

			Analytics.CustomEvent("InitVersion" + initVersion);

            // initialise references
            player = FindObjectOfType<PlayerControl>();
            level = FindObjectOfType<LevelManager>();
        }

        void Start()
        {
            screenFade = GameObject.Find("ScreenFade").GetComponent<CanvasGroup>();
            infoPopup = FindObjectOfType<InfoPopup>();
            // The overlay starts opaque, so ScreenFade(1f) in GoToMenus reveals the scene over one
            // second.
            screenFade.alpha = 1;

            GoToMenus();
        }

        // Reset the level and show the main menu
        void GoToMenus()
        {
            MenuControl.OpenMenu("MainMenu");

            level.Reset ();

            currentState = GameState.InMenus;
            SimpleTweener.Add (() => {
                SoundManager.PlayMusic("IntroLoop");
            }, 0.5f);
            ScreenFade(1f);
        }


        // Used to switch to the Playing state
        void StartLevel()
        {
            player.Reset();
            lastRecord = RecordDistance;
            GemCount = 0;
			// With no record yet, the announcement is pre-marked as done, so a first run never
			// shows NEW RECORD.
			announcedRecord = false;
			if (lastRecord == 0) {
				announcedRecord = true;
			}
            level.StartNewRun();
            currentState = GameState.Playing;

            MenuControl.OpenMenu("HUD");

			SoundManager.PlayMusic(UnityEngine.Random.value >= 0.5f ? "GameLoop2" : "GameLoop1");

			ScreenFade(0.4f);
        }

		public void ContinueWithAdvert()
		{
			// Nothing changes on failure. On success the player is boosted, the ad counter is
			// incremented and play resumes with the HUD.
			AdmobScript.ShowRewardedAd((success) => {
				if (success) {
					player.ApplyBoost();

					int adCount = PlayerPrefs.GetInt("Info.Count", 0);
					adCount ++;

					PlayerPrefs.SetInt("Info.Count", adCount);

					MenuControl.CloseMenu(null);
					MenuControl.OpenMenu("HUD");

					SoundManager.StopLowPassFilter();

					currentState = GameState.Playing;
				}
			});
		}


        private void CompleteDeath()
        {
			int deathCount = PlayerPrefs.GetInt("Info.Deaths", 0);

			deathCount ++;

			PlayerPrefs.SetInt("Info.Deaths", deathCount);

			// Offers a revive only when an ad can be shown; otherwise it goes straight to the
			// restart menu.
			if(AdmobScript.IsAnyAdReady()) {
				MenuControl.OpenMenu("ReviveScreen");
			}
			else
			{
				MenuControl.OpenMenu("RestartMenu");
			}
        }

        public void OnShowMainMenu()
        {
			SoundManager.PlayOneShot("ButtonPress");
			SoundManager.StartLowPassFilter(0.2f);

			if (CurrentState == GameState.Paused)
			{
				ResumeGame();
			}

			MenuControl.CloseAll();

            // Setting Paused stops the record tracking in Update and the HUD text refresh while
            // the fade to black runs; GoToMenus then sets InMenus.
            currentState = GameState.Paused;

            ScreenFade(0.8f, () => {
                    GoToMenus();
            });
        }
        public void OnStartGamePressed()
        {
			SoundManager.PlayOneShot("ButtonPress");
			SoundManager.StartLowPassFilter(0.2f);

			Debug.Log("Start Game");

			if (CurrentState == GameState.Paused)
			{
				Debug.Log("Resuming");
				ResumeGame();
			}

			MenuControl.CloseAll();

			currentState = GameState.Paused;

			ScreenFade(0.8f, () => {

				StartLevel();
			});

        }

		public void OnShowSettings()
        {
			SoundManager.PlayOneShot("ButtonPress");
			MenuControl.OpenMenu("SettingsScreen");
        }

		public void EndRun()
        {
			if (level.TotalDistance > RecordDistance)
			{
				RecordDistance = level.TotalDistance;
			}
			if (GemCount > RecordGemCount)
			{
				RecordGemCount = GemCount;
			}

			currentState = GameState.Dead;
			MenuControl.CloseAll();
			SoundManager.StartLowPassFilter(0.2f);

			// Forces the overlay opaque and fades it out over two seconds as the death menu opens.
			RevealScreen(2f);
			CompleteDeath();
        }


		public void PauseGame()
        {

			// Only a running game can pause, so repeated calls or calls from menus do nothing.
			if (currentState != GameState.Playing)
				return;

			Time.timeScale = 0;

            currentState = GameState.Paused;

			SoundManager.PlayOneShot("Pause");
			SoundManager.StartLowPassFilter(0.5f);

			MenuControl.OpenMenu("PauseMenu");
			AdmobScript.ShowAdAfterDelay(0.3f);
        }

		public void ResumeGame()
        {
            Time.timeScale = 1;

            currentState = GameState.Playing;

            SoundManager.PlayOneShot("Pause");
			SoundManager.StopLowPassFilter();

			MenuControl.CloseMenu(null);

		}

		public static void KillPlayer()
		{
			instance.EndRun();
			AdmobScript.ShowAdAfterDelay(0.5f);
		}

		public static void ShowInfoPopup(string message)
		{
			instance.infoPopup.ShowMessage(message, 2f, 0.3f);
		}

        // Used to control screen fading on gameplay transitions

		public static void RevealScreen(float speed = 0.5f)
        {
			Instance.screenFade.gameObject.SetActive(true);
			Instance.screenFade.alpha = 1;

			Instance.ScreenFade(speed);
        }

        /// <summary>
        /// Fades to black: cancels any running fade, starts from alpha 0 and tweens to 1 over time
        /// seconds. It then runs onCompletedCB and leaves the overlay covering the screen.
        /// </summary>
        private void ScreenFade(float time, SimpleTween.Callback onCompletedCB)
        {
			SimpleTweener.Cancel (curScreenFadeTween);

			screenFade.gameObject.SetActive (true);
			screenFade.alpha = 0;
			
			curScreenFadeTween = SimpleTweener.PropertyTween (() => screenFade.alpha, 
			                                        (x) => screenFade.alpha = x, 
			                                        1, 
			                                        time)
				.OnCompleted(() => {
				curScreenFadeTween = null;

					if(onCompletedCB != null)
						onCompletedCB();

			});
		}

		/// <summary>
		/// Fades from black: tweens alpha from its current value to 0 and deactivates the overlay
		/// when done. An inactive overlay is left alone.
		/// </summary>
		private void ScreenFade(float time)
        {
            if (curScreenFadeTween != null)
            {
				// The running tween's Callback is read before cancelling and then invoked
				// directly, so cutting the tween short does not skip it.
				SimpleTween.Callback cb = curScreenFadeTween.Callback;
				SimpleTweener.Cancel(curScreenFadeTween);
				curScreenFadeTween = null;
				
				if(cb != null)
					cb();
            }

            if (screenFade.gameObject.activeSelf)
            {
                curScreenFadeTween = SimpleTweener.PropertyTween(() => screenFade.alpha, 
                                                       (x) => screenFade.alpha = x, 0, time)
                    .OnCompleted(() => {
                    curScreenFadeTween = null;

                    screenFade.gameObject.SetActive(false);
                });
            }
        }

        void Update()
        {
            if (currentState == GameState.Playing)
            {
                if (level.TotalDistance > lastRecord)
                {
                    if (!announcedRecord)
                    {
                        ShowInfoPopup("NEW RECORD!");

                        announcedRecord = true;
                    }

                    // Written every frame the record is exceeded, so the saved best grows with the
                    // run. For example, a 120 m record is announced at 120.1 m and then tracks the
                    // distance.
                    RecordDistance = level.TotalDistance;
                }
            }
        }
    }
}
