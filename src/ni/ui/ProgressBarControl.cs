/*
 * Drives a horizontal bar built from child objects: a background, a left cap, a stretchable middle
 * and a right cap. The value becomes a fraction between min and max. resizeBar scales the middle
 * in x and slides it and the right cap so the three parts stay joined. Static helpers build
 * instances from window files under one shared holder and recycle them through a stack pool.
 */
using System.Collections.Generic;
using ni.game.based;
using ni.utils.str;
using UnityEngine;

using ni.serialization;

namespace ni.ui
{
    public class ProgressBarControl : UIWindowBase
    {
        /// <summary>
        /// Shared counter that gives each new instance the next zIndex, cycling 1 through 50 and
        /// then 0.
        /// </summary>
        private static int z_index = 0;
        public float zIndex;
        
        private static BaseObject myProgressBarControlsHolder = null;

        private MeshAnimatorObject myProgressbarBack;
        private MeshAnimatorObject myProgressbarPart0;
        private float myProgressbarHalfPartWidth0;
        private MeshAnimatorObject myProgressbarPart1;
        private float myProgressbarPartWidth1;
        private float myProgressbarPartMaxScale1;
        private float myMaxWidthPart1;
        private float myOriginalWidthPart1;
        private MeshAnimatorObject myProgressbarPart2;
        private float myProgressbarHalfPartWidth2;

        [SerializeField] private float myMinValue = 0f;
        [SerializeField] private float myMaxValue;
        [SerializeField] private float myCurrentValue = 0f;
        
        protected override void onCreated()
        {
            if (++z_index > 50) z_index = 0;
            zIndex = z_index;

            // Outside play mode only zIndex is set; child lookups and sizing wait for runtime.
            if (!UnityExtensions.isRuntime()) return;

            base.onCreated();

            myProgressbarBack = getChildByName<MeshAnimatorObject>("ProgressbarBack");
            myProgressbarPart0 = getChildByName<MeshAnimatorObject>("ProgressbarPart0");
            myProgressbarHalfPartWidth0 = myProgressbarPart0.getSize().x/2;
            myProgressbarPart1 = getChildByName<MeshAnimatorObject>("ProgressbarPart1");
            myProgressbarPartWidth1 = myProgressbarPart1.getSize().x;
            myProgressbarPart2 = getChildByName<MeshAnimatorObject>("ProgressbarPart2");
            myProgressbarHalfPartWidth2 = myProgressbarPart2.getSize().x/2;
            myOriginalWidthPart1 = myProgressbarPart1.getSize().x;
            // The widest the middle can get is the gap between the inner edges of the two caps;
            // dividing by its original width gives the x scale of a full bar.
            myMaxWidthPart1 = myProgressbarPart2.transform.position.x - myProgressbarPart0.transform.position.x - myProgressbarPart0.getSize().x/2 - myProgressbarPart2.getSize().x/2;
            myProgressbarPartMaxScale1 = myMaxWidthPart1/myOriginalWidthPart1;

            resizeBar((myCurrentValue - myMinValue)/(myMaxValue - myMinValue));
        }

        public override void serialize(JsonSerializer serializer)
        {
            base.serialize(serializer);
            serializer.add("minValue", myMinValue);
            serializer.add("maxValue", myMaxValue);
            serializer.add("currentValue", myCurrentValue);
        }

        protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate)
        {
            // These fields are read before base and onCreated run, so the first resizeBar uses the
            // loaded range and value.
            myMinValue = serializer.getFloat("minValue", 0);
            myMaxValue = serializer.getFloat("maxValue", 1);
            myCurrentValue = serializer.getFloat("currentValue", 0);
            
            base._unSerializeImpl(serializer, false);
            if(callOnCreate)onCreated();
        }

        private static Stack<ProgressBarControl> myProgressBarControlPool = new Stack<ProgressBarControl>();

        public static void growPool(int size, string resourceName)
        {
            // Creates inactive instances until the pool holds size of them; a pool that is already
            // that large is left alone.
            for (int i = myProgressBarControlPool.Count; i < size; i++)
            {
                ProgressBarControl tt = createProgressBarControl(resourceName);
                tt.setActive(false);
                myProgressBarControlPool.Push(tt);
            }
        }
        
        public static ProgressBarControl getFromPool(string resourceName)
        {
            // An empty pool creates a new instance. Otherwise resourceName is not used, and the
            // popped instance comes back as it was pooled, inactive if growPool made it.
            if (myProgressBarControlPool.Count == 0)
            {
                return createProgressBarControl(resourceName);
            }
            return myProgressBarControlPool.Pop();
        }
        
        public static void pushToPool(ProgressBarControl progressBarControl)
        {
            // The instance goes back as it is; it is not deactivated here.
            myProgressBarControlPool.Push(progressBarControl);
        }
        
        public float getValue()
        {
            return myCurrentValue;
        }
		
        public void setValue(float value, bool forceUpdateMesh = false)
        {
            value = Mathf.Clamp(value, myMinValue, myMaxValue);
            // An unchanged value skips the redraw unless forceUpdateMesh asks for one, for example
            // after setMinValue or setMaxValue, which do not redraw.
            if (myCurrentValue != value)
            {
                myCurrentValue = value;
            }
            else if (!forceUpdateMesh)
            {
                return;
            }
            resizeBar((myCurrentValue-myMinValue)/(myMaxValue - myMinValue));
        }
        
        public float getMinValue()
        {
            return myMinValue;
        }
		
        public void setMinValue(float value)
        {
            myMinValue = value;
        }
        
        public float getMaxValue()
        {
            return myMaxValue;
        }
		
        public void setMaxValue(float value)
        {
            myMaxValue = value;
        }
        
        /// <summary>
        /// value is the 0..1 fraction. The middle is scaled to that share of its maximum, and its
        /// centre is placed half its scaled width right of the left cap's edge. The right cap
        /// follows its end. Example: left cap at x 0 with width 2, middle width 4, max scale 5 and
        /// fraction 0.5 give scale 2.5, half width 5, middle centre 6 and right cap at 11 plus its
        /// own half width.
        /// </summary>
        private void resizeBar(float value)
        {
            if (!UnityExtensions.isRuntime()) return;
            
            myProgressbarPart1.transform.localScale = myProgressbarPart1.transform.localScale.SetX(myProgressbarPartMaxScale1 * value);
			
            float halfWidth = myProgressbarPartWidth1 * myProgressbarPart1.transform.localScale.x / 2;
            var part1LocalPos = myProgressbarPart1.transform.localPosition;
            myProgressbarPart1.transform.localPosition = new Vector3(myProgressbarPart0.transform.localPosition.x + myProgressbarHalfPartWidth0 + halfWidth,part1LocalPos.y,part1LocalPos.z);

            var part2LocalPos = myProgressbarPart2.transform.localPosition;
            myProgressbarPart2.transform.localPosition = new Vector3(myProgressbarPart1.transform.localPosition.x + halfWidth + myProgressbarHalfPartWidth2,part2LocalPos.y,part2LocalPos.z);
        }

        public static ProgressBarControl createProgressBarControl(string resourceName)
        {
            var progressBarControl = Core.windowManager.createAsControl<ProgressBarControl>(resourceName);

            // The control is filled from the window file under Data/Windows named by resourceName.
            progressBarControl.loadFromFile(Str.create("Data/Windows/" + resourceName));

            // The holder is created once, on first use, and every instance created here is added
            // to it.
            if (myProgressBarControlsHolder == null)
            {
                myProgressBarControlsHolder = createObject<BaseObject>();
                myProgressBarControlsHolder.name = "ProgressBarControlsHolder";
                Core.park(myProgressBarControlsHolder.transform);
            }

            myProgressBarControlsHolder.addChild(progressBarControl);

            return progressBarControl;
        }

        public float getAlpha()
        {
            // Alpha is read from the background only, as the w component of its HSBA; setAlpha
            // writes the same value to all four parts.
            return myProgressbarBack.myMeshAnimator.getHSBA().w;
        }
		
        public void setAlpha(float i)
        {
            myProgressbarBack.myMeshAnimator.setAlpha(i);
            myProgressbarPart0.myMeshAnimator.setAlpha(i);
            myProgressbarPart1.myMeshAnimator.setAlpha(i);
            myProgressbarPart2.myMeshAnimator.setAlpha(i);
        }
    }
}
