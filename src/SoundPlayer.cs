/*
 * Plays randomized sound effects, grouped by category. On Start, every container assigned in the
 * inspector has its active AudioSources (on itself and its children) collected into one array per
 * category, and then the game-start sound plays. The public helpers turn ammo names, player hits
 * and destroyed hostile projectiles into a SoundType and a pitch. PlaySound applies an optional
 * chance roll and selects the category array, and Play picks one random source from that array.
 * The arrays stay null until Start has run, so sounds can only be played after that.
 */
using UnityEngine;
using System.Collections;

public class SoundPlayer : MonoBehaviour
{
    /// <summary>
    /// Each container's AudioSources form one sound category. Every container must be assigned,
    /// because Start reads all fifteen of them.
    /// </summary>
    public GameObject BrushHitContainer;
    public GameObject BrushShootContainer;
    public GameObject BrushQuoteContainer;

    public GameObject PaintHitContainer;
    public GameObject PaintShootContainer;
    public GameObject PaintQuoteContainer;

    public GameObject PaletteHitContainer;
    public GameObject PaletteShootContainer;
    public GameObject PaletteQuoteContainer;

    public GameObject DiscoveredContainer;
    public GameObject GameOverMusicContainer;
    public GameObject GameStartedContainer;
    public GameObject HostileProjectileDestroyedContainer;
    public GameObject HostileProjectileDestroyedSoundContainer;
    public GameObject RossHitsHimselfContainer;

    /// <summary>
    /// Per-category source arrays, filled once in Start and read by PlaySound through Play.
    /// </summary>
    private AudioSource[] BrushHit;
    private AudioSource[] BrushShoot;
    private AudioSource[] BrushQuote;

    private AudioSource[] PaintHit;
    private AudioSource[] PaintShoot;
    private AudioSource[] PaintQuote;

    private AudioSource[] PaletteHit;
    private AudioSource[] PaletteShoot;
    private AudioSource[] PaletteQuote;

    private AudioSource[] Discovered;
    private AudioSource[] GameOverMusic;
    private AudioSource[] GameStarted;
    private AudioSource[] HostileProjectileDestroyed;
    private AudioSource[] HostileProjectileDestroyedSound;
    private AudioSource[] RossHitsHimself;

    /// <summary>
    /// Each value selects exactly one of the source arrays in PlaySound's switch.
    /// </summary>
    public enum SoundType
    {
        BrushHit,
        BrushShoot,
        BrushQuote,
        PaintHit,
        PaintShoot,
        PaintQuote,
        PaletteHit,
        PaletteShoot,
        PaletteQuote,
        Discovered,
        GameOverMusic,
        GameStarted,
        HostileProjectileDestroyed,
        RossHitsHimself,
        HostileProjectileDestroyedSound
    }

    // Start is called before the first frame update
    void Start()
    {
        // By default GetComponentsInChildren returns only active components, so sources on
        // inactive children are not included. Play needs at least one source in any array it
        // receives.
        BrushHit = BrushHitContainer.GetComponentsInChildren<AudioSource>();
        BrushShoot = BrushShootContainer.GetComponentsInChildren<AudioSource>();
        BrushQuote = BrushQuoteContainer.GetComponentsInChildren<AudioSource>();

        PaintHit = PaintHitContainer.GetComponentsInChildren<AudioSource>();
        PaintShoot = PaintShootContainer.GetComponentsInChildren<AudioSource>();
        PaintQuote = PaintQuoteContainer.GetComponentsInChildren<AudioSource>();

        PaletteHit = PaletteHitContainer.GetComponentsInChildren<AudioSource>();
        PaletteShoot = PaletteShootContainer.GetComponentsInChildren<AudioSource>();
        PaletteQuote = PaletteQuoteContainer.GetComponentsInChildren<AudioSource>();

        Discovered = DiscoveredContainer.GetComponentsInChildren<AudioSource>();
        GameOverMusic = GameOverMusicContainer.GetComponentsInChildren<AudioSource>();
        GameStarted = GameStartedContainer.GetComponentsInChildren<AudioSource>();
        HostileProjectileDestroyed = HostileProjectileDestroyedContainer.GetComponentsInChildren<AudioSource>();
        RossHitsHimself = RossHitsHimselfContainer.GetComponentsInChildren<AudioSource>();
        HostileProjectileDestroyedSound = HostileProjectileDestroyedSoundContainer.GetComponentsInChildren<AudioSource>();

        // This runs only after all fifteen arrays are filled, because PlaySound reads them.
        PlaySound(SoundType.GameStarted);
    }

    /// <summary>
    /// As an IEnumerator, this does nothing unless it is run with StartCoroutine. WaitForSeconds
    /// uses scaled time, so a time scale of zero holds the sound back.
    /// </summary>
    public IEnumerator PlaySoundWithDelay(float delay, SoundType sound, float chance = 1, float pitch = 1)
    {
        yield return new WaitForSeconds(delay);
        PlaySound(sound, chance, pitch);
    }

    public void PlayPlayerHitSound()
    {
        // The float form of Random.Range gives a pitch from 0.5 to 2.5, so repeated hits sound
        // different from each other.
        PlaySound(SoundType.RossHitsHimself, 1, UnityEngine.Random.Range(0.5f, 2.5f));
    }

    public void PlayHostileProjectileDestroyedSound()
    {
        PlaySound(SoundType.HostileProjectileDestroyedSound, 1, UnityEngine.Random.Range(0.5f, 2.5f));
    }

    /// <summary>
    /// Each recognised name plays its shoot sound at a random pitch, plus a quote gated by chance
    /// at pitch 1. Any other name plays nothing. For example, "Meteor" gives the quote about three
    /// shots in ten.
    /// </summary>
    public void PlayAmmoSound(string ammoName)
    {
        switch(ammoName)
        {
            case "Color":
                PlaySound(SoundType.PaintShoot, 1, UnityEngine.Random.Range(0.5f, 2.5f));
                PlaySound(SoundType.PaintQuote, 0.1f);
                break;
            case "Lightning":
                PlaySound(SoundType.BrushShoot, 1, UnityEngine.Random.Range(0.5f, 2.5f));
                PlaySound(SoundType.BrushQuote, 0.2f);
                break;
            case "Meteor":
                PlaySound(SoundType.PaletteShoot, 1, UnityEngine.Random.Range(0.5f, 2.5f));
                PlaySound(SoundType.PaletteQuote, 0.3f);
                break;
        }    
    }
    
    /// <summary>
    /// The names carry the "(Clone)" suffix that Unity adds to instantiated objects. Here a spawned
    /// projectile's own name is matched, while PlayAmmoSound takes the bare name.
    /// </summary>
    public void PlayAmmoHitSound(string ammoName)
    {
        switch(ammoName)
        {
            case "Color(Clone)":
                PlaySound(SoundType.PaintHit, 1, UnityEngine.Random.Range(0.5f, 2.5f));
                break;
            case "Lightning(Clone)":
                PlaySound(SoundType.BrushHit, 1, UnityEngine.Random.Range(0.5f, 2.5f));
                break;
            case "Meteor(Clone)":
                PlaySound(SoundType.PaletteHit, 1, UnityEngine.Random.Range(0.5f, 2.5f));
                break;
        }        
    }

    public void PlaySound(SoundType sound, float chance = 1, float pitch = 1)
    {
        // A chance of 1 or more skips the roll entirely. Otherwise a roll above chance cancels the
        // sound. With chance 0.2, a roll of 0.5 returns early and a roll of 0.15 plays. A negative
        // chance never plays.
        if (chance < 1 && UnityEngine.Random.Range(0f, 1f) > chance)
        {
            return;
        }

        // A value with no matching case falls through and plays nothing.
        switch(sound)
        {
            case SoundType.BrushHit:
                Play(BrushHit, pitch);
                break;
            case SoundType.BrushShoot:
                Play(BrushShoot, pitch);
                break;
            case SoundType.BrushQuote:
                Play(BrushQuote, pitch);
                break;
            case SoundType.PaintHit:
                Play(PaintHit, pitch);
                break;
            case SoundType.PaintShoot:
                Play(PaintShoot, pitch);
                break;
            case SoundType.PaintQuote:
                Play(PaintQuote, pitch);
                break;
            case SoundType.PaletteHit:
                Play(PaletteHit, pitch);
                break;
            case SoundType.PaletteShoot:
                Play(PaletteShoot, pitch);
                break;
            case SoundType.PaletteQuote:
                Play(PaletteQuote, pitch);
                break;
            case SoundType.Discovered:
                Play(Discovered, pitch);
                break;
            case SoundType.GameOverMusic:
                Play(GameOverMusic, pitch);
                break;
            case SoundType.GameStarted:
                Play(GameStarted, pitch);
                break;
            case SoundType.HostileProjectileDestroyed:
                Play(HostileProjectileDestroyed, pitch);
                break;
            case SoundType.RossHitsHimself:
                Play(RossHitsHimself, pitch);
                break;
            case SoundType.HostileProjectileDestroyedSound:
                Play(HostileProjectileDestroyedSound, pitch);
                break;
        }
    }

    void Play(AudioSource[] sounds, float pitch)
    {
        // The int form of Random.Range excludes its maximum, so with three sources the index is 0,
        // 1 or 2. An empty array has no valid index.
        int index = Random.Range(0, sounds.Length);
        // A busy source drops the request; it does not restart or try another source. Rapid calls
        // can therefore play nothing even when other sources in the category are idle.
        if (sounds[index].isPlaying)
            return;

        // Pitch stays on the source after this play, so it is set on every call and no earlier
        // random pitch carries over.
        sounds[index].pitch = pitch;
        sounds[index].Play();
    }
}
