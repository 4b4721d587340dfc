/*
 * Builds, restores and saves a level-editor entity whose visual is a MeshAnimator loaded from
 * resources by object name. A name-based constructor or the JSON constructor fills the private
 * fields. createEntity then builds the entity, its components and the animator from those fields,
 * and unSerialize applies a saved JSON object to that already built entity. serialize writes the
 * entity back and leaves out values that equal their defaults or the transform registry's values,
 * so unSerialize and the JSON constructor must fall back to the same defaults for a round trip to
 * hold. setClickDelegate, getInfo, serialize and unSerialize all read components from myEntity, so
 * createEntity must run first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ni.serialization;
using ni.utils.str;
using ni.animation.mesh;
using ni.@async;
using ni.utils.math;
using ni.exceptions;
using ni.game.based;
using ni.game.logic;
using ni.editors;
using ni.ee.components;

namespace ni.ee {
	/// <summary>
	/// The fields hold creation settings only; after createEntity the live values sit on the
	/// entity's components and the animator, and serialize reads those instead of these fields.
	/// </summary>
	public class MeshAnimatorSerializer : CommonSerializer {
		/// <summary>
		/// Set by createEntity and again by unSerialize from the entity's MeshAnimatorComponent; it
		/// stays null until one of them runs.
		/// </summary>
		private MeshAnimator myMeshAnimator;
		
		// mainly used for scenes to determine what MeshAnimator to create.
		private Str myMeshAnimatorObjectName;
		
		// Both scenes and movie tools need the sequenceName upon creation.
		private Str mySequenceName;

		/// <summary>
		/// createEntity applies this only when it is above zero, so 0, the JSON default, keeps the
		/// animator's own sequence rate.
		/// </summary>
		private int mySequenceFps;
		
		#region hydra_working_fill
		private int myLayerNumber;
		private bool myStopAnimation;
		/// <summary>
		/// Starts as Str.Empty, so createEntity assigns a non-null locale even when a name-only
		/// constructor was used.
		/// </summary>
		private Str myMeshAnimatorObjectNameLocale = Str.Empty;
		/// <summary>
		/// 6 is the default camera index: serialize omits "camera" when the animator reports 6, and
		/// both readers fall back to 6, so all three places must agree.
		/// </summary>
		private int myCameraIndex = 6;
		private bool myUseTiling;
		/// <summary>
		/// Read only when myUseTiling is set; the JSON constructor defaults both scales to 1, while
		/// the name constructors leave them at 0 with tiling off.
		/// </summary>
		private float myTilingScaleX;
		private float myTilingScaleY;
		/// <summary>
		/// Both flags default to true, matching serialize, which writes them only when they are
		/// false.
		/// </summary>
		private bool myUseAlphaWithCollider = true;
		private bool myEnableAtRuntime = true;
		/// <summary>
		/// True only through the JSON constructor; createEntity passes it to setSequence as its
		/// second argument.
		/// </summary>
		private bool myForceSwitchingSequence;
		#endregion hydra_working_fill
		
		//-------------------
		// FOLLOWING METHODS USED TO CREATE THIS OBJECT BEFORE SERIALIZATION OPERATIONS
		// ADDITIONAL PROPERTIES OF THIS OBJECT MUST BE SET BEFORE CALL CREATE METHOD
		//-------------------		
		public MeshAnimatorSerializer(Str meshAnimatorObjectName) {
			myMeshAnimatorObjectName = meshAnimatorObjectName;
		}
		
		public MeshAnimatorSerializer(Str meshAnimatorObjectName, Str sequenceName) {
			myMeshAnimatorObjectName = meshAnimatorObjectName;
			mySequenceName = sequenceName;
		}
		
		/// <summary>
		/// Fps, camera and the flags keep the field defaults above.
		/// </summary>
		public MeshAnimatorSerializer(Str meshAnimatorObjectName, Str sequenceName, int layerNumber) {
			myMeshAnimatorObjectName = meshAnimatorObjectName;
			mySequenceName = sequenceName;
			myLayerNumber = layerNumber;
		}
		//-------------------

		public MeshAnimatorSerializer(JsonSerializer serializer) {
			// Reads the keys that serialize writes, with matching defaults, so createEntity can
			// rebuild a saved object. For example, an object without "camera" gets camera 6.
			myMeshAnimatorObjectName = serializer.getStr("name");
			myMeshAnimatorObjectNameLocale = serializer.getStr("name.locale");
			mySequenceName = serializer.getStr("sequenceName");
			// Always true here, so entities created from JSON request a forced switch when
			// createEntity sets their sequence.
			myForceSwitchingSequence = true;
			myLayerNumber = serializer.getInt("layerNumber", 0);
			mySequenceFps = serializer.getInt("fps", 0);
			myCameraIndex = serializer.getInt("camera", 6);
			myUseAlphaWithCollider = serializer.getBool("useAlphaWithCollider", true);
			myEnableAtRuntime = serializer.getBool("enableAtRuntime", true);
			myStopAnimation = serializer.getBool("stopAnimation", false);
			myUseTiling = serializer.getBool("useTiling", false);
			myTilingScaleX = serializer.getFloat("tilingScaleX", 1);
			myTilingScaleY = serializer.getFloat("tilingScaleY", 1);
		}
        
		public MeshAnimator getMeshAnimator() {
			return myMeshAnimator;
		}
      
		/// <summary>
		/// Reads keys straight from serializer rather than from the fields. myEntity must already
		/// hold MeshAnimatorComponent, NameComponent, LabelComponent, LayerComponent and
		/// TransformDataComponent.
		/// </summary>
		public override void unSerialize(JsonSerializer serializer) {
			base.unSerialize(serializer);
			
			MeshAnimatorComponent meshAnimatorComponent = myEntity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
			// The saved object name feeds the error message and is the transform registry key
			// further down.
			Str ob = serializer.getStr("name");
			myMeshAnimator = meshAnimatorComponent.meshAnimator;
			try {
               myMeshAnimator.setSequence(serializer.getStr("sequenceName"), myForceSwitchingSequence);
			}
			catch(IllegalArgumentException) {
               Debug.LogError("Sequence not found: " + serializer.getString("sequenceName", string.Empty) + " for object: " + ob);
               myMeshAnimator.setSequence(myMeshAnimator.getDefaultSequence(), false);
			}
			// -1 marks a missing "fps" key, and the current rate is then left as it is; any value
			// of 0 or above is applied.
			int setSequenceIndex = serializer.getInt("fps", -1);
			if(setSequenceIndex > -1) {
				myMeshAnimator.setCurrentSequenceFPS(setSequenceIndex);
			}
			int cameraIndex = serializer.getInt("camera", 6);
			myMeshAnimator.setCameraIndex(cameraIndex);
			//color
			float h = LevelEditorUtils.editorHueToUnityHue(serializer.getInt("hue", 0));
			float s = LevelEditorUtils.editorSaturationToUnitySaturation(serializer.getInt("saturation", 0));
			float l = LevelEditorUtils.editorLightnessToUnityLightness(serializer.getInt("lightness", 0));
			float a = LevelEditorUtils.editorAlphaToUnityAlpha(serializer.getInt("alpha", 100));
			Vector4 hsbaValues = new Vector4(h, s, l, a);
			myMeshAnimator.setHSBA(hsbaValues);
			//color tints
			float rT = serializer.getFloat("redTint", 1);
			float gT = serializer.getFloat("greenTint", 1);
			float bT = serializer.getFloat("blueTint", 1);
			float aT = serializer.getFloat("alphaTint", 0);
			Vector4 rgbTintValues = new Vector4(rT, gT, bT, aT);
			myMeshAnimator.setRGBT(rgbTintValues);
			//set transform data: name, nameLocale, x, y, scaleX, scaleY, angles
			NameComponent nameComponent = myEntity.getComponent<NameComponent>(NameComponent.index);
			nameComponent.setName(myEntity, serializer.getStr("nameComponentData"));
			nameComponent.NameLocale = serializer.getStr("name.locale");
			// Runs after the name is set and copies the ObjectSelector registry scale for this
			// serializer's type into the labels.
			setObjectSelectorScale();
			LabelComponent labelComponent = myEntity.getComponent<LabelComponent>(LabelComponent.index);
			// Labels are stored as one ';'-joined string, and empty pieces are skipped. For
			// example, "a;;b" adds a and b.
			Str[] labels = (serializer.getStr("labelComponentData").split(new []{';'}));
			foreach (Str label in labels) {
				if (!Str.isNullOrEmpty(label))
					labelComponent.addLabel(myEntity, label);
			}
			LayerComponent layerComponent = myEntity.getComponent<LayerComponent>(LayerComponent.index);
			layerComponent.myLayer = serializer.getInt("layerNumber", 0);
			TransformDataComponent transfromDataComponent = myEntity.getComponent<TransformDataComponent>(TransformDataComponent.index);
			transfromDataComponent.x = serializer.getFloat("x", 0);
			transfromDataComponent.y = serializer.getFloat("y", 0);
			
			// The registry values for this object name are the baseline: a saved scale is a factor
			// of the registry scale, and saved angles are offsets from the registry angles.
			TransformDataRegistryItem transformDataRegistryItem = TransformDataComponent.getTransformDataRegistryItem(ob);

			// With registry ScaleX 2, a saved scaleX of 1.5 gives 3 and a missing key gives 1 x 2
			// = 2. A product of 0 falls back to the registry scale.
			float scaleX = serializer.getFloat("scaleX", 1) * transformDataRegistryItem.ScaleX;
			if (scaleX == 0) {
				scaleX = transformDataRegistryItem.ScaleX;
			}

			float scaleY = serializer.getFloat("scaleY", 1) * transformDataRegistryItem.ScaleY;
			if (scaleY == 0) {
				scaleY = transformDataRegistryItem.ScaleY;
			}
			
			transfromDataComponent.setScale(scaleX, scaleY); 
			// The resulting angles are absolute (saved offset plus registry angle), which undoes
			// the subtraction in serialize.
			transfromDataComponent.setXYAngle(serializer.getFloat("angle", 0) + transformDataRegistryItem.XYAngle);
			transfromDataComponent.setXZAngle(serializer.getFloat("xzAngle", 0) + transformDataRegistryItem.XZAngle);
			bool useAlphaWithCollider = serializer.getBool("useAlphaWithCollider", true);
			myMeshAnimator.getBaseObject().useAlphaWithCollider = useAlphaWithCollider;
			bool enableAtRuntime = serializer.getBool("enableAtRuntime", true);
			myMeshAnimator.getBaseObject().enableAtRuntime = enableAtRuntime;
			bool stopAnimation = serializer.getBool("stopAnimation", false);
			myMeshAnimator.getBaseObject().stopAnimation = stopAnimation;
			// Mirrors createEntity's stop; when the flag is false, no play call is made here.
			if (stopAnimation) {
				meshAnimatorComponent.meshAnimator.stop(null);
			}
			// Tiling is applied only when the key is true, and the local scale is set from the
			// computed scale first.
			if (serializer.getBool("useTiling", false)) {
				float tilingScaleX = serializer.getFloat("tilingScaleX", 1);
				float tilingScaleY = serializer.getFloat("tilingScaleY", 1);
				meshAnimatorComponent.meshAnimator.transform.localScale = new Vector3(scaleX, scaleY, 1f);
				(meshAnimatorComponent.meshAnimator as MeshAnimatorImpl).tiling(tilingScaleX, tilingScaleY);
			}
            unSerializeDots(serializer);
		}

		/// <summary>
		/// Needs a SerializerComponent with a serializer on myEntity and an ObjectSelector registry
		/// item for that serializer's object type.
		/// </summary>
		private void setObjectSelectorScale() {
			var sc = myEntity.getComponent<SerializerComponent>(SerializerComponent.index);
			Str serializerType = sc.mySerializer.getObjectType();
			LabelComponent labelComponent = myEntity.getComponent<LabelComponent>(LabelComponent.index);
			ObjectSelectorRegistryItem osri = ObjectSelector.getObjectSelectorRegistryItem(serializerType);
			labelComponent.setSelectorScaleX(osri.ScaleX);
			labelComponent.setSelectorScaleY(osri.ScaleY);
		}

		/// <summary>
		/// Writes only values that differ from their defaults, and each default here must match the
		/// one unSerialize or the JSON constructor falls back to.
		/// </summary>
		public override void serialize(JsonSerializer serializer) {
			base.serialize(serializer);
			
			LayerComponent layerComponent = myEntity.getComponent<LayerComponent>(LayerComponent.index);
			MeshAnimatorComponent meshAnimatorComponent = myEntity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
			TransformDataComponent transfromDataComponent = myEntity.getComponent<TransformDataComponent>(TransformDataComponent.index);
			NameComponent nameComponent = myEntity.getComponent<NameComponent>(NameComponent.index);
			MeshAnimator meshAnimator = meshAnimatorComponent.meshAnimator;
			// The animator's name is both the saved "name" and the transform registry key used
			// further down.
			Str name = meshAnimator.getName();
			serializer.add("type", meshAnimator.getAnimatorType());
			serializer.add("name", name);
			if(!Str.isNullOrEmpty(nameComponent.Name)) {
				serializer.add("nameComponentData", (nameComponent.Name).String);
			}
			if (!Str.isNullOrEmpty(nameComponent.NameLocale)) {
				serializer.add("name.locale", nameComponent.NameLocale.String);
			}
			LabelComponent labelComponent = myEntity.getComponent<LabelComponent>(LabelComponent.index);
			// Labels are joined with ';' and no trailing separator. For example, [a, b, c] becomes
			// "a;b;c".
			String labelData = String.Empty;
			List<Str> labels = labelComponent.myLabels;
			for (int i = 0; i < labels.Count; i++) {
				if (i == labels.Count - 1) {
					labelData += labels[i].String;
				}
				else {
					labelData += labels[i].String + ";";
				}
			}
			if (StringUtils.isValidString(labelData)) {
				serializer.add("labelComponentData", labelData);
			}
			serializer.add("sequenceName", meshAnimator.getCurrentSequenceName());
			int seqFps = meshAnimator.getCurrentSequenceFPS();
			// -1 means the registry has no fps for this name and sequence. With registry 24, a
			// current 24 writes nothing and 30 writes 30. With no entry, a current 30 writes
			// nothing and 25 writes 25.
			int fromRegSeqFps = MeshAnimator.getFPSFromRegistry(meshAnimator.getName().String, meshAnimator.getCurrentSequenceName().String);
			//serialize fps only if defined in registry and is different than from registry, or is not defined in the registry and is not default
			if ((fromRegSeqFps != -1 && seqFps != fromRegSeqFps) || (fromRegSeqFps == -1 && seqFps != 30)) {
				serializer.add("fps", meshAnimator.getCurrentSequenceFPS());
			}
			if (meshAnimator.getCameraIndex() != 6) {
				serializer.add("camera", meshAnimator.getCameraIndex());
			}
			serializer.add("layerNumber", layerComponent.myLayer);
			// Position is rounded to two digits before the zero test, so a value that rounds to 0
			// is not written.
			float x = NIMathUtils.roundXdigits(transfromDataComponent.x, 2);
			if(x != 0) serializer.add("x", x);
			
			float y = NIMathUtils.roundXdigits(transfromDataComponent.y, 2);
			if(y != 0) serializer.add("y", y);
			TransformDataRegistryItem transformDataRegistryItem = TransformDataComponent.getTransformDataRegistryItem(name);

			// Scale is saved relative to the registry scale and angles as offsets from the
			// registry angles, mirroring unSerialize. For example, component ScaleX 3 with
			// registry 2 saves 1.5, and equal values save nothing.
			float scaleX = transfromDataComponent.getScaleX() / transformDataRegistryItem.ScaleX;
			if(scaleX != 1) serializer.add("scaleX", scaleX);
			
			float scaleY = transfromDataComponent.getScaleY() / transformDataRegistryItem.ScaleY;
			if(scaleY!= 1) serializer.add("scaleY", scaleY);
			
			float angle = transfromDataComponent.getXYAngle() - transformDataRegistryItem.XYAngle;
			if(angle != 0) serializer.add("angle", angle);
			
			float xzAngle = transfromDataComponent.getXZAngle() - transformDataRegistryItem.XZAngle;
			if(xzAngle != 0) serializer.add("xzAngle", xzAngle);
			// The three flags are written only when they differ from their load defaults (true,
			// true, false).
			if (!meshAnimator.getBaseObject().useAlphaWithCollider) {
				serializer.add("useAlphaWithCollider", false);
			}
			if (!meshAnimator.getBaseObject().enableAtRuntime) {
				serializer.add("enableAtRuntime", false);
			}
			if (meshAnimator.getBaseObject().stopAnimation) {
				serializer.add("stopAnimation", true);
			}
			
			//hsb
			Vector4 hsba = meshAnimator.getHSBA();
			// Hue, saturation and lightness are written only when nonzero, and alpha only below 1,
			// matching the load defaults.
			if (hsba.x != 0) {
				serializer.add("hue", LevelEditorUtils.unityHueToEditorHue(hsba.x));
			}
			if (hsba.y != 0) {
				serializer.add("saturation", LevelEditorUtils.unitySaturationToEditorSaturation(hsba.y));
			}
			if(hsba.z != 0) {
				serializer.add("lightness", LevelEditorUtils.unityLightnessToEditorLightness(hsba.z));
			}
			if (hsba.w < 1) {
				serializer.add("alpha", LevelEditorUtils.unityAlphaToEditorAlpha(hsba.w));
			}
			//rgb tints
			Vector4 rgbt = meshAnimator.getRGBT();
			if (rgbt.x != 1) {
				serializer.add("redTint", rgbt.x);
			}
			if (rgbt.y != 1) {
				serializer.add("greenTint", rgbt.y);
			}
			if (rgbt.z != 1) {
				serializer.add("blueTint", rgbt.z);
			}
			if (rgbt.w != 0) {
				serializer.add("alphaTint", rgbt.w);
			}
			
			// Tiling is saved only for MeshAnimatorImpl animators that report isTiled; scales of 1
			// are left out because unSerialize defaults them to 1.
			if ((meshAnimatorComponent.meshAnimator as MeshAnimatorImpl) != null && (meshAnimatorComponent.meshAnimator as MeshAnimatorImpl).isTiled()) {
				serializer.add("useTiling", true);
				float tilingScaleX = (meshAnimatorComponent.meshAnimator as MeshAnimatorImpl).getTilingScaleX();
				float tilingScaleY = (meshAnimatorComponent.meshAnimator as MeshAnimatorImpl).getTilingScaleY();
				if (tilingScaleX != 1f) {
					serializer.add("tilingScaleX", tilingScaleX);
				}
				if (tilingScaleY != 1f) {
					serializer.add("tilingScaleY", tilingScaleY);
				}
			}
			
			serializeDots(serializer);
		}

		/// <summary>
		/// The new serializer carries only the object name, so sequence, layer, camera and flags
		/// fall back to the field defaults.
		/// </summary>
		public override CommonSerializer create() {
			return new MeshAnimatorSerializer(myMeshAnimatorObjectName);
		}

		/// <summary>
		/// Adds dots, time manager and mesh animator components and loads the animator by object
		/// name. It then applies sequence, camera, fps, flags and the registry transform, and
		/// finally registers the entity and its hover events.
		/// </summary>
		public override VersionedEntity createEntity() {
			base.createEntity(); //creates myEntity
			
			NameComponent nameComponent = myEntity.getComponent<NameComponent>(NameComponent.index);
			nameComponent.GameObjectType = myMeshAnimatorObjectName; //used at Selector for selecting behaviour
			nameComponent.NameLocale = myMeshAnimatorObjectNameLocale;
			LayerComponent layerComponent = myEntity.getComponent<LayerComponent>(LayerComponent.index);
			layerComponent.myLayer = myLayerNumber;

			// The dots list is cleared before addGlobalDots fills it.
			DotsComponent dotsComponent = myEntity.addComponentAndReturn<DotsComponent>(Core.entityEngine.createComponent<DotsComponent>());
			dotsComponent.myDots.clear();
			addGlobalDots();

			TimeManagerComponent timeManagerComponent = myEntity.addComponentAndReturn<TimeManagerComponent>(Core.entityEngine.createComponent<TimeManagerComponent>());
			
			timeManagerComponent.gameplayTime = true;
			MeshAnimatorComponent meshAnimatorComponent = myEntity.addComponentAndReturn<MeshAnimatorComponent>(Core.entityEngine.createComponent<MeshAnimatorComponent>());
			myMeshAnimator = MeshAnimator.createFromResource(myMeshAnimatorObjectName, true);
			meshAnimatorComponent.meshAnimator = myMeshAnimator;
			myMeshAnimator.transform.position = new Vector3(0.0f, 0.0f, 0.001f);
			if (!Str.isNullOrEmpty(mySequenceName)) {
				try {
					// On an unknown sequence name, the error is logged and the default sequence is
					// used instead.
					myMeshAnimator.setSequence(mySequenceName, myForceSwitchingSequence);
				}
				catch(IllegalArgumentException) {
					Debug.LogError("Sequence not found: " + mySequenceName);
					myMeshAnimator.setSequence(myMeshAnimator.getDefaultSequence(), false);
				}
			}
			else {
				//must always set sequence to id==0, to be able to switch to different sequences (otherway -1 is not valid, the current sequence items will be taken)
				myMeshAnimator.setSequence(myMeshAnimator.getDefaultSequence(), false);
			}
			myMeshAnimator.setCameraIndex(myCameraIndex);
			// Only a positive rate overrides the sequence's own fps.
			if (mySequenceFps > 0) {
				myMeshAnimator.setCurrentSequenceFPS(mySequenceFps);
			}
			myMeshAnimator.getBaseObject().useAlphaWithCollider = myUseAlphaWithCollider;
			myMeshAnimator.getBaseObject().enableAtRuntime = myEnableAtRuntime;
			// In editor mode the animator is always enabled; myEnableAtRuntime decides only
			// outside it, while the flag itself is still stored on the base object for serialize.
			myMeshAnimator.setEnabled(Core.EDITOR_MODE ? true : myEnableAtRuntime);
			myMeshAnimator.getBaseObject().stopAnimation = myStopAnimation;
			if(myStopAnimation) {
				myMeshAnimator.stop(null);
			}
			else {
				myMeshAnimator.play();
			}
			TransformComponent transformComponent = myEntity.getComponent<TransformComponent>(TransformComponent.index);
			// The TransformComponent points at the animator's Unity transform. The registry scale
			// and angles become the starting transform data, which is then pushed to that
			// transform.
			transformComponent.myTransform = myMeshAnimator.transform;
			TransformDataComponent transformDataComponent = myEntity.getComponent<TransformDataComponent>(TransformDataComponent.index);
			TransformDataRegistryItem registryItem = TransformDataComponent.getTransformDataRegistryItem(myMeshAnimatorObjectName);
			float scaleX = registryItem.ScaleX;
			float scaleY = registryItem.ScaleY;
			transformDataComponent.setScaleX(scaleX);
			transformDataComponent.setScaleY(scaleY);
			transformDataComponent.setXYAngle(registryItem.XYAngle);
			transformDataComponent.setXZAngle(registryItem.XZAngle);
			transformDataComponent._system_setUpdateTransform(transformComponent.myTransform);
			// The animator is cast to MeshAnimatorImpl for tiling, as in unSerialize.
			if (myUseTiling) {
				(myMeshAnimator as MeshAnimatorImpl).tiling(myTilingScaleX, myTilingScaleY);
			}
			Core.entityEngine.addEntity(myEntity);
			// Both hover delegates capture myEntity and fire enter and leave events through the
			// event router.
			myMeshAnimator.getBaseObject().addOnHoverEnterDelegate(delegate {
				Core.eventRouter.fireEvent(new EntityHoverEnterEvent(myEntity));
			});
			myMeshAnimator.getBaseObject().addOnHoverLeaveDelegate(delegate {
				Core.eventRouter.fireEvent(new EntityHoverLeaveEvent(myEntity));
			});
			setObjectSelectorScale();
			return myEntity;
		}

		/// <summary>
		/// Needs createEntity to have run; the delegate becomes the animator's left-button click
		/// listener.
		/// </summary>
		public override void setClickDelegate(VoidDelegate clickDelegate) {
			MeshAnimatorComponent meshAnimatorComponent = myEntity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
			MeshAnimator meshAnimator = meshAnimatorComponent.meshAnimator;
			meshAnimator.setLBClickListener(clickDelegate);
		}
		
		/// <summary>
		/// Each line of the info text ends with CRLF, and the name line appears only when a name is
		/// set. Line breaks inside the sequence name are removed so it stays on one line.
		/// </summary>
		public override string getInfo() {
			LayerComponent layerComponent = myEntity.getComponent<LayerComponent>(LayerComponent.index);
			MeshAnimatorComponent meshAnimatorComponent = myEntity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
			MeshAnimator meshAnimator = meshAnimatorComponent.meshAnimator;
			string infoText = getObjectType().String + "\r\n";
			infoText += "layer: " + layerComponent.myLayer + "\r\n";
			infoText += "sequence: " + meshAnimator.getCurrentSequenceName().replace("\n", string.Empty).replace("\r", string.Empty) + "\r\n";
			NameComponent nameComponent = myEntity.getComponent<NameComponent>(NameComponent.index);
			if(!Str.isNullOrEmpty(nameComponent.Name)) infoText += "name: " + nameComponent.Name + "\r\n";

			return infoText;
		}
	}
}
