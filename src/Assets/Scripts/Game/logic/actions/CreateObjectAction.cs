using ni.ee;
using ni.utils.str;
using ni.ee.components;
using ni.animation.mesh;
using UnityEngine;
using ni.serialization;
using ni.game.logic.features;
using ni.@async;
using ni.game.spots;
using ni.game.units;
using ni.tween;
using ni.tween.ease;
using ni.utils;
#if UNITY_IPHONE || UNITY_ANDROID || UNITY_WP8
#else
#endif



namespace ni.game.logic.actions
{
    public class CreateObjectAction : ActionBase
    {
        private Str myRole;
        private Str myDot;
        
        private bool myVisible = true;
        private float myScaleX = 1;
        private float myScaleY = 1;
        private float myAngle = 0;
        private float myXZAngle = 0;
        private Str mySequence;
        private int myFPS;
        private int myCamera;
        private bool mySuperposePivots;
        private float myHue = 0;
        private float mySaturation = 0;
        private float myLightness = 0;
        private float myAlpha;

        private float myXOffset;
        private float myYOffset;
        private float myZOffset;

        private Str[] myDotsForCopy = null;
        private bool myCopyFlip;
        private string myAnimation;

		public CreateObjectAction()
        {
        
        }

        public override ActionBase createInstance()
        {
            return new CreateObjectAction();
        }

        static Str str_produceTween = Str.create("produceTween");

        public Str getRole()
        {
            return myRole;
        }

        public Str getSequence()
        {
            return mySequence;
        }

        public Str getObjName()
        {
            return myObjName;
        }

        public Str getDot()
        {
            return myDot;
        }

        public bool getCopyFlip()
        {
            return myCopyFlip;
        }


        public override void loadFromJson(JsonSerializer json)
        {
            base.loadFromJson(json);
            myRole = json.getStr("role", Str.Empty);
            myDot = json.getStr("dot", Str.Empty);

            mySequence = json.getStr("sequence", Str.Empty);
            myFPS = json.getInt ("fps", -1);
            myCamera = json.getInt ("camera", -1);
            
            myVisible = !json.getBool ("invisible");
            myScaleX = json.getFloat ("scaleX", 1);
            myScaleY = json.getFloat ("scaleY", 1);
            myAngle = json.getFloat ("angle", 0);
            myXZAngle = json.getFloat ("xzAngle", 0);

            myXOffset = json.getFloat ("xOffset", 0);
            myYOffset = json.getFloat ("yOffset", 0);
            myZOffset = json.getFloat ("zOffset", 0);

            myAnimation = json.getString ("animation", null);

            Str dotsForCopy = json.getStr("copyDots");
            if (!Str.isNullOrEmpty(dotsForCopy)) {
            	myDotsForCopy = dotsForCopy.split(';');
            }

            myCopyFlip = json.getBool("copyFlip", false);

            mySuperposePivots = json.getBool ("superposePivots");

            myHue = LevelEditorUtils.editorHueToUnityHue (json.getInt ("hue", 0)); 
            mySaturation = LevelEditorUtils.editorSaturationToUnitySaturation (json.getInt ("saturation", 0));
            myLightness = LevelEditorUtils.editorLightnessToUnityLightness (json.getInt ("lightness", 0));
            myAlpha = LevelEditorUtils.editorAlphaToUnityAlpha (json.getInt ("alpha", 100));
        }
		
		public override void process (FeatureBase feature, VersionedEntity entity, VoidDelegate complete)
        {
            log.info ("Process CreateObjectAction:" +
                " feature.name = " + feature.getName().String + ", role = " + myRole.String);

			
			VersionedEntity newEntity = createNewEntity (false);

			LayerComponent newLayerComponent = newEntity.getComponent<LayerComponent> (LayerComponent.index);
			LayerComponent entityLayerComponent = entity.getComponent<LayerComponent> (LayerComponent.index);
			newLayerComponent.myLayer = entityLayerComponent.myLayer;
			
			if (myDotsForCopy != null) {
				for (int i=0; i<myDotsForCopy.Length; ++i) {
					DotsComponent.copyDot(entity, newEntity, myDotsForCopy[i]);
				}
			}

			if (myCopyFlip) {
				TransformDataComponent newEntityTransform = newEntity.getComponent<TransformDataComponent>(TransformDataComponent.index);
				TransformDataComponent entityTransform = entity.getComponent<TransformDataComponent> (TransformDataComponent.index);
				if (entityTransform.getScaleX() < 0f) {
					newEntityTransform.setScaleX(-newEntityTransform.getScaleX());
				}
				if (entityTransform.getScaleY() < 0f) {
					newEntityTransform.setScaleY(-newEntityTransform.getScaleY());
				}
			}


			NameComponent newName = newEntity.getComponent<NameComponent>(NameComponent.index);
			newName.setName(newEntity, myObjName);

			if (myAnimation == "produce") {
				Dot dotForEntity = DotsComponent.getDotForEntity (entity, SystemStrings.str_smallSelector);
				if (dotForEntity == null) {
					dotForEntity = DotsComponent.getDotForEntity (entity, SystemStrings.str_bigSelector);
				}
				Vector3 srcPosition = entity.getComponent<TransformDataComponent> (TransformDataComponent.index).positionAsVector3();
				Vector3 produceSrcPos = dotForEntity == null ? srcPosition : (srcPosition + dotForEntity.myPosition);
				Vector3 dotPos = DotsComponent.getDotAbsolutePositionForEntity (entity, myDot);
				produceSrcPos.SetZ (dotPos.z + myZOffset);
			
				ITween tween = TweenEffects.moveEntityTween (newEntity, produceSrcPos, dotPos, true, 0.3f, EaseExponential.easeOut);
				if (tween != null)
				{
					tween.setTweenCompletedDelegate (()=> {
						finishProcess(entity, newEntity);
						complete();
					});
					tween.rewind ();
					TweenEngine.addTween (tween);
					entity.getComponent<TweenComponent> (TweenComponent.index).addTween (str_produceTween, tween);
				}
				else
				{
					finishProcess(entity, newEntity);
					complete();
				}
			}
			else
			{
				finishProcess(entity, newEntity);
				complete();
			}
        }

        private void finishProcess(VersionedEntity entity, VersionedEntity newEntity)
        {
            UnitsManager.placeEntityAtDot(newEntity, myDot, entity, mySuperposePivots, myXOffset, myYOffset, myZOffset);
            Core.gameObjectDescriptorManager.bindEntity(newEntity);
            Core.eventRouter.fireEvent(new EntityAddedEvent(newEntity));
            addBlackboardValue(entity, newEntity, myNewBlackboard, true);
            addBlackboardValue(entity, newEntity, myBlackboard, false);            
        }
		
		public VersionedEntity createNewEntity(bool bind)
		{												
			VersionedEntity newEntity = Core.gameObjectDescriptorManager.createAndBindEntity (myRole, bind);

			TransformDataComponent transform = newEntity.getComponent<TransformDataComponent> (TransformDataComponent.index);
			transform.setXYAngle (myAngle);
			transform.setXZAngle (myXZAngle);
			transform.setScale (myScaleX, myScaleY);

			MeshAnimatorComponent animatorComponent = newEntity.getComponent<MeshAnimatorComponent> (MeshAnimatorComponent.index);
			MeshAnimator meshAnimator = animatorComponent.meshAnimator;
			if (!myVisible)
			{
				meshAnimator.getBaseObject().setActive(false);
			}
			if (!Str.isNullOrEmpty (mySequence)) {
				meshAnimator.setSequence (mySequence, true);

				if (myFPS != -1)
				{
					meshAnimator.setSequenceFPS (mySequence, myFPS);
				}
			}
			if (myCamera != -1)
			{
				meshAnimator.setCameraIndex (myCamera);
			}		

			meshAnimator.setHSBA (new Vector4 (myHue, mySaturation, myLightness, myAlpha));
			transform.z += myZOffset;

			return newEntity;
		}
    }
} // namespace ni.game.logic.actions
