// Stand-in for the AudioManager asset: sounds by name over AudioSource; the clips are placeholders.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Sound
{
    public AudioSource source;

    public bool playing
    {
        get { return source.isPlaying; }
        set { if (value) source.Play(); else source.Pause(); }
    }

    // Back to the start of the clip.
    public void Reset() { }
}

public class AudioManager
{
    static AudioManager main;
    public static AudioManager Main { get { return main ?? (main = new AudioManager()); } }

    readonly List<Sound> sounds = new List<Sound>();

    public Sound NewSound(string name, bool loop = false)
    {
        var sound = Create(name, loop);
        sounds.Add(sound);
        return sound;
    }

    static Sound Create(string name, bool loop)
    {
        return new Sound { source = new AudioSource { clip = new AudioClip { name = name }, loop = loop } };
    }

    public Sound PlayNewSound(string name, bool loop = false, bool interrupts = false, Action<Sound> callback = null)
    {
        if (string.IsNullOrEmpty(name)) return null;
        var sound = Create(name, loop);
        sound.playing = true;
        return sound;
    }

    public Sound GetSound(Sound sound)
    {
        return sound != null && sounds.Contains(sound) ? sound : null;
    }
}
