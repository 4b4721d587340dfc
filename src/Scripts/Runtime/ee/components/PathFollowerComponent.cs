/*
 * Holds the state for following a list of checkpoint positions: the current checkpoint number,
 * whether following is active, an optional finish spot, and two callbacks. Reset clears every
 * field and restarts at checkpoint 0 with no callbacks.
 */
using System.Collections.Generic;
using ni.async;
using ni.game.spots;

using UnityEngine;

namespace ni.ee.components
{
    public class PathFollowerComponent : EntityComponent
    {
        public static int index = ComponentType.getFor(typeof(PathFollowerComponent)).getIndex();
        public List<Vector3> myCheckpoints = new List<Vector3>();
        public bool isFollowing = false;
        public int myCurrentCheckpoint;
        public SpotNode myFinishSpot = null;
        public BoolDelegate myAtPlace;
        public VoidDelegate onFinish;

        public PathFollowerComponent()
        {
        }

        public override void _sys_reset()
        {
            myAtPlace = null;
            onFinish = null;
            myFinishSpot = null;
            isFollowing = false;
            myCurrentCheckpoint = 0;
            myCheckpoints.Clear();
        }
    }
}
