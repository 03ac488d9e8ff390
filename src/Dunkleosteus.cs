/*
 * A charging monster driven by a chain of brain states that share one timer. Reset and each
 * finished rush pick an aim toward the player, randomly turned about the up axis by
 * MonsterPhysics.RandVecRotAxis with angleError. Turning swings toward that aim, WindUp waits for
 * the Attack clip, StartRush launches, and OnRush keeps the charge going for 3.5 seconds before
 * looping back to Turning. Collisions damage the player once per rush, push other Living objects,
 * and bounce the velocity off the contact normal.
 */
using UnityEngine;

public class Dunkleosteus : Monster
{

	public float angleError;
	public float timeBeetweenCharge = 1.3f;
		
	public float rushForce = 30;
	private Vector3 velSave;
	private Quaternion rotSave;
	private Vector3 directionChoosen;


	private bool hasDoneDamage;
	private float impulseSave;


	public float TimeBeetweenCharge
	{
		get{ return timeBeetweenCharge; }
		set{ timeBeetweenCharge = value; }
	}

	public float RushForce
	{
		get{ return rushForce; }
		set{ rushForce = value; }
	}

	public float AngleError
	{
		get{ return angleError; }
		set{ angleError = value; }
	}

	public override void SpotPlayer(bool warnedByFriends)
	{
		base.SpotPlayer(warnedByFriends);
		Obtavik.GameManager.gm.PlaySoundOnTarget("RusherTaunt", gameObject);

	}

	public override void Start ()
	{
		base.Start();
	}

	public override void Reset()
	{
		// base.Reset is not called here, and the move state is cleared, so only the brain states
		// below move the body.
		SetMouvState(null);
		directionChoosen = MonsterPhysics.RandVecRotAxis(VecToPlayer.normalized,Vector3.up,angleError).normalized;
		rotSave = transform.rotation;
		timer = 0;
		animator.Play("Nothing");
		SetBrainState(Turning);
	}

	private void Turning()
	{
		timer += Time.deltaTime;
		// The Lerp fraction timer / timeBeetweenCharge reaches 1 when the timer reaches it. With
		// the default 1.3 s, the turn is halfway at 0.65 s, and Lerp clamps the fraction so it
		// never overshoots.
		transform.rotation = Quaternion.Lerp(rotSave,Quaternion.LookRotation(directionChoosen),timer / timeBeetweenCharge);
		if(timer > timeBeetweenCharge)
		{

			animator.Play("WindUp");

		rb.velocity = Vector3.zero;
		rb.angularVelocity = Vector3.zero;
			SetBrainState(WindUp);
			timer = 0;
		}
	}

	private void WindUp()
	{
		AnimatorClipInfo[] ainfo = animator.GetCurrentAnimatorClipInfo(0);
		AnimatorTransitionInfo tinfo = animator.GetAnimatorTransitionInfo(0);
		// The rush starts on the first frame in which any clip on layer 0 is named "Attack".
		for(int i = 0; i < ainfo.Length; i++)
		{
			if(ainfo[i].clip.name == "Attack")
			{
				SetBrainState(StartRush);
			}
		}
	}

	private void StartRush()
	{
		hasDoneDamage = false;
		// directionChoosen is normalized, so the launch speed equals MoveSpeed. impulseSave keeps
		// that speed so later changes can be detected.
		rb.velocity = CurrentStat.MoveSpeed.Value * directionChoosen;
		impulseSave  = CurrentStat.MoveSpeed.Value;
		SetBrainState(OnRush);
	}

	private void OnRush()
	{
		// OnCollisionEnter bounces and pushes using velSave, the last velocity recorded here.
		velSave = rb.velocity;

		transform.rotation =  Quaternion.LookRotation(rb.velocity);

		// If MoveSpeed changes mid-rush, the velocity is rescaled by the new/old ratio while its
		// direction is kept. For example, a change from 10 to 5 halves it.
		if(impulseSave != CurrentStat.MoveSpeed.Value)
		{
			float factor = CurrentStat.MoveSpeed.Value / impulseSave;
			rb.velocity = rb.velocity * factor;
			impulseSave = CurrentStat.MoveSpeed.Value;
		}

		timer += Time.deltaTime;
		if(timer > 3.5)
		{
			timer = 0;
			rb.velocity = Vector3.zero;
			velSave = Vector3.zero;
			rotSave = transform.rotation;
			// y is zeroed so the new aim stays horizontal.
			Vector3 vec = playerTr.position - transform.position;
			vec.y = 0;
			directionChoosen = MonsterPhysics.RandVecRotAxis(vec.normalized,Vector3.up,angleError).normalized;
			animator.Play("Nothing");
			SetBrainState(Turning);
		}
	}

	public override void OnCollisionEnter (Collision coll)
	{

		base.OnCollisionEnter (coll);

		Player_Move player = coll.gameObject.GetComponent<Player_Move>();
		Living liv = coll.gameObject.GetComponent<Living>();
		// The player is damaged only during OnRush and at most once per rush; any other touched
		// Living gets pushed instead.
		if(player != null  && !hasDoneDamage && brain == OnRush)
		{
			DamagePlayer(player,coll.contacts[0].point,rb.velocity.normalized);
			hasDoneDamage = true;

		}
		else if (liv != null)
		{
			// The push scales with the current speed relative to MoveSpeed. At full rush speed it
			// is 40, and at half speed it is 20. After a rush ends, velSave is zero, which gives
			// no push.
			float forceStrenght = velSave.magnitude / CurrentStat.MoveSpeed.Value * 40 * 1;
			liv.AddForce(velSave.normalized * forceStrenght, ForceMode.Impulse);
		}
		// The bounce runs for every collision, rush or not, starting from velSave with 0.7 passed
		// to MonsterPhysics.bounce.
		Vector3 directionAfterBounce = MonsterPhysics.bounce(velSave,coll.contacts[0].point,coll.contacts[0].normal,0.7f);
		transform.rotation =  Quaternion.LookRotation(directionAfterBounce);
		rb.velocity = directionAfterBounce;
	}
}
