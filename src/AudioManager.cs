using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    private static AudioManager instance;

    public static AudioManager Instance
    {
        get { return instance; }
    }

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
        if (instance != null && instance != this)
        {
            Destroy(this.gameObject);
            return;
        }
        instance = this;
    }

    #region Volumes
    private float MusicVolume
    {
        get
        {
            if (OptionMenu.Instance == null || OptionMenu.Instance.gameData == null)
            {
                return 1f;
            }
            return OptionMenu.Instance.gameData.musicVolume;
        }
    }

    private float SoundVolume
    {
        get
        {
            if (OptionMenu.Instance == null || OptionMenu.Instance.gameData == null)
            {
                return 1f;
            }
            return OptionMenu.Instance.gameData.soundEffectVolume;
        }
    }

    private float FadingTime
    {
        get
        {
            if (OptionMenu.Instance == null || OptionMenu.Instance.baseSettings == null)
            {
                return 1f;
            }
            return OptionMenu.Instance.baseSettings.musicFadingTime;
        }
    }

    // Every source that plays at the music volume (all of them but the sound effects).
    private IEnumerable<AudioSource> MusicSources()
    {
        if (BGMSource != null) yield return BGMSource;
        if (parcIntroSource != null) yield return parcIntroSource;
        if (parcLoopSource != null) yield return parcLoopSource;
        if (AmbiantSource != null) yield return AmbiantSource;
        if (AdditionalAmbiantSources != null)
        {
            foreach (AudioSource source in AdditionalAmbiantSources)
            {
                if (source != null) yield return source;
            }
        }
    }

    private void ApplyMusicVolume()
    {
        foreach (AudioSource source in MusicSources())
        {
            source.volume = MusicVolume * fadeFactor;
        }
    }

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
        BGMSource.volume = newVolume;
    }

    private float FactorFor(float volume)
    {
        if (MusicVolume <= 0f)
        {
            return 1f;
        }
        return Mathf.Clamp01(volume / MusicVolume);
    }
    #endregion

    #region Musique
    public void PlayMusic(AudioClip clip)
    {
        CancelFade(BGMSource);
        fadeFactor = 1f;

        if (clip == null)
        {
            BGMSource.Stop();
            return;
        }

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
        if (clip == null || SoundSource == null)
        {
            return;
        }
        SoundSource.volume = SoundVolume;
        SoundSource.PlayOneShot(clip);
    }

    public void PlayVoice(AudioClip[] voiceClips)
    {
        if (muteVoice)
        {
            return;
        }
        PlaySound(PickRandomSound(voiceClips));
    }

    public AudioClip PickRandomSound(AudioClip[] clips)
    {
        if (clips == null || clips.Length == 0)
        {
            return null;
        }
        return clips[Random.Range(0, clips.Length)];
    }

    // Sound effects and ambiences; the music stays (it is faded out by the callers).
    public void StopAllSounds()
    {
        if (SoundSource != null)
        {
            SoundSource.Stop();
        }
        StopAmbiant();
        if (AdditionalAmbiantSources != null)
        {
            for (int i = 0; i < AdditionalAmbiantSources.Length; i++)
            {
                StopAdditionalAmbiant(i);
            }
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
        if (AmbiantSource == null)
        {
            return;
        }
        CancelFade(AmbiantSource);
        AmbiantSource.Stop();
    }

    public void PlayAdditionalAmbiant(int id, AudioClip clip)
    {
        if (AdditionalAmbiantSources == null || id < 0 || id >= AdditionalAmbiantSources.Length)
        {
            Debug.LogError("No additional ambiant source " + id);
            return;
        }
        PlayLooped(AdditionalAmbiantSources[id], clip);
    }

    public void StopAdditionalAmbiant(int id)
    {
        if (AdditionalAmbiantSources == null || id < 0 || id >= AdditionalAmbiantSources.Length)
        {
            return;
        }
        CancelFade(AdditionalAmbiantSources[id]);
        AdditionalAmbiantSources[id].Stop();
    }

    private void PlayLooped(AudioSource source, AudioClip clip)
    {
        CancelFade(source);
        source.Stop();
        if (clip == null)
        {
            return;
        }
        source.clip = clip;
        source.loop = true;
        source.volume = MusicVolume * fadeFactor;
        source.Play();
    }
    #endregion

    #region Fondus
    public void FadeIn(AudioSource source)
    {
        if (source == null)
        {
            return;
        }
        CancelFade(source);
        if (!source.isPlaying && source.clip != null)
        {
            source.Play();
        }
        fadeRoutines[source] = StartCoroutine(FadeRoutine(source, 0f, 1f, false));
    }

    public void FadeOut(AudioSource source)
    {
        if (source == null)
        {
            return;
        }
        CancelFade(source);
        if (!source.isPlaying)
        {
            return;
        }
        fadeRoutines[source] = StartCoroutine(FadeRoutine(source, fadeFactor, 0f, true));
    }

    // Stops every fade and gives the music its full volume back.
    public void CancelFadeRoutine()
    {
        foreach (Coroutine routine in fadeRoutines.Values)
        {
            if (routine != null)
            {
                StopCoroutine(routine);
            }
        }
        fadeRoutines.Clear();
        fadeFactor = 1f;
        ApplyMusicVolume();
    }

    private void CancelFade(AudioSource source)
    {
        if (source == null)
        {
            return;
        }
        Coroutine routine;
        if (fadeRoutines.TryGetValue(source, out routine))
        {
            if (routine != null)
            {
                StopCoroutine(routine);
            }
            fadeRoutines.Remove(source);
        }
    }

    // Le temps réel : un fondu se termine même quand le jeu est en pause.
    private IEnumerator FadeRoutine(AudioSource source, float from, float to, bool stopAtEnd)
    {
        float duration = FadingTime;
        float time = 0f;
        fadeFactor = from;
        source.volume = MusicVolume * fadeFactor;

        while (time < duration)
        {
            yield return null;
            time += Time.unscaledDeltaTime;
            fadeFactor = Mathf.Lerp(from, to, Mathf.Clamp01(time / duration));
            source.volume = MusicVolume * fadeFactor;
        }

        fadeFactor = to;
        source.volume = MusicVolume * fadeFactor;
        fadeRoutines.Remove(source);

        if (stopAtEnd)
        {
            source.Stop();
            // prête pour la prochaine musique
            fadeFactor = 1f;
            source.volume = MusicVolume;
        }
    }
    #endregion
}
