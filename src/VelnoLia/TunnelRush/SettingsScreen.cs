/*
 * Runs the settings menu: volume, difficulty and a reset-progress confirmation. OnBeforeOpen links
 * the child VolumeButton back to this screen and finds the confirm dialog; the saved linear volume
 * is then pushed through the button, which hands it back here to convert to decibels for the mixer
 * and to save. Difficulty cycles through three levels shown by name, and the confirm dialog fades
 * and slides in and out with tweens.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;
using VelnoLia.SimpleTween;

namespace VelnoLia.TunnelRush
{
    public class SettingsScreen : GUIScreen
    {
        public AudioMixer audioMixer = null;

        RectTransform confirmDialog;
        CanvasGroup confirmCG;
        
        public override void OnBeforeOpen()
        {
            // VolumeButton.SetVolume calls back into settings, so this link must exist before any
            // volume is set; passing true also finds the button when inactive.
            GetComponentInChildren<VolumeButton>(true).settings = this;

            confirmDialog = transform.Find("ConfirmDialog").GetComponent<RectTransform>();
            confirmCG = confirmDialog.GetComponent<CanvasGroup>();
            Invoke("SetInitialAudioVol", 0.01f); // set initial vol after a frame so audiomixer has been updated
            base.OnBeforeOpen();
        }

        protected override void OnOpenStarted(TransitionDirection direction)
        {
            Debug.Log("Settings Screen");
            SetInitialAudioVol();
            UpdateDifficultyText();
            confirmDialog.gameObject.SetActive(false);
            base.OnOpenStarted(direction);
        }

        void SetInitialAudioVol()
        {
            // gah, can't do this in Start() since we need the audiomixer to be fully set up...
            float vol = PlayerPrefs.GetFloat("AudioVol", 0.7f);
            GetComponentInChildren<VolumeButton>(true).SetVolume(vol);
        }

        public void ApplyAudioVolume(float v)
        {
            // The mixer gets decibels while PlayerPrefs keeps the linear value, which
            // SetInitialAudioVol reads back with 0.7 as the default.
            float db = LinearToDb(v);
            Debug.Log("Setting Audio Vol " + v + " : " + db);
            audioMixer.SetFloat("AudioVol", db);

            PlayerPrefs.SetFloat("AudioVol", v);
        }

        public static float DbToLinear(float db)
        {
            // Inverse of LinearToDb: 3 raised to db/20.
            return Mathf.Pow(3f, db/20f);
        }
        
        public static float LinearToDb(float v)
        {
            // Levels at or below 0.01 map to -80; otherwise 20 times log base 3, so 0.7 gives
            // about -6.5 and 1 gives 0.
            if (v > 0.01f)
                return 20f * Mathf.Log(v, 3f);
            else
                return -80f;
        }

        public void OnDifficultyPressed()
        {
            // Cycles 0, 1, 2, 0; the name array below has one entry per level.
            GameManager.Difficulty = (GameManager.Difficulty+1)%3;
            UpdateDifficultyText();
        }

        void UpdateDifficultyText()
        {
            string[] diffstr = new string[] { "gentle", "normal", "hardcore" };
            transform.Find("Panel/DifficultyButton/Difficulty").GetComponent<Text>().text
                = diffstr[GameManager.Difficulty];
        }

        public void ResetProgress()
        {
            GameManager.RecordDistance = 0f;
            GameManager.RecordGemCount = 0;
            // Besides the records, the saved Speed preference is set back to 1.
            PlayerPrefs.SetFloat("Speed", 1f);
            CloseConfirmDialog();
        }

        public void OpenConfirmDialog()
        {
            SoundManager.PlayOneShot("ButtonPress");

            confirmDialog.gameObject.SetActive(true);
            confirmCG.alpha = 0;
            // Fades alpha from 0 to 1 over 0.3 s while sliding the dialog 50 units down from its
            // anchor.
            SimpleTweener.PropertyTween(() => 0f,
                i => {
                    confirmCG.alpha = i;
					confirmDialog.anchoredPosition = -50f * i * Vector2.up;
				}, 1f, 0.3f);
        }

        public void CloseConfirmDialog()
        {
            SoundManager.PlayOneShot("ButtonPress");
            
            // Plays the open animation in reverse and deactivates the dialog only once the tween
            // completes.
            SimpleTweener.PropertyTween(() => 1f,
                i =>
                {
                    confirmCG.alpha = i;
					confirmDialog.anchoredPosition = -50f * i * Vector2.up;
				}, 0f, 0.3f)
                .OnCompleted(() => confirmDialog.gameObject.SetActive(false));
        }
        
        public void GoBack()
        {
            SoundManager.PlayOneShot("ButtonPress");
            MenuControl.CloseMenu(null);
        }
    }
}
