/*
 * A ScriptableObject asset that holds the list of SoundAsset entries; the constructor creates an
 * empty list so lib is never null on a new asset.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundAssetsReference : ScriptableObject
{
    public List<SoundAsset> lib;

    public SoundAssetsReference()
    {
        lib = new List<SoundAsset>();
    }
}
