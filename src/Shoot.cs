/*
 * Fires bursts of bullets. RafaleWait paces the shots, StartShoot spawns a bullet, and an optional
 * charge phase holds the bullet at the spawn point while stretching the WindUp animation.
 * ShootDecision fires and counts the shot, and Reload follows once nbBullet shots are out. The
 * timer is shared by waiting and reloading, and every timer is slowed by the FireRate factor.
 */
using UnityEngine;

public class Shoot : State
{
	float timer;
	float chargeTimer;

	float nbBulletShot;
	ShootData shootData;

	MonsterBullet chargedBullet;



	public Shoot(Monster m,bool immediate,bool randomStart = false)
	{
		monster = m;
		shootData = monster.GetComponent<ShootData>();
		nbBulletShot = 0;
		timer = 0;
		chargeTimer = 0;
		if (immediate)
		{

			StartShoot();
		} else if (randomStart) {
			// Starts the timer at a random point within the first interval.
			timer = Random.Range(0f, shootData.fireRate);
			SetState(null, RafaleWait);
		}
		else {
			timer = 0;
			SetState(null, RafaleWait);
		}



	}

	private void RafaleWait()
	{

		// The timer keeps running across the burst. With fireRate 0.5, shots fire after 0.5, 1.0
		// and 1.5 seconds, and a factor of 2 doubles those times.
		timer += Time.deltaTime / monster.CurrentStat.FireRate.Factor;
		if (timer > shootData.fireRate * (nbBulletShot + 1))
		{
			StartShoot();
		}
	}

	private void Reload()
	{
		timer += Time.deltaTime / monster.CurrentStat.FireRate.Factor;
		if (timer > shootData.reloading)
		{
			SetState(null, RafaleWait);
			nbBulletShot = 0;
			timer = 0;
		}
	}

	private void ChargingDecision() {
		if (monster.animator != null) {
			float windUpLength = 0;

			// Searches the clips playing on layer 0 for WindUp and sets the animator speed so the
			// clip ends with the charge. For example, a 1 second clip with chargeTime 0.5 plays at
			// speed 2.
			foreach (var clipInfo in monster.animator.GetCurrentAnimatorClipInfo(0)) {
				if (clipInfo.clip.name == "WindUp") {
					windUpLength = clipInfo.clip.length;
				}
			}

			if (windUpLength != 0 ) {
				monster.animator.speed = windUpLength / shootData.chargeTime  ;
			}


		}

		// Until it is fired, the bullet follows the spawn point every frame.
		chargeTimer += Time.deltaTime / monster.CurrentStat.FireRate.Factor;
		//give for free the position
		chargedBullet.transform.position = shootData.spawnPos.position;


		if (chargeTimer > shootData.chargeTime) {
			ShootDecision();


			if(monster.animator != null) {
				monster.animator.speed = 1;
			}
			chargeTimer = 0;
		}
	}

	private void ShootDecision()
	{
		

		shootData.Shoot(monster, chargedBullet, monster.playerRb.velocity);
		// Clearing the reference keeps OnQuit from destroying a bullet that has already been
		// fired.
		chargedBullet = null;
	




		nbBulletShot++;
		// After the last shot of the burst, the timer restarts from zero for the reload.
		if (nbBulletShot >= shootData.nbBullet)
		{
			timer = 0;
			SetState(null, Reload);
		}
		else
		{
			SetState(null, RafaleWait);
		}
	}

	private void StartShoot() {

		//on instantie la balle.

		chargedBullet = shootData.instantiateBullet(monster);
		if(chargedBullet == null) {
			Debug.Break();
		}

		//check if there is a charged time

		if (shootData.chargeTime != 0) {
			if (monster.animator != null) {
				// Charging starts whenever chargeTime is non-zero, with or without an animator.
				monster.animator.Play("WindUp");
			}
			SetState(null, ChargingDecision);
			
		}
		else {
			SetState(null, ShootDecision);
		}
	}
	/// <summary>
	/// Destroys a bullet that was created but never fired, for example when the state is left while
	/// charging; a charge left this way also gives the animator back its normal speed.
	/// </summary>
	public override void OnQuit()
	{
		base.OnQuit();
		if (chargedBullet != null) {
			GameObject.Destroy(chargedBullet.gameObject); 
		}
		if (isCharging() && monster.animator != null) {
			monster.animator.speed = 1;
		}
		
	}

	public bool isCharging() {
		return brain == ChargingDecision;
	}

	public bool HasShotXBullet(int nbBullet)
	{
		// Returns true while the given count is at least the number fired so far. With 2 shots
		// fired, 3 gives true and 1 gives false.
		if(nbBullet >= nbBulletShot)
		return true;
		else return false;
	}

	//COLLE A L'ANIMATION LORS D'UN RECOVERY 
	public void OnWindUpAnimation() {
	}

	public void OnRecoveryAnimation() { }

}
