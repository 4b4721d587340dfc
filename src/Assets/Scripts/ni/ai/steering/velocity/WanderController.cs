using ni.utils.math;
using UnityEngine;

namespace ni.ai.steering.velocity {

	//from http://www.red3d.com/cwr/steer/Wander.html
	public class WanderController {
		private float myWanderOrientation;
	
		//Distance ahead of the character to the center of the sphere
		private float myWanderOffset = 1.5f;

		//The radius of the sphere
		private float myWanderRadius = 4.0f;

		//Wander rate: this is the maximum change in radians that the target can have in myWanderOrientation (i.e., direction)
		private float myWanderRate = 0.4f;

		public WanderController(float wanderRadius, float wanderOffset, float wanderRate, float wanderOrientation = 0) {
			myWanderRadius = wanderRadius;
			myWanderOrientation = wanderOrientation;
			myWanderOffset = wanderOffset;
			myWanderRate = wanderRate;
		}
		
		//Return a vector to the next position
		public Vector3 calculate(Vector3 objectPosition, float characterOrientation) {
			myWanderOrientation += NIMathUtils.randomBinomial() * myWanderRate;

			//return to the orientation of the character to the world
			float newOrientation = myWanderOrientation + characterOrientation;

			//As his orientation vector may let the target be on the left and his side so that the character
			//would need to turn around to reach it, we find the center of the circle by using the
			//character's own orientation vector
			Vector3 targetPosition = objectPosition + SteeringVelocityUtils.orientationToVector(characterOrientation) * myWanderOffset;

			//wander the world
			return targetPosition + SteeringVelocityUtils.orientationToVector(newOrientation) * myWanderRadius;
		}
	}
}
