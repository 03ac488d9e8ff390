/*
 * A RoomManager for corridors whose overrides mostly defer straight to the base class. Before each
 * prefab instantiation it resets its connection lists, and LinkCorridor pairs doors from other
 * rooms with this corridor's free doors, recording each connection in both managers.
 */
using Obtavik;
using System.Collections.Generic;
using UnityEngine;
using DorviLix;

namespace Obtavik
{
    public class CorridorManager : RoomManager
    {
        #region MonoBehaviourFunctions

        //Monobehaviour Functions ------------------
        public override void ClearRoom()
        {
            base.ClearRoom();

        }
        #endregion

        #region RoomManagement

        /// <summary>
        /// Fresh lists are made before base.InstantiateLP runs, so connections from an earlier
        /// instantiation are not carried into the new one.
        /// </summary>
        protected override void InstantiateLP(LevelPrefab lp)
        {
            connectedRooms = new List<RoomManager>();
            alreadyConnected = new List<RoomManager>();
            base.InstantiateLP(lp);
        }

        #endregion
        #region Corridors
        public override void Update()
        {
            base.Update();
        }

        public override void ActiveRoom(bool active)
        {
            base.ActiveRoom(active);
        }

        public override void TriggerRoom(GameObject player)
        {
            base.TriggerRoom(player);
        }

        public override void OnTriggerEnter(Collider c)
        {
            base.OnTriggerEnter(c);
        }

        /// <summary>
        /// Each waiting door is paired with a door of this corridor that has no target yet, and the
        /// two point at each other. Both managers then list each other, so a list of three doors
        /// uses three corridor doors and adds three entries on each side.
        /// </summary>
        public void LinkCorridor(List<Door> waitingForConnect)
        {
            foreach (Door d in waitingForConnect)
            {
                Door d2 = GetNonTargetedDoor();
                d.SetTarget(d2);
                d2.SetTarget(d);

                connectedRooms.Add(d.parent);
                d.parent.connectedRooms.Add(this);
            }
        }
        #endregion
    }
}
