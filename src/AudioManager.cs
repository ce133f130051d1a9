/*
 * Plays music, sound effects, customer voice lines and tutorial narration through one AudioManager
 * that other scripts reach through its static instance. Effects are chosen at random among the
 * inspector entries that share a type or a name. They play either on the first idle pooled source
 * or on a source the caller passes in. Customer lines and recordings are looked up by list
 * position.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake so that other scripts can use it from their own Start methods; if a second
    /// AudioManager wakes, it replaces the first.
    /// </summary>
    public static AudioManager inst;

    [SerializeField]
    public AudioSource backgroundMusicAudioSource;
    [SerializeField]
    public List <AudioSource> SFXAudioSources = new List<AudioSource>();

    [SerializeField]
    private List <SFX> allSoundEffects = new List<SFX>();

    [SerializeField]
    public List<CustomerSFX> customerSoundEffects = new List<CustomerSFX>();

    [SerializeField]
    public List<TutorialRecording> tutorialRecording = new List<TutorialRecording>();

    void Awake()
    {
        inst = this;
    }

    void Start()
    {
        backgroundMusicAudioSource.loop = true;
        backgroundMusicAudioSource.Play();

        // Pooled effect sources are forced not to loop, so a source that finishes becomes idle and
        // can be picked again by PlaySound.
        foreach(AudioSource audio in SFXAudioSources)
        {
            audio.loop = false;
        }
    }

    /// <summary>
    /// Takes the first idle pooled source and falls back to the first one when all are busy, which
    /// layers the new clip on top through PlayOneShot. It needs at least one pooled source, or the
    /// fallback index throws. If no entry matches the type, nothing plays.
    /// </summary>
    public void PlaySound(SFX.SFXType soundToPlay)
    {
        bool anySourceFound = false;
        AudioSource sourceToPlayFrom = null;
        foreach (AudioSource source in SFXAudioSources)
        {
            if(!source.isPlaying)
            {
                sourceToPlayFrom = source;
                anySourceFound = true;
                break;
            }
        }
        if(!anySourceFound)
        {
            sourceToPlayFrom = SFXAudioSources[0];
        }

        List <SFX> possibleSounds = new List<SFX>();
        foreach (SFX sfx in allSoundEffects)
        {
            if(sfx.soundType == soundToPlay)
            {
                possibleSounds.Add(sfx);
            }
        }

        if(possibleSounds.Count > 0)
        {
            // Random.Range with int bounds excludes the upper one, so three matching entries give
            // an index from 0 to 2.
            sourceToPlayFrom.PlayOneShot(possibleSounds[Random.Range(0, possibleSounds.Count)].soundClip);
        }
    }


    /// <summary>
    /// Works like the type-based overload but matches the entry's name exactly, so letter case
    /// matters.
    /// </summary>
    public void PlaySound(string soundToPlay)
    {
        bool anySourceFound = false;
        AudioSource sourceToPlayFrom = null;
        foreach (AudioSource source in SFXAudioSources)
        {
            if (!source.isPlaying)
            {
                sourceToPlayFrom = source;
                anySourceFound = true;
                break;
            }
        }
        if (!anySourceFound)
        {
            sourceToPlayFrom = SFXAudioSources[0];
        }

        List<SFX> possibleSounds = new List<SFX>();
        foreach (SFX sfx in allSoundEffects)
        {
            if (sfx.name == soundToPlay)
            {
                possibleSounds.Add(sfx);
            }
        }

        if (possibleSounds.Count > 0)
        {
            sourceToPlayFrom.PlayOneShot(possibleSounds[Random.Range(0, possibleSounds.Count)].soundClip);
        }
    }

    /// <summary>
    /// Skips the pool and plays on the caller's source, for example one attached to a particular
    /// object.
    /// </summary>
    public void PlaySound(SFX.SFXType soundToPlay, AudioSource sourceToPlayFrom)
    {

        List<SFX> possibleSounds = new List<SFX>();
        foreach (SFX sfx in allSoundEffects)
        {
            if (sfx.soundType == soundToPlay)
            {
                possibleSounds.Add(sfx);
            }
        }

        if (possibleSounds.Count > 0)
        {
            sourceToPlayFrom.PlayOneShot(possibleSounds[Random.Range(0, possibleSounds.Count)].soundClip);
        }
    }

    public void PlaySound(string soundToPlay, AudioSource sourceToPlayFrom)
    {
        List<SFX> possibleSounds = new List<SFX>();
        foreach (SFX sfx in allSoundEffects)
        {
            if (sfx.name == soundToPlay)
            {
                possibleSounds.Add(sfx);
            }
        }

        if (possibleSounds.Count > 0)
        {
            sourceToPlayFrom.PlayOneShot(possibleSounds[Random.Range(0, possibleSounds.Count)].soundClip);
        }
    }

    /// <summary>
    /// customerVoice is a position in customerSoundEffects, not the id field, and say must be one
    /// of the five lowercase words in the switch.
    /// </summary>
    public void PlayCustomerSound(int customerVoice, AudioSource audioSource, string say)
    {
        AudioClip sound = null;
        switch (say)
        {
            case "hello":
                sound = customerSoundEffects[customerVoice].hello;
                break;
            case "good":
                sound = customerSoundEffects[customerVoice].good;
                break;
            case "okay":
                sound = customerSoundEffects[customerVoice].okay;
                break;
            case "bad":
                sound = customerSoundEffects[customerVoice].bad;
                break;
            case "angry":
                sound = customerSoundEffects[customerVoice].angry;
                break;
        }
        audioSource.PlayOneShot(sound);
    }

    public void playRecording(int recording, AudioSource audioSource)
    {
        // Stopping first cuts off whatever this source was playing, so two narration paragraphs
        // never overlap.
        audioSource.Stop();
        audioSource.PlayOneShot(tutorialRecording[recording].paragraph);
    }
}

[System.Serializable]
public class SFX
{
    public string name;
    public SFXType soundType;
    public AudioClip soundClip;

    public enum SFXType
    {
        PickupIngredient,
        PlaceIngredient,
        GiveBurger,
        BurgerComplete,
        CustomerHello,
        CustomerGood,
        CustomerOkay,
        CustomerBad,
        CustomerAngry,
        Pop,
        Squirt
    }
}

[System.Serializable]
public class CustomerSFX
{
    public int id;
    public AudioClip hello;
    public AudioClip good;
    public AudioClip okay;
    public AudioClip bad;
    public AudioClip angry;
}

[System.Serializable]
public class TutorialRecording
{
    public int id;
    public AudioClip paragraph;
}
