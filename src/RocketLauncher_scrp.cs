/*
 * Spawns one rocket 1.5 units in front of the weapon camera at the muzzle's screen position and
 * turns it toward what the main camera looks at. A hit within 100 units gives the aim point;
 * otherwise the rocket takes the camera's rotation. Speed and damage go to the rocket through
 * initRocket, then the launch feedback plays and base.Fire runs.
 */
using UnityEngine;
using UnityEngine.UI;
using Obtavik;

public class RocketLauncher_scrp : Secondary_Weapon
{
    [SerializeField] private GameObject rocket_pref;

    [SerializeField] float fRocketSpeed = 100;

    public override void Fire()
    {
        if (coolDownTimer <= 0)
        {
            Camera weaponCam = wp_base.GetComponentInParent<Camera>();
            Vector3 canonPosScreen = weaponCam.WorldToScreenPoint(cannon[0].position);
            canonPosScreen.z = 1.5f;
            Vector3 canonPosWorld = weaponCam.ScreenToWorldPoint(canonPosScreen);

            var rocket = Instantiate(rocket_pref, canonPosWorld, cannon[0].transform.rotation);
            if (Physics.Raycast(new Ray() { origin = Camera.main.transform.position, direction = Camera.main.transform.forward }, out RaycastHit hit, 100))
            {
                rocket.transform.LookAt(hit.point);
            }
            else
            {
                rocket.transform.rotation = Camera.main.transform.rotation;
            }

            ExploRocket_scrp rocketpart = rocket.GetComponent<ExploRocket_scrp>();
            rocketpart.initRocket(fRocketSpeed, dammage, this);
            GameManager.gm.PlayFeedback("RocketLauncher");
            base.Fire();
        }
    }
}
