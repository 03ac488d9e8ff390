using UnityEngine;

/// <summary>
/// The only constructor is private and the update does nothing.
/// </summary>
public class BulletCreate : State {

	private BulletCreate(Monster m)
	{
	}
	// Update is called once per frame
	public override void OnUpdate()
	{
	}
}
