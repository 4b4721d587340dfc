/*
 * Stores an entity's facing as a float orientation and converts between that value and eight
 * camera directions numbered 0 to 7.
 */
using ni.ai.steering;
using ni.game.logic;
using UnityEngine;

namespace ni.ee.components
{
    public class Orientation8PositionsComponent : EntityComponent
    {
        public static int index = ComponentType.getFor(typeof(Orientation8PositionsComponent)).getIndex();
        /// <summary>
        /// Both fields start at -1 and return to -1 on reset; the methods here set only
        /// myRealOrientation.
        /// </summary>
        public float myRealOrientation = -1;
        public int myOrientation = -1;

        public Orientation8PositionsComponent()
        {
        }

        public override void _sys_reset()
        {
            myRealOrientation = -1;
            myOrientation = -1;
        }

        public void setOrientationAsCamera(int camera)
        {
            myRealOrientation = convertCameraToOrientation(camera);
        }
        
        public void setOrientation(Vector3 direction)
        {   
            myRealOrientation = SteeringVelocityUtils.vectorToOrientation(direction);
        }
        public void setOrientation(Vector3 point, Vector3 curPos)
        {
            Vector3 direction =  point - curPos;
            myRealOrientation = SteeringVelocityUtils.vectorToOrientation(direction);      
        }

        /// <summary>
        /// Returns the camera direction without storing it in myOrientation.
        /// </summary>
        public int convertOrientation ()
        {
            return convertOrientationToCamera(myRealOrientation);
        }

        private static float ANGLE_CORRECTOR = 3.53429174F;
        private static float ANGLE_MULTIPLIER = 1.27323949F;

        /// <summary>
        /// Shifts the orientation, scales it, and truncates the result to a sector number that the
        /// switch maps to a camera. Example: 0 gives (0+3.534)*1.273 ≈ 4.5, which is sector 4 and
        /// camera 0. The int cast truncates toward zero, so any product below 1 (negatives
        /// included) and any sector of 8 or more fall to the default, camera 4.
        /// </summary>
        public static int convertOrientationToCamera(float orientation)
        {
            orientation = orientation + ANGLE_CORRECTOR;

            int numSectors = (int)(orientation * ANGLE_MULTIPLIER);
            switch (numSectors)
            {
                case 1:
                    return 5;
                case 2:
                    return 6;
                case 3:
                    return 7;
                case 4:
                    return 0;                  
                case 5:
                    return 1;
                case 6:
                    return 2;
                case 7:
                    return 3;
                default:
                    return 4;
            }
        }
        /// <summary>
        /// Returns one fixed orientation per camera, and unknown numbers map like camera 0. Each of
        /// these values converts back to the same camera; for example, camera 5 gives -2.6, then
        /// (-2.6+3.534)*1.273 ≈ 1.19, which is sector 1 and camera 5.
        /// </summary>
        public static float convertCameraToOrientation(int camera)
        {
            switch (camera)
            {
                case 1:
                    return 0.9F;
                case 2:
                    return 1.6F;
                case 3:               
                    return 2.3F;                   
                case 4:
                    return 3F;
                case 5:
                    return -2.6F;
                case 6:
                    return -1.2F;
                case 7:
                    return -0.5F;
                default:
                    return 0.2F;
            }
        }
    }
}
