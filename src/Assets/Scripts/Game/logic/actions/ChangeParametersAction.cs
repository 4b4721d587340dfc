/*
 * Sets an entity's animation sequence FPS, scale, XY and XZ angles, HSBA colour and RGB tint from
 * values loaded from JSON, either at once or as an exponential ease-out over a duration.
 * loadFromJson reads each value and keeps a flag for whether its key was present, and process
 * writes only the flagged parameters. Those go to the entity's TransformDataComponent and to the
 * MeshAnimator held by its MeshAnimatorComponent. With a nonzero duration, process captures the
 * start values and registers a tween that interpolates on each update, then calls complete from
 * the tween's completion delegate; otherwise it sets the values and calls complete directly.
 */
using UnityEngine;
using ni.ee.components;
using ni.game.logic.features;
using ni.utils.str;
using ni.ee;
using ni.tween;
using ni.animation.mesh;
using ni.@async;
using ni.serialization;
using ni.tween.ease;
using ni.utils.math;
using ni.editors;

namespace ni.game.logic.actions
{
    public class ChangeParametersAction :ActionBase
    {		
		/// <summary>
		/// Target values. Hue, saturation, lightness and alpha are stored already converted from
		/// editor integers to the animator's units.
		/// </summary>
		private int myFPS;
		private float myScaleX;	
		private float myScaleY;	
		private float myAngle;	
		private float myXZAngle;	
		private float myHue;	
		private float mySaturation;	
		private float myLightness;	
		private float myAlpha;
		private float myRedTint;
        private float myGreenTint;
        private float myBlueTint;
        private float myAlphaTint;
        		
		/// <summary>
		/// Each flag holds the getter's result for its key, so an action can change any subset of
		/// parameters and leave the rest as they are.
		/// </summary>
		private bool isFPSChanged = false;
		private bool isScaleXChanged = false;		
		private bool isScaleYChanged = false;		
		private bool isAngleChanged = false;
		private bool isXZAngleChanged = false;		
		private bool isHueChanged = false;		
		private bool isSaturationChanged = false;		
		private bool isLightnessChanged = false;		
		private bool isAlphaChanged = false;
		private bool isRGBTChanged = false;

		/// <summary>
		/// Transition length in milliseconds; it is divided by 1000 for the tween. 0, the default,
		/// applies every value at once.
		/// </summary>
		private int myDuration = 0;			


        public ChangeParametersAction()
        {
        }

        public override ActionBase createInstance()
        {
            return new ChangeParametersAction();
        }

        public override void loadFromJson(JsonSerializer json)
        {
            base.loadFromJson(json);
			isFPSChanged = json.getInt("fps", out myFPS);
			isScaleXChanged = json._getFloat("scaleX", out myScaleX, 1.0f);
			isScaleYChanged = json._getFloat ("scaleY", out myScaleY, 1.0f);
			isAngleChanged = json._getFloat ("angle", out myAngle);
			isXZAngleChanged = json._getFloat ("xzAngle", out myXZAngle);

			{
				int editorValue;
				isHueChanged = json.getInt ("hue", out editorValue);
				// The conversion runs even when the key is absent; the result then goes unused
				// because the flag is false.
				myHue = LevelEditorUtils.editorHueToUnityHue (editorValue);
			}
			{
				int editorValue;
				isSaturationChanged = json.getInt ("saturation", out editorValue);
				mySaturation = LevelEditorUtils.editorSaturationToUnitySaturation(editorValue);
			}
			{
				int editorValue;
				isLightnessChanged = json.getInt ("lightness", out editorValue);
				myLightness = LevelEditorUtils.editorLightnessToUnityLightness(editorValue);
			}
			{
				int editorValue;
				// A missing alpha reads as 100 in editor units.
				isAlphaChanged = json.getInt ("alpha", out editorValue, 100);
				myAlpha = LevelEditorUtils.editorAlphaToUnityAlpha(editorValue);
			}

            // Each getter call sits left of the ||, so every tint key is still read after an
            // earlier one has set the flag. The flag is true if any of the four keys is present,
            // and then all four components are applied together, so an absent one takes its
            // default: 1 for red, green and blue, 0 for alphaTint.
            isRGBTChanged = json._getFloat("redTint", out myRedTint, 1.0f);
            isRGBTChanged = json._getFloat("greenTint", out myGreenTint, 1.0f) || isRGBTChanged;
            isRGBTChanged = json._getFloat("blueTint", out myBlueTint, 1.0f) || isRGBTChanged;
            isRGBTChanged = json._getFloat("alphaTint", out myAlphaTint, 0.0f) || isRGBTChanged;

			myDuration = json.getInt ("duration", 0);
        }

        public override void process (FeatureBase feature, VersionedEntity entity, VoidDelegate complete)
        {
			TransformDataComponent tdc = entity.getComponent<TransformDataComponent> (TransformDataComponent.index);
			MeshAnimatorComponent animatorComponent = entity.getComponent<MeshAnimatorComponent> (MeshAnimatorComponent.index);
			MeshAnimator meshAnimator = animatorComponent.meshAnimator;

			// Read once, before branching; HSBA channels that are not changing are written back
			// from this snapshot.
			Vector4 oldHSBA = animatorComponent.meshAnimator.getHSBA();

            Vector4 newRGBT = new Vector4(myRedTint, myGreenTint, myBlueTint, myAlphaTint);

			if (myDuration != 0)
            {
				float oldScaleX = tdc.getScaleX ();	
				float oldScaleY = tdc.getScaleY ();

				// Each delta is the target minus the value at the start. The callback computes
				// target - delta * progress, which is the start value at progress 1 and the target
				// at progress 0. For example, scaleX going from 2 to 0.5 gives a delta of -1.5,
				// and progress 0.5 yields 1.25.
				float deltaScaleX = myScaleX - oldScaleX;			
				float deltaScaleY = myScaleY - oldScaleY;			
				float deltaAngle = myAngle - tdc.getXYAngle();
				float deltaXZAngle = myXZAngle - tdc.getXZAngle();
				
				int deltaFPS = myFPS - animatorComponent.meshAnimator.getCurrentSequenceFPS();
				
				float deltaHue = myHue - oldHSBA.x;				
				float deltaSaturation = mySaturation - oldHSBA.y;			
				float deltaLightness = myLightness - oldHSBA.z;			
				float deltaAlpha = myAlpha - oldHSBA.w;

                Vector4 deltaRGBT = (newRGBT - animatorComponent.meshAnimator.getRGBT());



                ITween tween = new Tween(myDuration / 1000.0f, 1, 0, EaseExponential.easeOut, (object value) => {
					float progress = (float)value;

					if (isFPSChanged) {
						// The product is truncated to int. Going from 20 to 30 fps gives a delta
						// of 10, and progress 0.55 then yields 30 - 5 = 25.
						int newFPS = myFPS - (int)(deltaFPS * progress);
                        meshAnimator.setCurrentSequenceFPS (newFPS);
					}

					if (isScaleXChanged && isScaleYChanged) {
						float newScaleX = myScaleX - deltaScaleX * progress;
						float newScaleY = myScaleY - deltaScaleY * progress;
						tdc.setScale (newScaleX, newScaleY);
					} else if (isScaleXChanged) {
						float newScaleX = myScaleX - deltaScaleX * progress;
						tdc.setScale (newScaleX, oldScaleY);
					} else if (isScaleYChanged) {
						float newScaleY = myScaleY - deltaScaleY * progress;
						tdc.setScale (oldScaleX, newScaleY);
					}
					
					if (isAngleChanged) {						
						float newAngle = myAngle - deltaAngle * progress;
						tdc.setXYAngle(newAngle);
					}
					
					if (isXZAngleChanged) {						
						float newXZAngle = myXZAngle - deltaXZAngle * progress;
						tdc.setXZAngle(newXZAngle);
					}
					
					if (isHueChanged || isSaturationChanged || isLightnessChanged || isAlphaChanged) {
						float newHue = myHue - deltaHue * progress;						
						float newSaturation = mySaturation - deltaSaturation * progress;			
						float newLightness = myLightness - deltaLightness * progress;			
						float newAlpha = myAlpha - deltaAlpha * progress;
						
						meshAnimator.setHSBA(new Vector4( 
							isHueChanged ? newHue : oldHSBA.x,
							isSaturationChanged ? newSaturation : oldHSBA.y,
							isLightnessChanged ? newLightness : oldHSBA.z,
							isAlphaChanged ? newAlpha : oldHSBA.w));
					}

                    if (isRGBTChanged)
                    {
                        meshAnimator.setRGBT(newRGBT - deltaRGBT * progress);
                    }

                }, true);
				
				tween.setTweenCompletedDelegate (()=>{                    
					complete ();															
				});

				// If the animated object is destroyed before the tween finishes, the tween is
				// advanced by int.MaxValue and then destroyed.
				meshAnimator.getBaseObject().addDestroyHandler(()=> {
					if (!tween.isCompleted()) {
						tween.update (int.MaxValue);
						tween.destroy();
					}
				});
				
				tween.rewind();
				TweenEngine.addTween(tween);

			}
            else
        	{
				if (isFPSChanged) {
					meshAnimator.setCurrentSequenceFPS(myFPS);
				}

				if (isScaleXChanged && isScaleYChanged) {
					tdc.setScale(myScaleX, myScaleY);
				} else if (isScaleXChanged) {
					tdc.setScale(myScaleX, tdc.getScaleY ());
				} else if (isScaleYChanged) {
					tdc.setScale(tdc.getScaleX(), myScaleY);
				}
				
				if (isAngleChanged) {						
					tdc.setXYAngle(myAngle);
				}
				
				if (isXZAngleChanged) {						
					tdc.setXZAngle(myXZAngle);
				}
				
				if (isHueChanged || isSaturationChanged || isLightnessChanged || isAlphaChanged) {
					meshAnimator.setHSBA(new Vector4( 
						isHueChanged ? myHue : oldHSBA.x,
						isSaturationChanged ? mySaturation : oldHSBA.y,
						isLightnessChanged ? myLightness : oldHSBA.z,
                        isAlphaChanged ? myAlpha : oldHSBA.w));
				}

                if (isRGBTChanged)
                {
                    meshAnimator.setRGBT(newRGBT);
                }

                // With no duration, complete is called synchronously once all values are set; in
                // the tween branch it runs only from the completion delegate.
                complete ();					
			}
        }
    }
				
} // namespace ni.game.logic.actions
