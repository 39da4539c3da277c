/*
 * Keeps a list of audio sources and plays or stops one by its position, or mutes or sets the
 * volume of all of them at once.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The audio sources of an object, played by index.
/// </summary>
public class AudioList : MonoBehaviour
{
    public List<AudioSource> Sources = new List<AudioSource>();

    /// <summary>
    /// An index outside Sources throws ArgumentOutOfRangeException.
    /// </summary>
    public void Play(int index)
    {
        Sources[index].Play();
    }

    public void Stop(int index)
    {
        Sources[index].Stop();
    }

    public void ToggleAllMute(bool mute)
    {
        foreach (AudioSource source in Sources)
        {
            source.mute = mute;
        }
    }

    public void SetAllVolume(float volume)
    {
        foreach (AudioSource source in Sources)
        {
            source.volume = volume;
        }
    }
}
