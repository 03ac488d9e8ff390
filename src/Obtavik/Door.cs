/*
 * A door that opens with sound and animation while the player stays in its trigger, as long as it
 * is unlocked and paired with a target door, and closes again when the player leaves. Link sets
 * the owning RoomManager and a corridor index, and SetTarget does the pairing, which
 * CorridorManager.LinkCorridor calls from both sides. tp sends a player through an open door to
 * its target and activates the target's room. Lock forces the door shut and shows its first child.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Obtavik
{
    public class Door : MonoBehaviour
    {

        [Tooltip("Si coché et que la porte n'est pas une porte de TP :\nLa porte sera vérouillé, empèchant l'accès. Un Event pourrait la dévérouiller si la porte fait partie du Gameplay de la salle. Sinon, elle peut simplement faire partie de la décoration de la salle.\nPeut être modifié par un Event.")]
        public bool locked = false;

        [HideInInspector]
        public bool opened = false;

        [SerializeField]
        Door _target = null;
        /// <summary>
        /// Written only through SetTarget; while it is null, OnTriggerStay will not open the door.
        /// </summary>
        public Door target { get { return _target; } private set { _target = value; } }

        public List<Door> waitingForConnect;

        public int corridorIndex { get { return _corridorIndex; } private set {_corridorIndex = value; } }
        [SerializeField]
        int _corridorIndex;
        
        public RoomManager parent;

        public void Link(RoomManager _parent, int corIndex)
        {
            parent = _parent;
            corridorIndex = corIndex;
        }

        public void SetTarget(Door targetDoor)
        {
            target = targetDoor;
        }

        /// <summary>
        /// The emission colour goes on every child MeshRenderer except those on an object named
        /// compassRenderer. Reading .material gives each renderer its own material instance, so
        /// other objects sharing the material keep their colour.
        /// </summary>
        public void SetDoorColor(Color c)
        {
            foreach (MeshRenderer mesh in GetComponentsInChildren<MeshRenderer>())
            {
                if (mesh.gameObject.name != "compassRenderer")
                {
                    mesh.material.SetColor("_EmissionColor", c);
                }
            }
        }

        public MeshRenderer compassRenderer;


        public void CheckSTP()
        {
            var hit = Physics.OverlapBox(transform.position, new Vector3(1.5f, 1.5f, 1.5f), transform.rotation);
        }


        #region MonoBehaviourFunction
        //Monobehaviour

        public void Awake()
        {
            // The first child is expected to carry a MeshRenderer; Lock activates this same child.
            compassRenderer = transform.GetChild(0).GetComponent<MeshRenderer>();
        }

        public bool isSpecial = false;
        public bool isInGame = false;

        // Use this for initialization
        public void Start()
        {
            CheckSTP();
        }

        /// <summary>
        /// opened is set at once, so the sound and the opening animation play only once per visit,
        /// even though this runs on every physics step while the player stays inside.
        /// </summary>
        public void OnTriggerStay(Collider other)
        {
            if (!locked && !opened && other.tag == "Player" && target != null)
            {
                opened = true;
                GameManager.gm.PlaySoundOnTarget("door", this.gameObject);
                GetComponent<Animation>().Play("doors_open");
            }
        }

        /// <summary>
        /// The door closes only if it was opened, so leaving a door that stayed shut (locked or
        /// without a target) plays nothing.
        /// </summary>
        public void OnTriggerExit(Collider other)
        {
            CheckSTP();
            //SOUND ET ANIM de la porte ok et fermeture automatique
            if (other.tag == "Player" && opened)
            {
                opened = false;
                GetComponent<Animation>().Play("doors_close");
                GameManager.gm.PlaySoundOnTarget("door", this.gameObject);
            }
        }

        /// <summary>
        /// opened becomes true in OnTriggerStay only while target is set, and target is
        /// dereferenced here without a further check.
        /// </summary>
        public void tp(Transform player)
        {
            if (opened && player.GetComponent<Player_Move>() != null)
            {
                // The target's room is activated first; the player is then placed 1 unit in front
                // of the target door and 2 units below it.
                target.parent.ActiveRoom(true);
                //TP le joueur sur la porte + son offset, lui modifier l'orientation
                player.position = target.transform.position + target.transform.forward * 1f - Vector3.up * 2;
                player.GetComponent<Player_Move>().WhenPlayerIsTP();
                // The new yaw is the target's rotation plus the signed angle between the reversed
                // door forward and the player's forward, which keeps the player's heading relative
                // to the door. A player walking straight into the door gets an angle of 0 and ends
                // up facing along the target door's forward.
                player.GetComponent<Player_Move>().SetOrientation(target.transform.eulerAngles + Vector3.up * Vector3.Angle(-transform.forward, player.transform.forward) * Mathf.Sign(Vector3.Cross(-transform.forward, player.transform.forward).y));
            }
        }

        /// <summary>
        /// Unlike OnTriggerExit, this closes the door with the animation but no door sound.
        /// </summary>
        public void Lock()
        {
            CheckSTP();
            locked = true;
            transform.GetChild(0).gameObject.SetActive(true);
            if (opened)
            {
                opened = false;
                GetComponent<Animation>().Play("doors_close");
            }
        }
    }
    #endregion
}
