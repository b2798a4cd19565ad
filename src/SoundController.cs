/*
 * Plays named sound effects and music from clip tables filled in the inspector, and keeps their
 * volumes in step with settings stored in PlayerPrefs. Static wrappers forward to Instance, which
 * survives scene loads, and every source that plays is remembered in a sound or music list. Each
 * frame, Update compares cached volumes with the static ones and rescales the remembered sources,
 * holding music at zero while AudioChecker reports music playing. The IsVolume switch loads saved
 * volumes or sets both to zero, and the volume setters ignore changes while it is off.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundController : MonoBehaviour
{
    public SoundLink[] sounds;
    public SoundLink[] musics;

    public AudioSource soundSource;
    public AudioSource musicSource;

    private static float soundVolume = 1f;
    private static float musicVolume = 1f;

    private float _musicVol;
    private float _soundVol;

    private List<AudioSource> soundList = new List<AudioSource>();
    private List<AudioSource> musicList = new List<AudioSource>();

    private static bool isVolume;

    public static SoundController Instance
    {
        get; private set;
    }

    public static float SoundVolume
    {
        get { return soundVolume; }
        // A value is saved only while volume is on, so a level set while muted is dropped, not
        // stored for later.
        set { if (!IsVolume) { return; } soundVolume = value; PlayerPrefs.SetFloat("MineTo.SoundVolume", soundVolume); }
    }
    public static float MusicVolume
    {
        get { return musicVolume; }
        set { if (!IsVolume) { return; } musicVolume = value; PlayerPrefs.SetFloat("MineTo.MusicVolume", musicVolume); }
    }

    public static bool IsVolume
    {
        get { return isVolume; }
        set
        {
            // Turning volume on reloads the saved levels, defaulting to 1. Turning it off zeroes
            // only the live levels, so the saved ones come back on the next enable.
            isVolume = value;
            if (isVolume)
            {
                soundVolume = PlayerPrefs.GetFloat("MineTo.SoundVolume", 1f);
                musicVolume = PlayerPrefs.GetFloat("MineTo.MusicVolume", 1f);
            }
            else
            {
                soundVolume = musicVolume = 0f;
            }
            PlayerPrefs.SetInt("MineTo.IsVolume", isVolume ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    void Awake()
    {
        // The saved switch is applied first so the cached copies below start equal to the live
        // volumes, and Update does no rescaling until a level changes.
        IsVolume = PlayerPrefs.GetInt("MineTo.IsVolume", 1) == 1;
        _musicVol = musicVolume;
        _soundVol = soundVolume;
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public static void PlaySound(string name, AudioSource source = null)
    {
        if (Instance != null)
        {
            Instance.PlaySoundControl(name, source);
        }
    }

    public static void PlayMusic(string name, AudioSource source = null)
    {
        if (Instance != null)
        {
            Instance.PlayMusicControl(name, source);
        }
    }

    private void PlaySoundControl(string name, AudioSource source = null)
    {
        SoundLink link = GetSoundLink(name, sounds);
        if (link == null) { return; }
        if (source == null) { source = soundSource; }
        source.clip = link.sound;
        // The effective volume is the global level times the clip's own factor: 0.5 × 0.8 = 0.4.
        source.volume = soundVolume * link.volume;
        source.Play();
        AddSource(source, soundList);
    }

    private void PlayMusicControl(string name, AudioSource source = null)
    {

        SoundLink link = GetSoundLink(name, musics);
        if (link == null) { return; }
        if (source == null) { source = musicSource; }
        source.clip = link.sound;
        source.volume = musicVolume * link.volume;
        source.Play();
        AddSource(source, musicList);
    }

    private SoundLink GetSoundLink(string name, SoundLink[] links)
    {
        for (int i = 0; i < links.Length; i++)
        {
            if (links[i].name.Equals(name))
            {
                return links[i];
            }
        }

        return null;
    }

    private SoundLink GetSoundLink(AudioClip clip, SoundLink[] links)
    {
        for (int i = 0; i < links.Length; i++)
        {
            if (links[i].sound == clip)
            {
                return links[i];
            }
        }

        return null;
    }

    void AddSource(AudioSource source, List<AudioSource> list)
    {
        // Each source is listed once. A destroyed source compares equal to null, so its slot is
        // reused before the list grows.
        if (list.Contains(source)) { return; }
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] == null) { list[i] = source; return; }
        }

        list.Add(source);
    }

    private void ChangeVolume(float vol, List<AudioSource> list, SoundLink[] links)
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] != null)
            {
                // The clip's factor is found by clip reference in the same table it was played
                // from, then multiplied by the new global level.
                list[i].volume = vol * GetSoundLink(list[i].clip, links).volume;
            }
        }
    }

    void Update()
    {
        if (Camera.main != null) { transform.position = Camera.main.transform.position; }
        bool isMusicPlaying = AudioChecker.IsMusicPlaying();

        // While other music plays, music is forced to 0 every frame. Once it stops, the cache
        // differs from musicVolume, so the next frame restores the saved level.
        if (_musicVol != musicVolume || isMusicPlaying)
        {
            _musicVol = isMusicPlaying ? 0 : musicVolume;
            ChangeVolume(_musicVol, musicList, musics);
        }

        if (_soundVol != soundVolume)
        {
            _soundVol = soundVolume;
            ChangeVolume(_soundVol, soundList, sounds);
        }
    }

    public static void ButtonClick()
    {
        if (Instance != null)
        {
            // Looks up a child named "Button" that must carry an AudioSource; PlaySoundWithSource
            // and StopSource look up children by name in the same way.
            Instance.PlaySoundControl("Button", Instance.transform.Find("Button").GetComponent<AudioSource>());
        }
    }

    public static void PlaySoundWithSource(string clipname, string sourcename)
    {
        if (Instance != null)
        {
            Instance.PlaySoundControl(clipname, Instance.transform.Find(sourcename).GetComponent<AudioSource>());
        }
    }

    public static void StopGameSounds()
    {
        if (Instance != null)
        {
            Instance.GameSoundsControl(true);
        }
    }

    public static void PlayGameSounds()
    {
        if (Instance != null)
        {
            Instance.GameSoundsControl(false);
        }
    }

    public static void PlayGameMusic()
    {
        if (Instance != null && !Instance.musicSource.isPlaying)
        {
            Instance.PlayMusicControl("Background");
        }
    }

    public static void StopSource(string name)
    {
        if (Instance != null)
        {
            Instance.transform.Find(name).GetComponent<AudioSource>().Stop();
        }
    }

    void GameSoundsControl(bool isStop)
    {
        // The button source is left out, so clicks stay audible while game sounds are muted.
        AudioSource source = transform.Find("Button").GetComponent<AudioSource>();
        for (int i = 0; i < soundList.Count; i++)
        {
            if (soundList[i] != null && soundList[i] != source)
            {
                soundList[i].mute = isStop;
            }
        }
    }

    void GameMusicControl(bool isStop)
    {
        for (int i = 0; i < musicList.Count; i++)
        {
            if (musicList[i] != null)
            {
                musicList[i].mute = isStop;
            }
        }
    }

    public static void MuteMusic(bool isMute)
    {
        if (Instance != null)
        {
            Instance.GameMusicControl(isMute);
        }
    }

    /// <summary>
    /// Inspector entry pairing a lookup name with a clip and a per-clip volume factor that defaults
    /// to 1.
    /// </summary>
    [System.Serializable]
    public class SoundLink
    {
        public string name;
        public AudioClip sound;
        public float volume = 1f;
    }
}
