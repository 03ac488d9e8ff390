/*
 * A serializable sound entry: a clip, its lookup name and the default volume and pitch that
 * SoundPlayer uses when a caller passes -1.
 */
using System;
using UnityEngine;

[Serializable]
public class SoundAsset
{
    public AudioClip asset;
    public string name;
    public float volume;
    public float pitch;

    public SoundAsset(AudioClip _asset, string _name, float _volume, float _pitch)
    {
        this.asset = _asset;
        this.name = _name;
        this.volume = _volume;
        this.pitch = _pitch;
    }
}
