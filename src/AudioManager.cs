using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; the last AudioManager to wake is the one used.
    /// </summary>
    public static AudioManager Instance;

    [Header("Musique")]
    public AudioSource BGMSource;
    public AudioSource parcIntroSource;
    public AudioSource parcLoopSource;

    [Header("Sons")]
    public AudioSource SoundSource;

    [Header("Ambiances")]
    public AudioSource AmbiantSource;
    public AudioSource[] AdditionalAmbiantSources;

    // Facteur appliqué au volume de la musique (fondus, événements de volume des chapitres).
    [HideInInspector]
    public float fadeFactor = 1f;
    // Plus de voix jusqu'au prochain chapitre (tag ink "novoice").
    [HideInInspector]
    public bool muteVoice = false;

    // Un fondu en cours par source.
    private Dictionary<AudioSource, Coroutine> fadeRoutines = new Dictionary<AudioSource, Coroutine>();

    private void Awake()
    {
        Instance = this;
    }

    private float MusicVolume
    {
        // The player's music volume; the music's and the ambiences' volumes are always this times
        // a factor.
        get { return OptionMenu.Instance.gameData.musicVolume; }
    }

    #region Volumes
    // A chapter's event changes the music's level (a part of the player's volume), smoothly.
    public void EventChangeVolume(float newVolume)
    {
        CancelFade(BGMSource);
        fadeRoutines[BGMSource] = StartCoroutine(FadeRoutine(BGMSource, fadeFactor, FactorFor(newVolume), false));
    }

    // Same as EventChangeVolume, at once.
    public void HardFixVolume(float newVolume)
    {
        CancelFade(BGMSource);
        fadeFactor = FactorFor(newVolume);
        BGMSource.volume = MusicVolume * fadeFactor;
    }

    private float FactorFor(float volume)
    {
        // Turns a level into a part of the player's volume: music at 0.8 and an event asking 0.4
        // gives 0.5. A music volume of 0 gives 1, which avoids dividing by zero; the result is
        // silent either way.
        return MusicVolume > 0f ? Mathf.Clamp01(volume / MusicVolume) : 1f;
    }
    #endregion

    #region Musique
    public void PlayMusic(AudioClip clip)
    {
        CancelFade(BGMSource);
        // The factor and volume are reset even when the same clip is already playing; only the
        // restart is skipped.
        fadeFactor = 1f;
        BGMSource.volume = MusicVolume;
        if (BGMSource.clip == clip && BGMSource.isPlaying)
        {
            return;
        }
        BGMSource.clip = clip;
        BGMSource.Play();
    }

    public void StopMusic()
    {
        CancelFade(BGMSource);
        BGMSource.Stop();
    }
    #endregion

    #region Sons
    public void PlaySound(AudioClip clip)
    {
        if (clip == null)
        {
            return;
        }
        SoundSource.volume = OptionMenu.Instance.gameData.soundEffectVolume;
        SoundSource.PlayOneShot(clip);
    }

    public void PlayVoice(AudioClip[] voiceClips)
    {
        if (!muteVoice)
        {
            PlaySound(PickRandomSound(voiceClips));
        }
    }

    public AudioClip PickRandomSound(AudioClip[] clips)
    {
        // The upper bound is exclusive for ints, so any index can come out; an empty array throws.
        return clips[Random.Range(0, clips.Length)];
    }

    // Sound effects and ambiences; the music stays (it is faded out by the callers).
    public void StopAllSounds()
    {
        SoundSource.Stop();
        StopAmbiant();
        for (int i = 0; i < AdditionalAmbiantSources.Length; i++)
        {
            StopAdditionalAmbiant(i);
        }
    }
    #endregion

    #region Ambiances
    public void PlayAmbiant(AudioClip clip)
    {
        PlayLooped(AmbiantSource, clip);
    }

    public void StopAmbiant()
    {
        CancelFade(AmbiantSource);
        AmbiantSource.Stop();
    }

    public void PlayAdditionalAmbiant(int id, AudioClip clip)
    {
        PlayLooped(AdditionalAmbiantSources[id], clip);
    }

    public void StopAdditionalAmbiant(int id)
    {
        CancelFade(AdditionalAmbiantSources[id]);
        AdditionalAmbiantSources[id].Stop();
    }

    private void PlayLooped(AudioSource source, AudioClip clip)
    {
        CancelFade(source);
        source.clip = clip;
        // Ambiences follow the music's volume and its current fade factor.
        source.volume = MusicVolume * fadeFactor;
        source.Play();
    }
    #endregion

    #region Fondus
    public void FadeIn(AudioSource source)
    {
        CancelFade(source);
        // Starts from silence without calling Play; the source must already be playing to be
        // heard.
        fadeRoutines[source] = StartCoroutine(FadeRoutine(source, 0f, 1f, false));
    }

    public void FadeOut(AudioSource source)
    {
        CancelFade(source);
        // A source that is not playing only loses its fade.
        if (source.isPlaying)
        {
            fadeRoutines[source] = StartCoroutine(FadeRoutine(source, fadeFactor, 0f, true));
        }
    }

    // Stops every fade and gives the music its full volume back.
    public void CancelFadeRoutine()
    {
        foreach (Coroutine routine in fadeRoutines.Values)
        {
            StopCoroutine(routine);
        }
        fadeRoutines.Clear();
        fadeFactor = 1f;
        OptionMenu.Instance.SetVolume();
    }

    private void CancelFade(AudioSource source)
    {
        Coroutine routine;
        if (fadeRoutines.Remove(source, out routine))
        {
            StopCoroutine(routine);
        }
    }

    // Le temps réel : un fondu se termine même quand le jeu est en pause.
    private IEnumerator FadeRoutine(AudioSource source, float from, float to, bool stopAtEnd)
    {
        float duration = OptionMenu.Instance.baseSettings.musicFadingTime;
        // A duration of 0 or less skips the loop and sets the end volume at once.
        for (float time = 0f; time < duration; time += Time.unscaledDeltaTime)
        {
            SetFadeVolume(source, Mathf.Lerp(from, to, time / duration));
            yield return null;
        }
        SetFadeVolume(source, to);

        if (stopAtEnd)
        {
            source.Stop();
            // prête pour la prochaine musique
            SetFadeVolume(source, 1f);
        }
    }

    // Only the music's own fades change its factor; another source keeps its level to itself.
    private void SetFadeVolume(AudioSource source, float factor)
    {
        if (source == BGMSource)
        {
            fadeFactor = factor;
        }
        source.volume = MusicVolume * factor;
    }
    #endregion
}
