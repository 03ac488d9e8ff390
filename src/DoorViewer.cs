/*
 * Lazily creates one shared camera that films a door through its activeViewer component. FilmDoor
 * builds it on first use, then shows and relinks it; StopFilming unlinks and hides it, and does
 * nothing before the first FilmDoor.
 */
using UnityEngine;


public static class DoorViewer
{
    static Camera camera = null;

	public static void FilmDoor(Obtavik.Door d)
	{
		if(camera == null)
		{
			var go = new GameObject("CameraDoorViewer", typeof(activeViewer));
			camera = go.AddComponent<Camera>();
			camera.clearFlags = CameraClearFlags.Depth;
			camera.depth = -1000;

		}

		camera.gameObject.SetActive(true);
		camera.gameObject.GetComponent<activeViewer>().Link(d);
	}

	public static void StopFilming()
	{
		if(camera != null)
		{
			camera.gameObject.GetComponent<activeViewer>().Stop();
			camera.gameObject.SetActive(false);
		}
	}
}
