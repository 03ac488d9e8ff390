/*
 * InitLibrary loads a sound list from Resources and must run first; GetSound returns the first
 * asset named exactly as asked, or logs and returns null.
 */
using UnityEngine;

public static class SoundLibraryRuntime
{
	static SoundAssetsReference library;
	public static bool InitLibrary()
	{
		library = Resources.Load ("SOUND_ASSETS_LIBRARY") as SoundAssetsReference;
		return library != null;
	}

	public static SoundAsset GetSound(string name)
	{
		foreach (SoundAsset sa in library.lib)
		{
			if (sa.name.Equals (name))
			{
				return sa;
			}
		}

		Debug.Log(name + " SOUND NOT FOUND!");

		return null;
	}
}
