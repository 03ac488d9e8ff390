using UnityEngine;

//les brains determine les états suivants (la plupart du temps)
public abstract class State
{
	protected ptrFct brain;
	//La variable action, permet de definir un etat que l'on a mis en pause avec les brain
	//Exemple dans DropBombState: dans les brain on a les états fall et dropBomb mais pas d'etat intermediaire
	//Donc a l'etat de FallingDecision on met un prédront du lancé de la bombe
	protected State action;
	protected Monster monster;

	public State()
	{
		action = null;
		brain = null;
	}

	/// <summary>
	/// Quits the current sub-state before replacing it; the old brain is simply overwritten.
	/// </summary>
	public void SetState(State newState, ptrFct transition)
	{
		if (action != null)
			action.OnQuit();

		action = newState;
		brain = transition;
	}

	public virtual void OnInit()
	{
	}
	/// <summary>
	/// brain runs first, then the nested action. A brain that calls SetState takes effect within
	/// the same update.
	/// </summary>
	public virtual void OnUpdate()
	{
		if (brain != null)
			brain();

		if (action != null)
			action.OnUpdate();


	}

	public virtual void OnQuit()
	{

	}



	public virtual void OnCollisionEnter(Collision coll)
	{

	}

	public virtual void OnCollisionStay(Collision coll)
	{

	}


	public virtual void OnCollisionExit(Collision coll)
	{

	}

	public virtual void OnTriggerEnter(Collider coll)
	{

	}

	public virtual void OnTriggerStay(Collider coll)
	{

	}

	public virtual void OnTriggerExit(Collider coll)
	{

	}

	public virtual void AddForce(Vector3 force, ForceMode forceMode)
	{
		monster.rb.AddForce(force, forceMode);
	}

	public virtual void OnTakeDamage(float _fDamage, Living _calledBy = null, Impact_Info? impactInfo = null)
	{

	}

	/// <summary>
	/// Debug, en faite comment afichier le nom d'un state?
	/// </summary>
	/// <returns></returns>
	public override string ToString()
	{
		if (brain != null)
		{
			return brain.Method.ToString();
		}
		return base.ToString();
	}
	/// <summary>
	/// Follows the action chain down to the innermost active state.
	/// </summary>
	public State GetCurSubState() {
		State s = this;
		if (s != null) {
			while(s.action != null) {
				s = s.action;
			}
		}
		return s;
	}
	public virtual void DrawGizmos() { }
}
