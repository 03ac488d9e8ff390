/*
 * Pickup holding one passive container, offered to a player who stands in its trigger and looks
 * toward it. Init or, failing that, a random roll in Start supplies the container; OnTriggerStay
 * picks the player's target and GivePassif applies it and destroys this component.
 */
using UnityEngine;

[RequireComponent(typeof(SphereCollider))]
public class PassifObject : MonoBehaviour {

    [SerializeField]
    PassifContainer                 passif;             //The item it is

    [SerializeField]
    bool                            isCorrupted;        //Is the Item tagg Corrupted

    SphereCollider                  coll;               //Collider to detect the player (TryTake)

    int                             shopValue;

	public int ShopeValue {
		get {
			return shopValue;
		}
		set {
			shopValue = value;
		}
	}

	public bool IsStillHere {
		get {
			return passif != null;
		}
	}

	// Use this for initialization
	void Start () 
    {
        coll = GetComponent<SphereCollider>();
        coll.isTrigger = true;
        coll.radius = 5;

        // A container set earlier by Init is kept; otherwise Start rolls a random one.
        if (passif != null)
        {
            return;
        }
        // The serialized flag picks the random pool; going through Init also resets the shop value
        // to 0 and spawns the emitter.
        if (isCorrupted)
        {
			Init(PassifLibraryRuntime.GetRandomCorrupted());
        }
        else
			Init(PassifLibraryRuntime.GetRandomTechnologic());
	}

    public void Init(PassifContainer _passif, int _shopValue = 0)
    {
        passif = _passif;
		shopValue = _shopValue;

		// Spawns the loot particle emitter through GFXManager for this transform and lifts it one
		// unit up.
		GameObject emiter = GFXManager.Instance.InitParticleObject (GFXManager.EmiterType.LOOTBOX, transform);
		emiter.transform.position = new Vector3(emiter.transform.position.x, emiter.transform.position.y + 1f, emiter.transform.position.z);
    }

    public void GivePassif(Living _liv)
    {
        if (passif != null)
        {
            passif.GivePassif(_liv);

			NotificationCenter.Instance.PostNotification(this, "OnGameEvent", new object[] { "\"" + passif.name + "\" obtained", passif.description });
			NotificationCenter.Instance.PostNotification(this, "ScoreEvent", SCORE_EVENT.GET_PASSIF);
			GFXManager.Instance.DestroyParticleEmitter (gameObject, true);

			Player_Move p = _liv as Player_Move;
			if (p != null) {
				p.ExitTakePassif (this);
			}

			// Destroys this component only; the GameObject stays.
			Destroy(this);
		}
    }

    void OnTriggerStay ( Collider coli)
    {
        if(coli.tag == "Player" && passif != null )
        {
            Player_Move _plyr = coli.GetComponent<Player_Move>();

            if(_plyr != null)
            {                 
                Vector3 direction = transform.position - _plyr.transform.position;

                float angle = Vector3.Angle(direction, Camera.main.transform.forward);

				// The allowed angle shrinks with distance: with maxTakingAngle_Passif 30 and
				// maxTakingDist_Passif 5, a pickup 2.5 away accepts up to 30*(2-0.5)=45 degrees
				// from camera forward, one 5 away 30, one 10 away 0.
				if (angle < _plyr.maxTakingAngle_Passif * (2f - direction.magnitude / _plyr.maxTakingDist_Passif) && angle > -(_plyr.maxTakingAngle_Passif * (2f - direction.magnitude / _plyr.maxTakingDist_Passif))) {
					// A player targets one pickup at a time; the enter notification with the shop
					// value goes out only when this pickup first becomes the target, while
					// canTakePassif runs every frame it stays valid.
					if (_plyr.ContainerAround == null || _plyr.ContainerAround == this) {
						if (_plyr.ContainerAround == null) {
							NotificationCenter.Instance.PostNotification (this, "OnInteractionEnter", shopValue);
						}
						_plyr.canTakePassif (this);
						return;
					}
				}

                if (_plyr.ContainerAround == this)
                {
					NotificationCenter.Instance.PostNotification (this, "OnInteractionExit");
                    _plyr.ExitTakePassif(this);
                }
                    
            }
        }
          
    }

    void OnTriggerExit(Collider coli)
    {
        if (coli.tag == "Player" && passif != null)
        {
            Player_Move _plyr = coli.GetComponent<Player_Move>();
            if (_plyr != null && _plyr.ContainerAround == this)
            {
                _plyr.ExitTakePassif(this);
            }
        }
    }
}
