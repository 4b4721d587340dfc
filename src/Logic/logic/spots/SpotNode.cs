/*
 * Graph nodes for spot-based paths, plus a positioned Dot marker and two events that carry one. A
 * SpotNode either wraps a spot entity, reading its position and type, or with a null entity acts
 * as a bare point, optionally flagged as a path terminator. Each node keeps its own blocker list,
 * while a static set holds every currently blocked node. Removing the last blocker fires unblock
 * events and sets the AllSpotsUnblocked logic variable.
 */
using System.Collections.Generic;
using ni.ee;
using ni.ee.components;
using ni.events;
using ni.game.gameresources;
using ni.game.gameresources.events;
using UnityEngine;
using ni.utils;
using ni.utils.str;
using ni.algo.graph;

namespace ni.game.spots
{
    public class DotSelectedEvent : AbstractEvent
    {
        public Dot dot;

        public DotSelectedEvent(Dot dot)
        {
            this.dot = dot;
        }
    }

    public class DotMovedEvent : AbstractEvent
    {
        public Dot dot;

        public DotMovedEvent(Dot dot)
        {
            this.dot = dot;
        }
    }

    public class Dot
    {
        public Vector3 myPosition = new Vector3();
        public long myId = -1;
        public Str myData = Str.Empty;
        public Str myOwner = Str.Empty;
        public bool myIsVisibleInEditor = true;

        public Dot()
        {
        }

        /// <summary>
        /// Copies every field into a new Dot; the position is a struct, so moving the clone leaves
        /// the original in place.
        /// </summary>
        public Dot clone()
        {
            return new Dot()
            {
                myData = myData,
                myId = myId,
                myIsVisibleInEditor = myIsVisibleInEditor,
                myOwner = myOwner,
                myPosition = myPosition
            };
        }
    }

    public class SpotNode
    {
        public Entity myEntity;
        public Vector3 myPosition;
        public TransformDataComponent myTransformData;
        public int myType;
        private bool myPathTerminator;

        public float myRadius = 0.24f;

        private static HashSet<SpotNode> myBlockedSpots = new HashSet<SpotNode>();

        private List<VersionedEntity> myBlockers = new List<VersionedEntity>();

        /// <summary>
        /// A non-null entity must carry TransformDataComponent and SpotComponent; with a null
        /// entity the position stays zero until the caller sets it.
        /// </summary>
        public SpotNode(Entity entity, bool isPathTerminator = false)
        {
            myPathTerminator = isPathTerminator;
            myEntity = entity;
            if (myEntity != null)
            {
                myTransformData = myEntity.getComponent<TransformDataComponent>(TransformDataComponent.index);
                myPosition = myTransformData.positionAsVector3();
                myType = myEntity.getComponent<SpotComponent>(SpotComponent.index).mySpot.myType;
            }
        }

        public bool isTerminator()
        {
            return myPathTerminator;
        }

        public bool isBlocked()
        {
            return myBlockers.Count > 0;
        }

        /// <summary>
        /// The same blocker can be listed twice, while the static set holds each spot once.
        /// </summary>
        public void addBlocker(VersionedEntity blocker)
        {
            myBlockers.Add(blocker);
            myBlockedSpots.Add(this);
        }

        public List<VersionedEntity> getBlockers()
        {
            return myBlockers;
        }

        /// <summary>
        /// Walks backwards because removeBlocker removes from the list being read.
        /// </summary>
        public void removeBlockers()
        {
            for (int i = myBlockers.Count - 1; i >= 0; i--)
            {
                VersionedEntity veio = myBlockers[i];
                removeBlocker(veio);
            }
        }

        /// <summary>
        /// Removes one occurrence. SpotUnblocked fires when this spot's list is empty after the
        /// call. AllSpotsUnblocked fires, and the variable is set to 1, whenever no spot at all is
        /// blocked afterwards, even if the blocker was not in the list.
        /// </summary>
        public void removeBlocker(VersionedEntity blocker)
        {
            myBlockers.Remove(blocker);
            if (myBlockers.Count == 0)
            {
                myBlockedSpots.Remove(this);
                Core.eventRouter.fireEvent(mySpotUnblocked);
            }
            if (blockersCount() == 0)
            {
                Core.eventRouter.fireEvent(myAllSpotsUnblocked);
                Core.logicManager.getVariable(str_AllSpotsUnblocked).setValue(1);
            }
        }

        private static readonly Str str_AllSpotsUnblocked = Str.create("AllSpotsUnblocked");

        private static ActionEvent myAllSpotsUnblocked = new ActionEvent("AllSpotsUnblocked");
        private static ActionEvent mySpotUnblocked = new ActionEvent("SpotUnblocked");

        public static int blockersCount()
        {
            return myBlockedSpots.Count;
        }

        /// <summary>
        /// Empties only the static set; each node's own list, and so isBlocked, is unchanged.
        /// </summary>
        public static void clearBlockers()
        {
            myBlockedSpots.Clear();
        }
    }
}
