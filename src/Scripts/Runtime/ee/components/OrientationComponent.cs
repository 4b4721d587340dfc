/*
 * Turns a float orientation into one of the direction numbers 1, 3, 5 or 7 in two steps:
 * convertOrientation stores the result in mySetOrientation, and setup then copies it into
 * myOrientation.
 */
namespace ni.ee.components
{
    public class OrientationComponent : EntityComponent
    {
        public static int index = ComponentType.getFor(typeof(OrientationComponent)).getIndex();
        public float myRealOrientation = -1;
        public int myOrientation = -1;
        public int mySetOrientation = 1;

        public OrientationComponent()
        {
        }

        public override void _sys_reset()
        {
            myRealOrientation = -1;
            myOrientation = -1;
            mySetOrientation = 1;
        }

        public void setup()
        {
            this.myOrientation = this.mySetOrientation;
        }

        public void convertOrientation()
        {
            this.mySetOrientation = this._convertOrientation();
        }

        private int _convertOrientation()
        {
            // (0, 1.5) gives 1, above 1.5 gives 3, and (-1.5, 0) gives 7; exactly 0, exactly 1.5
            // and anything at or below -1.5 give 5. The initial -1 yields 7.
            if (this.myRealOrientation > 0 && this.myRealOrientation < 1.5)
            {
                return 1;
            }
            else if (this.myRealOrientation > 0 && this.myRealOrientation > 1.5)
            {
                return 3;
            }
            else if (this.myRealOrientation < 0 && this.myRealOrientation > -1.5)
            {
                return 7;
            }
            else
            {
                return 5;
            }
        }
    }
}
