/*
 * A named default scale and rotation; isDefault means scale 1 and both angles 0, exactly the
 * values saveRegistry leaves out.
 */
namespace ni.ee.components
{
    public class TransformDataRegistryItem
    {
        public float ScaleX = 1.0f;
        public float ScaleY = 1.0f;
        public float XYAngle = 0.0f;
        public float XZAngle = 0.0f;

        public bool isDefault()
        {
            return ScaleX == 1.0f && ScaleY == 1.0f && XYAngle == 0.0f && XZAngle == 0.0f;
        }

        public void setDefault()
        {
            ScaleX = 1.0f;
            ScaleY = 1.0f;
            XYAngle = 0.0f;
            XZAngle = 0.0f;
        }
    }
}
