using System;
using System.IO;
using System.Linq;
using Obtavik;
using UnityEngine;
using Xunit;

public class PlayerTests
{
	static void Log (string s) { File.AppendAllText ("/tmp/pj/log.txt", s + "\n"); }
	static void Key (KeyCode k, int frames = 1) { Host.Press (k); Host.Step (frames); Host.Release (k); Host.Step (); }
	static string Sounds () { return string.Join (",", UnityEngine.Object.FindObjectsOfType<AudioSource> ().Where (a => a.isPlaying && a.clip != null).Select (a => a.clip.name)); }

	[Fact]
	public void Explore ()
	{
		Play.ToLevel ();
		var p = GameManager.player;
		var pm = p.GetComponent<Player_Move> ();
		var rb = p.GetComponent<Rigidbody> ();
		var cam = Camera.main;
		Host.Step (50);
		Log ("sounds " + Sounds ());
		Log ("start " + p.transform.position + " cam " + cam.transform.position + " fw " + p.transform.forward);
		for (int i = 0; i < 10; i++) { Host.MoveMouse (30, 0); Host.Step (); }
		Log ("yaw " + p.transform.eulerAngles + " cam " + cam.transform.eulerAngles + " fw " + p.transform.forward);
		for (int i = 0; i < 40; i++) { Host.MoveMouse (0, 30); Host.Step (); }
		Log ("pitch " + cam.transform.localEulerAngles + " " + cam.GetComponent<Camera_Move> ().CurrentRot);
		for (int i = 0; i < 20; i++) { Host.MoveMouse (0, -30); Host.Step (); }
		Log ("pitch " + cam.transform.localEulerAngles + " " + cam.GetComponent<Camera_Move> ().CurrentRot);
		Vector3 a = p.transform.position;
		Key (KeyCode.LeftShift);
		for (int i = 0; i < 30; i++) { Host.Step (); if (i % 5 == 0) Log ("dash " + p.transform.position + " v " + rb.velocity + " cd " + pm.GetCurrentDashCooldown); }
		Key (KeyCode.LeftShift);
		Host.Step (5);
		Log ("dash again " + p.transform.position + " v " + rb.velocity);
		Host.Step (50);
		Key (KeyCode.LeftShift);
		Host.Step (5);
		Log ("dash after cd " + p.transform.position + " v " + rb.velocity);
		Host.Step (50);
		Host.Press (KeyCode.LeftControl);
		Host.Step (40);
		Log ("crouch cam " + (cam.transform.position - p.transform.position) + " cap " + p.GetComponent<CapsuleCollider> ().height);
		Host.Release (KeyCode.LeftControl);
		Host.Step (40);
		Log ("stand cam " + (cam.transform.position - p.transform.position) + " cap " + p.GetComponent<CapsuleCollider> ().height + " " + pm.StatePlayer.activeState.Method.Name);
		Key (KeyCode.T);
		Log ("torch " + pm.torchLight.activeSelf);
		Key (KeyCode.A);
		Log ("sounds " + Sounds ());
		Key (KeyCode.N);
		Log ("errors " + Host.Errors.Count);
		foreach (var e in Host.Errors) Log (e.ToString ());
	}
}
