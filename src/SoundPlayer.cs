/*
 * Plays one named sound from SoundLibraryRuntime through an AudioSource it adds itself, then
 * schedules its own removal for when the clip ends. autodestruction decides whether Delete
 * destroys the whole GameObject or only this component and its source.
 */
using UnityEngine;

public class SoundPlayer : MonoBehaviour
{
    public AudioSource source;
    bool played = false;
    public bool autodestruction;

    public void Awake()
    {
        source = gameObject.AddComponent<AudioSource>();
        // A new source is created in Awake, so each SoundPlayer owns exactly one AudioSource.
        source.spatialize = true;
    }

    public void FeedAudio(string name, bool autoDestruction, float volume = -1, float pitch = -1)
    {
        autodestruction = autoDestruction;
        SoundAsset s = SoundLibraryRuntime.GetSound(name);
        // An unknown name removes the player at once and plays nothing.
        if (s == null)
        {
            Delete();
            return;
        }
        // -1 means the asset's default, so volume -1 on an asset stored at 0.8 plays at 0.8.
        source.volume = (volume == -1) ? s.volume : volume;
        source.pitch = (pitch == -1) ? s.pitch : pitch;
        source.clip = s.asset;
        source.Play();
        played = true;
        
        // After the clip length at the source's pitch, Delete either removes the whole object or
        // only this player and its source.
        Invoke("Delete", s.asset.length / Mathf.Abs(source.pitch));
    }

    /// <summary>
    /// The autodestruction flag set by FeedAudio picks between destroying the host object and
    /// removing only this component and its source.
    /// </summary>
    public void Delete()
    {
        if(autodestruction)
            Destroy(this.gameObject);
        else
        {
            Destroy(source);
            Destroy(this);
        }


    }
}
