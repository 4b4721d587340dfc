using System.Collections.Generic;
using UnityEngine;

namespace ni.ai.steering {
	//based on http://www.codeproject.com/Articles/138284/Simple-Steering-Behaviors-with-Unity
	//http://www.red3d.com/cwr/steer/

	public static class SteeringUtils {
		/// <summary>
		/// Turns the body with torque instead of setting its rotation. angle is the LerpAngle
		/// factor, clamped by Unity to 0..1.
		/// </summary>
		public static void lookAtDirection(Vector2 direction, Rigidbody rb, float angle) {
			direction.Normalize();
			// A zero direction stays zero after Normalize, so this skips turning when there is no
			// direction.
			if (direction.sqrMagnitude > 0.001f) {
				float zAngle = rb.transform.eulerAngles.z;
				float delta = Mathf.LerpAngle(zAngle, vectorToOrientation(direction) * Mathf.Rad2Deg, angle) - zAngle;
				// The degree delta is converted to radians. It is scaled by 10 and by frame time
				// to get the torque.
				rb.AddTorque(new Vector3(0, 0, 10 * delta * Mathf.Deg2Rad * Time.deltaTime));
			}

		}

		//from http://gamesfromwithin.com/understanding-steering-behaviors-collision-avoidance
		public static float adjustSpeed(float currentSpeed, float desiredSpeed, float maxSpeed, float maxAcceleration) {
			// Example: current 2, desired 10, maxAcceleration 3 returns 5. Any desired speed not
			// more than current plus maxAcceleration is returned as is, so slowing down is not
			// limited.
			if (desiredSpeed > maxSpeed) {
				desiredSpeed = maxSpeed;
			}
			
			float acceleration = desiredSpeed - currentSpeed;
			if (acceleration > maxAcceleration) {
				acceleration = maxAcceleration;
				currentSpeed += acceleration;//need because will returned - diff between current and desired speed
			} else {
				currentSpeed = desiredSpeed;//desired speed is less then current - decelerate
			}
			return currentSpeed;
		}

		public static Vector3 seek(Vector3 objectPosition, Vector3 targetPosition, float maxVelocity) {
			// Radii of -1 make the stop and slow-down branches unreachable, so seek always moves
			// at maxVelocity.
			return arrive(objectPosition, targetPosition, -1, -1, maxVelocity);
		}
		
		//http://gamedevelopment.tutsplus.com/tutorials/understanding-and-implementing-flocking-behavior-in-video-games--gamedev-1862
		//from http://gamesfromwithin.com/understanding-steering-behaviors-collision-avoidance
		//from http://gamesfromwithin.com/the-world%E2%80%99s-worst-decelerator-or-steering-behavior-round-up-2
		public static Vector3 arrive(Vector3 objectPosition, Vector3 targetPosition, float targetRadius, float slowRadius,
		                             float maxVelocity) {
			Vector3 vector = targetPosition - objectPosition;
			// Steering is flat in the XY plane; the z difference is dropped.
			vector.z = 0;

			float distance = vector.magnitude;
			// At distance 0 with targetRadius 0, Normalize of a zero vector gives a zero result
			// anyway.
			if (distance < targetRadius) {
				return Vector3.zero;
			}

			float speed;
			if (distance > slowRadius) {
				speed = maxVelocity;
			} else {
				// Linear ramp inside slowRadius. Example: slowRadius 4, distance 1, maxVelocity 8
				// gives speed 2.
				speed = maxVelocity * (distance / slowRadius);
			}

			vector.Normalize();
			vector *= speed;

			return vector;
		}

		//http://gamedevelopment.tutsplus.com/tutorials/understanding-steering-behaviors-separation--gamedev-1306
		public static Vector3 separation(Vector3 objectPosition, float objectRadius, Vector3 targetPosition,
		                                 float targetRadius, float maxSepDist, float sepMaxAcceleration) {
			Vector3 vector = objectPosition - targetPosition;

			float distance = vector.magnitude;
			if (distance < maxSepDist) {
				// Full sepMaxAcceleration when the gap equals the two radii, and more when they
				// overlap. Example: maxSepDist 5, radii 1 and 1, distance 2 gives 1 times
				// sepMaxAcceleration. maxSepDist must differ from the radius sum, or this divides
				// by zero.
				float strength = sepMaxAcceleration * (maxSepDist - distance) / (maxSepDist - objectRadius - targetRadius);
				// Unlike arrive, z is kept here.
				vector.Normalize();
				return vector * strength;
			}
			return Vector3.zero;
		}

		public static Vector3 separation(Vector3 objectPosition, float objectRadius, ICollection<Rigidbody> targets,
		                                 float maxSepDist, float sepMaxAcceleration) {
			Vector3 result = Vector3.zero;
			
			foreach (var target in targets) {
				Vector3 vector = objectPosition - target.position;
			
				float distance = vector.magnitude;
				// A target at the same position as the object contributes nothing, because its
				// zero vector stays zero after Normalize.
				if (distance < maxSepDist) {
					result += separation(objectPosition, objectRadius, target.position,
					                     getBoundingRadius(target.transform), maxSepDist, sepMaxAcceleration);
				}
			}
			return result;
		}

		//http://gamedevelopment.tutsplus.com/tutorials/understanding-steering-behaviors-collision-avoidance--gamedev-7777
		public static Vector3 avoidObstacle(Vector3 velocity, RaycastHit hit, float wallAvoidDistance) {
			return avoidObstacle(velocity, hit.point, hit.normal, wallAvoidDistance);
		}

		public static Vector3 avoidObstacle(Vector3 velocity, Vector3 hitPoint, Vector3 hitNormal, float wallAvoidDistance) {
			//steer away from it
			Vector3 steeringPosition = hitPoint + (hitNormal * wallAvoidDistance);

			//wall's avoid was used for general avoiding
			//AGENT STUCK if crossing of current velocity and the normal at the intersection point
			//has a magnitude of almost zero, it means that the ray is parallel and likely to be stuck
			//add a bit of side velocity to get out of this case - it rotate current direction to avoid the wall
			if (Vector3.Cross(velocity, hitNormal).magnitude < 0.005f) {
				// (-y, x) is the normal turned 90 degrees in the XY plane, so this adds a sideways
				// offset.
				steeringPosition += new Vector3(-hitNormal.y, hitNormal.x, hitNormal.z);
			}
			return steeringPosition;
		}

		public static float getBoundingRadius(Transform t) {
			// The target must carry a SphereCollider. GetComponent returns null otherwise, and
			// reading radius then throws.
			SphereCollider sphere = t.GetComponent<SphereCollider>();
			var scale = t.localScale;
			//!!! must be *sphere.radius NOT /sphere.radius!!!
			return Mathf.Max(scale.x, scale.y, scale.z) * sphere.radius;
		}

		//from http://gamedevelopment.tutsplus.com/tutorials/understanding-steering-behaviors-collision-avoidance--gamedev-7777 - source code rays
		public static bool findObstacle(Vector3 objectPosition, Vector3[] rayDirs, float mainProbeLength,
		                                float sideProbeLength, out RaycastHit firstHit) {
			// A default RaycastHit when nothing is hit, so check the return value before using
			// firstHit.
			firstHit = new RaycastHit();
			bool foundObstacle = false;
			
			for (int i = 0; i < rayDirs.Length; i++) {
				// Index 0 is the main probe and all others are side probes. Array order decides
				// which hit wins, not distance.
				float probeLength = i == 0 ? mainProbeLength : sideProbeLength;
				Debug.DrawLine(objectPosition, objectPosition + rayDirs[i] * probeLength);

				//trigger closest
				RaycastHit hit;
				if (Physics.Raycast(objectPosition, rayDirs[i], out hit, probeLength)) {
					foundObstacle = true;
					firstHit = hit;
					break; //break, because otherwise may be situation, when for agent are seems as a closest another
					//obstacle, but no (for example 2 obstacles on X - shorter ray when agent shoot main probe collide
					//with near obstacle. But if agent is very close to the wall (inside slide probe length, for example
					//side probe hit obstacle and send agent away - away from the wall very far away note - after leaving
					//side probe length, agent shoot main probe again and again between the wall and another obstacle,
					//that is not acceptable - agent need to leave clerance leaves as fast as possible
				
					//to prevent this situation seek away to the obstacle. But may be if we only check distance
					//between agent and obstacle enough - however case 2
					//separate huge obstacle on 2 parts and put one small between them - there all naive approaches will fail
				}
			}
			return foundObstacle;
		}
		
		public static float vectorToOrientation(Vector3 vector) {
			// Radians, 0 along +X, increasing counterclockwise; orientationToVector inverts it.
			return Mathf.Atan2(vector.y, vector.x);
		}
		
		public static Vector3 orientationToVector(float orientation) {
			return new Vector3(Mathf.Cos(orientation), Mathf.Sin(orientation), 0);
		}
	}
	
	/// <summary>
	/// lastError starts at zero, so the first update's derivative term is currentError / timeFrame.
	/// timeFrame must be non-zero. The integral is never limited or reset.
	/// </summary>
	public class VectorPid {
		public float pFactor;
		public float iFactor;
		public float dFactor;
		
		Vector3 integral;
		private Vector3 lastError;
		
		public VectorPid(float pFactor, float iFactor, float dFactor) {
			this.pFactor = pFactor;
			this.iFactor = iFactor;
			this.dFactor = dFactor;
		}

		//current diff between 2 v3, like target - actual
		public Vector3 update(Vector3 currentError, float timeFrame) {
			integral += (currentError * timeFrame);
			Vector3 deriv = (currentError - lastError) / timeFrame;
			lastError = currentError;
			return (currentError * pFactor) + (integral * iFactor) + deriv * dFactor;
		}
	}

}
