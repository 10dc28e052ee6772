using VelnoLia.SimpleTween;
using UnityEngine;

namespace VelnoLia.TunnelRush
{
    /// <summary>
    /// Pickup that plays a sound, spawns particles, adds to the run's gem count and pulses the HUD
    /// counter.
    /// </summary>
    public class Gem : Interactable
    {
        public AudioClip sfx;

        protected override void Apply()
        {
            Debug.Log("Collected Gem");
            //Play our Gem pick-up sound effect
            SoundManager.PlayOneShot(sfx);

            //Spawn the collect particles at the gem's position
            GameObject go = Instantiate(GameManager.LevelManager.gemCollectParticles, transform.position, Quaternion.identity);

            // Particle object is removed after 2 seconds so repeated pickups don't accumulate
            // objects.
            Destroy(go, 2);

            GameManager.Instance.GemCount++;

            // The cast gives null if the "HUD" screen isn't a HUD, and the next line would then
            // throw.
            HUD hud = MenuControl.GetScreen("HUD") as HUD;
			
            hud.PulseGem();
        }
    }
}
