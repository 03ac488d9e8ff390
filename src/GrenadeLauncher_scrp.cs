/*
 * Fires one physics grenade from a point in front of the weapon camera, aimed where the main
 * camera looks. The muzzle is projected through the weapon camera and placed 1.5 units in front of
 * it. A main-camera raycast then points the velocity at the hit point, or straight along camera
 * forward when nothing is hit.
 */
using UnityEngine;

public class GrenadeLauncher_scrp : Secondary_Weapon {
	
	[SerializeField] private GameObject bullet_obj;

	[SerializeField] private float fBulletSpeed;
	
	public override void Fire()
	{
        if (coolDownTimer <= 0)
        {
            Camera weaponCam = wp_base.GetComponentInParent<Camera>();
            Vector3 canonPosScreen = weaponCam.WorldToScreenPoint(cannon[0].position);
            canonPosScreen.z = 1.5f;
            // ScreenToWorldPoint reads z as the distance from the camera, so the spawn point
            // always lies 1.5 units out along the muzzle's screen position.
            Vector3 canonPosWorld = weaponCam.ScreenToWorldPoint(canonPosScreen);

            GameObject Projectile = Instantiate(bullet_obj, canonPosWorld, Camera.main.transform.rotation);
            RaycastHit hit;
            Ray ray = new Ray();
            ray.origin = Camera.main.transform.position;
            ray.direction = Camera.main.transform.forward;

            if (Physics.Raycast(ray, out hit))
            {
                Projectile.transform.LookAt(hit.point);
                Projectile.GetComponent<Rigidbody>().velocity = Projectile.transform.forward * fBulletSpeed;
            }
            else
            {
                Projectile.GetComponent<Rigidbody>().velocity = Camera.main.transform.forward * fBulletSpeed;
            }

            bounce_Bullet bullet = Projectile.GetComponent<bounce_Bullet>();
            bullet.initBullet(dammage, this);
            base.Fire();
        }
	}
}
