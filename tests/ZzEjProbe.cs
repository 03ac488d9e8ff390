using System.IO;
using System.Linq;
using Obtavik;
using UnityEngine;
using Xunit;
public class ZzEjProbe
{
	[Fact]
	public void Probe ()
	{
		Play.ToLevel ();
		RoomManager room = GameObject.Find ("LevelContainer").GetComponentsInChildren<RoomManager> (true).First (r => r.name == "ControlRoom");
		room.ActiveRoom (true);
		GameManager.player.transform.position = room.transform.position + Vector3.up;
		Host.Step (2);
		SwitchEvent sw = room.GetComponentInChildren<SwitchEvent> ();
		var m = sw.monsterSpawner [0].GetComponent<Monster> ();
		sw.LaunchEvent ();
		string s = "";
		for (int i = 0; i < 6; i++) { Host.Step (20); s += m.transform.position + " mouv " + m.mouvState + " att " + m.attackState + " brain " + (m.GetType ().GetField ("brain", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public)?.GetValue (m) as System.Delegate)?.Method.Name + " doors " + string.Join (",", room.portes.Select (d => d.locked)) + " cleared " + room.cleared + "\n"; }
		var te = GameObject.Find ("LevelContainer").GetComponentsInChildren<RoomManager> (true).First (r => r.name == "NestRoom");
		File.WriteAllText ("/tmp/ej/probe.txt", s + string.Join ("\n", Host.Errors));
	}
}
