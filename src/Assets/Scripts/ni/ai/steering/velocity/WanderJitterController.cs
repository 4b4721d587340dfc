using ni.utils.math;
using UnityEngine;

namespace ni.ai.steering.velocity {

	//http://www.red3d.com/cwr/steer/Wander.html
	public class WanderJitterController {
		private Vector3 myWanderTarget;

		//The radius of the sphere
		private float myWanderRadius = 1.2f;

		//Distance ahead of the character to the center of the sphere
		private float myWanderDistance = 2.0f;

		//Wander rate: this is the maximum change in radians that the target can have in wander orientation (i.e., direction)
		//Bigger value will make the jitter appear more fluid and less agitated
		private float myWanderJitter = 40.0f;
		
		public WanderJitterController(float wanderRadius, float wanderDistance, float wanderJitter) {
			myWanderRadius = wanderRadius;
			myWanderDistance = wanderDistance;
			myWanderJitter = wanderJitter;
		}

		public void init() {
			float theta = Random.value * 2 * Mathf.PI;
			myWanderTarget = new Vector3(myWanderRadius * Mathf.Cos(theta), myWanderRadius * Mathf.Sin(theta), 0);
		}
		
		//Return a vector to the next position
		public Vector3 calculate(Vector3 objectPosition, Vector3 objectDirection, float timeDelta) {
			float jitter = myWanderJitter * timeDelta;
			
			//Add a small random vector to the target's position
			myWanderTarget += new Vector3(Random.Range(-1f, 1f) * jitter, Random.Range(-1f, 1f) * jitter, 0);
			
			//Re-project this new vector back on to a unit circle
			myWanderTarget.Normalize();

			//Increase the length of the vector to the same as the radius
			//of the wander circle
			myWanderTarget *= myWanderRadius;

			//seek forth straight
			return objectPosition + objectDirection * myWanderDistance + myWanderTarget;
		}
	}
}
