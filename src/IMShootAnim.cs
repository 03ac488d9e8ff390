/*
 * Callbacks for shooting animation phases: reload, wind-up, OnRafaleWait and their beginnings.
 */
using UnityEngine;

public interface IMShootAnim
{
	void OnReload();
	void OnRafaleWait();
	void OnWindUp();
	void OnBeginReload();
	void OnBeginRafaleWait();
}
