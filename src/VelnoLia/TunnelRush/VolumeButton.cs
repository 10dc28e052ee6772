/*
 * Steps the volume through as many levels as there are sprites: each click advances the index,
 * wrapping to zero, and SetVolume picks the matching sprite and applies the volume through the
 * linked SettingsScreen.
 */
using UnityEngine;
using UnityEngine.UI;

namespace VelnoLia.TunnelRush
{
    public class VolumeButton : MonoBehaviour
    {
        public SettingsScreen settings {get;set;}

        public Sprite[] sprites = null;

        int index;

        void Awake()
        {
            GetComponent<Button>().onClick.AddListener(OnClick);
        }

        public void SetVolume(float vol)
        {
            // With 4 sprites, 0.7 picks floor(2.8) = 2, and volume 1 gives 4, clamped to 3.
            index = Mathf.Clamp(Mathf.FloorToInt(vol * sprites.Length), 0, sprites.Length - 1);
            var im = transform.Find("Image").GetComponent<Image>();
            im.sprite = sprites[index];
            settings.ApplyAudioVolume(vol);
        }

        void OnClick()
        {
            index = (index + 1) % sprites.Length;
            
            // Spreads levels evenly from 0 to 1: with 4 sprites, index 1 gives 1/3, which maps
            // back to sprite 1.
            float vol = (float)index / (sprites.Length-1);
            
            SetVolume(vol);
        }
    }
}
