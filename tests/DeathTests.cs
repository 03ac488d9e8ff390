using System;
using System.IO;
using System.Linq;
using Obtavik;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DeathTests
{
	static void Log (string s) { File.AppendAllText ("/tmp/mj/log.txt", s + "\n"); }
	static RoomManager Room (string name) { return GameObject.Find ("LevelContainer").GetComponentsInChildren<RoomManager> (true).First (r => r.name == name); }

	[Fact]
	public void Explore ()
	{
		Play.ToLevel ();
		var p = GameManager.player;
		var pm = p.GetComponent<Player_Move> ();
		var room = Room ("CrabRoom");
		room.ActiveRoom (true);
		p.transform.position = room.transform.position + new Vector3 (0, 1, -4);
		pm.armor = 12;
		pm.life = 15;
		string last = "";
		for (int i = 0; i < 600 && !pm.IsDeath (); i++) {
			Host.Step ();
			string sc = string.Join ("|", World.Screen ()) + " life " + pm.life + " armor " + pm.armor + " sw " + Camera.main.GetComponent<Shockwave> ().IsPlaying;
			if (sc != last) Log (i + " " + sc);
			last = sc;
		}
		Host.Step (30);
		Log ("dead " + pm.IsDeath () + " screen " + string.Join ("|", World.Screen ()));
		foreach (var m in room.GetComponentsInChildren<Monster> ())
			Log ("   " + m.name + " mouv " + m.mouvState + " att " + m.attackState);
		foreach (var im in UnityEngine.Object.FindObjectsOfType<Image> ().Where (x => x.name.Contains ("it") || x.enabled)) Log ("img " + im.name + " " + im.enabled + " rot " + im.transform.eulerAngles);
		foreach (var e in Host.Errors) Log (e.ToString ());
	}
}
