/*
 * Defines keyframe commands and keyframe parameters for mesh animation, both read from and written
 * to JSON. A command is built by name from a static registry of factory delegates, filled by
 * unSerialize, and run by doCommands against a part animator in array order. PlayCommand and
 * CreateByTemplateCommand hold nested command lists that run later from end-of-animation hooks or
 * on a newly created entity. Each KeyParameter subclass maps one named float onto a single
 * transform or color channel through processTween. KeyParameters holds a fixed set of optional
 * transform values, each with a flag recording whether it was present, and applies only the
 * flagged ones.
 */
using System;
using ni.algo.collection;
using ni.ee;
using ni.ee.components;
using ni.serialization;
using ni.utils;
using ni.utils.math;
using ni.utils.str;

namespace ni.animation.mesh
{
	/**
	 * KeyFrameCommand - команды анимации
	 */
	public class KeyFrameCommand : ISerializable
	{

		/// <summary>
		/// Each call must return a fresh command; loadFromJson calls it once per JSON node and then
		/// fills that instance.
		/// </summary>
		public delegate KeyFrameCommand KeyFrameCommandFabricDelegate();

		/// <summary>
		/// Keyed by the "command" string of a JSON node. "visible" and "invisible" share
		/// VisibleCommand, and the flag comes only from which name was used.
		/// </summary>
		private static HashMap<Str, KeyFrameCommandFabricDelegate> myCommandsMap;

		static KeyFrameCommand()
		{
			myCommandsMap = new HashMap<Str, KeyFrameCommandFabricDelegate>();

			myCommandsMap[Str.create("play")] = () => new PlayCommand();
			myCommandsMap[Str.create("stop")] = () => new StopCommand();
			myCommandsMap[Str.create("destroy")] = () => new DestroyCommand();
			myCommandsMap[Str.create("visible")] = () => new VisibleCommand(true);
			myCommandsMap[Str.create("invisible")] = () => new VisibleCommand(false);
			myCommandsMap[Str.create("createByTemplate")] = () => new CreateByTemplateCommand();
		}

		/// <summary>
		/// Lets other code add command names beyond the built-in six, so loadFromJson can construct
		/// them. It must run before JSON using that name is loaded.
		/// </summary>
		public static void registerFabric(Str name, KeyFrameCommandFabricDelegate fabricMethod)
		{
			myCommandsMap[name] = fabricMethod;
		}

		/// <summary>
		/// Written back as "command" by serialize. For names with no factory, it keeps the name
		/// read from JSON, so that name survives a save.
		/// </summary>
		protected string myCommandName;

		public KeyFrameCommand(string cmdName)
		{
			myCommandName = cmdName;
		}

		/// <summary>
		/// Reads nothing itself. Subclasses call it first and then read their own keys.
		/// </summary>
		public virtual void unSerialize(JsonSerializer serializer)
		{
		}

		public virtual void serialize(JsonSerializer serializer)
		{
			serializer.add("command", myCommandName);
		}

		/// <summary>
		/// composite is the animator that owns the parts, used by CreateByTemplateCommand for
		/// getPart. part is the animator being acted on. The base does nothing, so placeholders for
		/// unknown names are no-ops when run.
		/// </summary>
		public virtual void doCommand(MeshAnimator composite, MeshAnimator part)
		{
		}

		/// <summary>
		/// A null or empty list writes no key at all, which pairs with loadCommandsFromJson
		/// returning null for a missing or empty array.
		/// </summary>
		public static void saveCommandsFromJson(JsonSerializer serializer, string arrayName,
			AutoArray<KeyFrameCommand> commands)
		{
			if (commands != null && commands.size() > 0) {
				var jsonCommands = serializer.addArray(arrayName, null);
				for (var i = 0; i < commands.size(); i++) {
					var cmd = commands[i];
					var jsonCommand = jsonCommands.addItem();
					cmd.serialize(jsonCommand);
				}
			}
		}

		/// <summary>
		/// Returns null rather than an empty array when the key is missing or the array is empty.
		/// doCommands treats null as nothing to run.
		/// </summary>
		public static AutoArray<KeyFrameCommand> loadCommandsFromJson(JsonSerializer serializer, string arrayName)
		{
			var myCommandsJson = serializer.getArray(arrayName);
			if (myCommandsJson != null && myCommandsJson.size() > 0) {
				var array = new AutoArray<KeyFrameCommand>(8);
				for (var i = 0; i < myCommandsJson.size(); i++)
					array[i] = loadFromJson(myCommandsJson.getItem(i));
				return array;
			}

			return null;
		}

		/// <summary>
		/// When the registry gives no factory, the error is logged and a base KeyFrameCommand
		/// carrying the name is returned. It saves the same name back but does nothing when run.
		/// </summary>
		public static KeyFrameCommand loadFromJson(JsonSerializer commandJson)
		{
			var cmdName = commandJson.getStr("command");
			var fabric = myCommandsMap[cmdName];
			if (fabric == null) {
				log.e("red", "MeshAnimator", "Cannot find command: " + cmdName);
				return new KeyFrameCommand(cmdName.String);
			}
			// Only the new instance is filled, so commands loaded from different nodes never share
			// fields.
			var cmd = fabric();
			cmd.unSerialize(commandJson);
			return cmd;
		}

		/// <summary>
		/// Runs the list in order, all on the same part. A null list does nothing.
		/// </summary>
		public static void doCommands(MeshAnimator composite, MeshAnimator part,  AutoArray<KeyFrameCommand> commands)
		{
			if (commands != null) {
				for (var i = 0; i < commands.size(); i++)
					commands[i].doCommand(composite, part);
			}
		}
	}


	public class PlayCommand : KeyFrameCommand
	{
		/// <summary>
		/// Commands run after a single play ends; null when the JSON has none.
		/// </summary>
		private AutoArray<KeyFrameCommand> myEndCommands;

		/// <summary>
		/// -1 means no count was given, and only the value 1 changes doCommand. serialize writes
		/// only positive counts, so 0 is dropped and reloads as -1.
		/// </summary>
		private int myPlayCount = -1;

		public PlayCommand() : base("play")
		{
		}

		public override void unSerialize(JsonSerializer serializer)
		{
			base.unSerialize(serializer);
			myPlayCount = serializer.getInt("playCount", -1);
			myEndCommands = loadCommandsFromJson(serializer, "endCommands");

		}

		public override void serialize(JsonSerializer serializer)
		{
			base.serialize(serializer);
			if (myPlayCount > 0)
				serializer.add("playCount", myPlayCount);
			saveCommandsFromJson(serializer, "endCommands", myEndCommands);
		}

		/// <summary>
		/// With playCount 1, the first end hook stops the part and swaps itself for a hook that
		/// runs myEndCommands. The end commands therefore run on the next firing of the end hook,
		/// not the first. Any other count only calls play and leaves the hook alone.
		/// </summary>
		public override void doCommand(MeshAnimator composite, MeshAnimator part)
		{
			part.play();

			if (myPlayCount == 1) {
				part.setEndAnimationHook((() => {
					part.stop(null);
					part.setEndAnimationHook((() => { doCommands(composite, part, myEndCommands);}));
				}));

			}
		}
	}

	public class StopCommand : KeyFrameCommand
	{
		public StopCommand() : base("stop")
		{
		}

		public override void unSerialize(JsonSerializer serializer)
		{
			base.unSerialize(serializer);
		}

		public override void serialize(JsonSerializer serializer)
		{
			base.serialize(serializer);
		}

		/// <summary>
		/// Stops the target part at once. It holds no state, so serializing writes only the name.
		/// </summary>
		public override void doCommand(MeshAnimator composite, MeshAnimator part)
		{
			part.stop(null);

		}
	}

	/// <summary>
	/// The flag is never serialized. The command name itself ("visible" or "invisible") restores it
	/// through the registry on load.
	/// </summary>
	public class VisibleCommand : KeyFrameCommand
	{
		private bool myVisible;
		public VisibleCommand(bool visible) : base(visible ? "visible" : "invisible")
		{
			myVisible = visible;
		}

		public override void unSerialize(JsonSerializer serializer)
		{
			base.unSerialize(serializer);
		}

		public override void serialize(JsonSerializer serializer)
		{
			base.serialize(serializer);
		}

		public override void doCommand(MeshAnimator composite, MeshAnimator part)
		{
			part.Visible = myVisible;
		}     
	}

	public class CreateByTemplateCommand : KeyFrameCommand
	{
		/// <summary>
		/// Names the composite part used as the template for transform and color. The same name is
		/// passed to MeshAnimatorSerializer to build the new entity.
		/// </summary>
		private Str myPartName;
		private AutoArray<KeyFrameCommand> myCommands;

		public CreateByTemplateCommand() : base("createByTemplate")
		{
		}

		public override void unSerialize(JsonSerializer serializer)
		{
			base.unSerialize(serializer);
			myPartName = serializer.getStr("partName");
			myCommands = loadCommandsFromJson(serializer, "commands");
		}

		public override void serialize(JsonSerializer serializer)
		{
			base.serialize(serializer);
			serializer.add("partName", myPartName);
			saveCommandsFromJson(serializer, "commands", myCommands);
		}

		/// <summary>
		/// Copies the template part's world position, local scale and local Euler y/z onto a new
		/// entity's transform data. It also copies the part's HSBA, starts the new animator, and
		/// runs the nested commands on it. The end hook then hides it and schedules removal of the
		/// entity.
		/// </summary>
		public override void doCommand(MeshAnimator composite, MeshAnimator part)
		{
			var ma = composite.getPart(myPartName);
			var mat = ma.getBaseObject().transform;
			var pos = mat.position;

			var entity = new MeshAnimatorSerializer(myPartName).createEntity();
			var transformData = entity.getComponent<TransformDataComponent>(TransformDataComponent.index);
			transformData.setScale(mat.localScale.x, mat.localScale.y);
			transformData.setXYAngle(mat.localEulerAngles.z);
			transformData.setXZAngle(mat.localEulerAngles.y);
			// Only x and y are rounded to two digits; z is passed through as is.
			transformData.setPosition(
				new UnityEngine.Vector3(NIMathUtils.roundXdigits(pos.x, 2), NIMathUtils.roundXdigits(pos.y, 2),
					pos.z));

			var transformComponent = entity.getComponent<TransformComponent>(TransformComponent.index);
			transformData._system_setUpdateTransform(transformComponent.myTransform);

			var mac = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
			mac.meshAnimator.setHSBA(ma.getHSBA());
			mac.meshAnimator.play();
			// Runs after play() with the new animator as part, so a nested "stop" or "invisible"
			// overrides the play just started.
			doCommands(composite, mac.meshAnimator, myCommands);
			// Pauses and hides right away, but queues removal on the gameplay processor instead of
			// removing the entity inside the animator's own callback.
			mac.meshAnimator.setEndAnimationHook(() => {
				mac.meshAnimator.Pause = true;
				mac.meshAnimator.Visible = false;
				Core.gameplayProcessor.queueJob(0, () => {
					destroyEntity(entity, mac.meshAnimator);
				}, "destroyEntity", false, 0);
			});
		}

		/// <summary>
		/// Applies the entity's level-unload policies, when it has that component, before removing
		/// the entity from the engine.
		/// </summary>
		private void destroyEntity(VersionedEntity entity, MeshAnimator ma)
		{
			var policies = entity.getComponent<LevelUnloadedPoliciesComponent>(LevelUnloadedPoliciesComponent.index);
			if (policies != null)
				policies.apply(entity);
			Core.entityEngine.removeEntity(entity);
		}
	}

	public class DestroyCommand : KeyFrameCommand
	{
		public DestroyCommand() : base("destroy")
		{
		}

		public override void unSerialize(JsonSerializer serializer)
		{
			base.unSerialize(serializer);
		}

		public override void serialize(JsonSerializer serializer)
		{
			base.serialize(serializer);
		}

		/// <summary>
		/// Empty at run time; the command only carries its name through load and save.
		/// </summary>
		public override void doCommand(MeshAnimator composite, MeshAnimator part)
		{
		}
	}

	
	/// <summary>
	/// One named float for a keyframe. processTween receives the value to write, not necessarily
	/// myValue. getDefaultValue returns 0 unless overridden: the scale, alpha and per-channel tint
	/// types return 1.
	/// </summary>
	public abstract class KeyParameter
	{
		private Str myName;
		private float myValue;
		public KeyParameter(Str name, float value)
		{
			myName = name;
			myValue = value;
		}

		public Str getName()
		{
			return myName;
		}

		public float getValue()
		{
			return myValue;
		}

		public virtual float getDefaultValue()
		{
			return 0.0f;
		}

		public virtual void processTween(MeshAnimatorImpl ma, float value)
		{
		}

		/// <summary>
		/// Writes a single key named after the parameter. unSerialize reads it back from a node's
		/// first key.
		/// </summary>
		public void serialize(JsonSerializer serializer)
		{
			serializer.add(myName.String, myValue);
		}

		/// <summary>
		/// Fallback from unSerialize for unrecognized keys. Its processTween is the base no-op.
		/// </summary>
		public class Nope : KeyParameter
		{
			public Nope() : base(str_nope, 0.0f)
			{
			}

		}

		public class X : KeyParameter
		{
			public X(float value) : base(str_x, value)
			{
			}

			/// <summary>
			/// Replaces only local x and keeps local y and z.
			/// </summary>
			public override void processTween(MeshAnimatorImpl ma, float value)
			{
				var pos = ma.getBaseObject().transform.localPosition;
				ma.getBaseObject().transform.localPosition = new UnityEngine.Vector3(value, pos.y, pos.z);
			}
		}

		public class Y : KeyParameter
		{
			public Y(float value) : base(str_y, value)
			{
			}

			public override void processTween(MeshAnimatorImpl ma, float value)
			{
				var pos = ma.getBaseObject().transform.localPosition;
				ma.getBaseObject().transform.localPosition = new UnityEngine.Vector3(pos.x, value, pos.z);
			}
		}

		public class Z : KeyParameter
		{
			public Z(float value) : base(str_z, value)
			{
			}

			public override void processTween(MeshAnimatorImpl ma, float value)
			{
				var pos = ma.getBaseObject().transform.localPosition;
				ma.getBaseObject().transform.localPosition = new UnityEngine.Vector3(pos.x, pos.y, value);
			}
		}

		public class ScaleX : KeyParameter
		{
			public ScaleX(float value) : base(str_scaleX, value)
			{
			}

			/// <summary>
			/// Sets local x scale and forces z scale to 1 whatever it was before.
			/// </summary>
			public override void processTween(MeshAnimatorImpl ma, float value)
			{
				var scale = ma.getBaseObject().transform.localScale;
				ma.getBaseObject().transform.localScale = new UnityEngine.Vector3(value, scale.y, 1.0f);
			}

			public override float getDefaultValue()
			{
				return 1.0f;
			}
		}

		public class ScaleY : KeyParameter
		{
			public ScaleY(float value) : base(str_scaleY, value)
			{
			}

			public override void processTween(MeshAnimatorImpl ma, float value)
			{
				var scale = ma.getBaseObject().transform.localScale;
				ma.getBaseObject().transform.localScale = new UnityEngine.Vector3(scale.x, value, 1.0f);
			}

			public override float getDefaultValue()
			{
				return 1.0f;
			}
		}

		public class Angle : KeyParameter
		{
			public Angle(float value) : base(str_angle, value)
			{
			}

			/// <summary>
			/// Rebuilds world rotation as Euler(0, current y, value), so any x rotation is lost.
			/// For example, current (10, 30, 5) with value 45 gives (0, 30, 45).
			/// </summary>
			public override void processTween(MeshAnimatorImpl ma, float value)
			{
				ma.getBaseObject().transform.rotation = UnityEngine.Quaternion.Euler(0,
					ma.getBaseObject().transform.rotation.eulerAngles.y, value);
			}
		}

		public class XZAngle : KeyParameter
		{
			public XZAngle(float value) : base(str_xzAngle, value)
			{
			}
			/// <summary>
			/// Euler(0, value, current z): sets yaw, keeps z, and clears x.
			/// </summary>
			public override void processTween(MeshAnimatorImpl ma, float value)
			{
				ma.getBaseObject().transform.rotation = UnityEngine.Quaternion.Euler(0, value,
					ma.getBaseObject().transform.rotation.eulerAngles.z);
			}
		}

		//for hsba
		public class Hue : KeyParameter
		{
			public Hue(float value) : base(str_hue, value)
			{
			}

			/// <summary>
			/// Hue is stored in HSBA x unscaled, unlike saturation and brightness.
			/// </summary>
			public override void processTween(MeshAnimatorImpl ma, float value)
			{
				var hsba = ma.getHSBA();
				hsba = new UnityEngine.Vector4(value, hsba.y, hsba.z, hsba.w);
				ma.setHSBA(hsba);
			}
		}

		public class Saturation : KeyParameter
		{
			public Saturation(float value) : base(str_saturation, value)
			{
			}

			public override void processTween(MeshAnimatorImpl ma, float value)
			{
				var hsba = ma.getHSBA();
				// Saturation comes in on a 0–100 scale and is divided by 100, so 50 becomes 0.5 in
				// HSBA y.
				hsba = new UnityEngine.Vector4(hsba.x, (value / 100.0f), hsba.z, hsba.w);
				ma.setHSBA(hsba);
			}
		}

		public class Brightness : KeyParameter
		{
			public Brightness(float value) : base(str_brightness, value)
			{
			}

			public override void processTween(MeshAnimatorImpl ma, float value)
			{
				var hsba = ma.getHSBA();
				// Brightness uses the same 0–100 scale, stored in HSBA z.
				hsba = new UnityEngine.Vector4(hsba.x, hsba.y, (value / 100.0f), hsba.w);
				ma.setHSBA(hsba);
			}
		}

		public class Alpha : KeyParameter
		{
			public Alpha(float value) : base(str_alpha, value)
			{
			}

			public override void processTween(MeshAnimatorImpl ma, float value)
			{
				var hsba = ma.getHSBA();
				// Alpha is stored unscaled in HSBA w.
				hsba = new UnityEngine.Vector4(hsba.x, hsba.y, hsba.z, value);
				ma.setHSBA(hsba);
			}

			public override float getDefaultValue()
			{
				return 1.0f;
			}
		}

		//for RGBT
		public class RedTint : KeyParameter
		{
			public RedTint(float value) : base(str_redTint, value)
			{
			}

			/// <summary>
			/// Writes RGBT x. The green, blue and tint types write y, z and w the same way.
			/// </summary>
			public override void processTween(MeshAnimatorImpl ma, float value)
			{
				var rgbt = ma.getRGBT();
				rgbt = new UnityEngine.Vector4(value, rgbt.y, rgbt.z, rgbt.w);
				ma.setRGBT(rgbt);
			}

			public override float getDefaultValue()
			{
				return 1.0f;
			}
		}

		public class GreenTint : KeyParameter
		{
			public GreenTint(float value) : base(str_greenTint, value)
			{
			}

			public override void processTween(MeshAnimatorImpl ma, float value)
			{
				var rgbt = ma.getRGBT();
				rgbt = new UnityEngine.Vector4(rgbt.x, value, rgbt.z, rgbt.w);
				ma.setRGBT(rgbt);
			}

			public override float getDefaultValue()
			{
				return 1.0f;
			}
		}

		public class BlueTint : KeyParameter
		{
			public BlueTint(float value) : base(str_blueTint, value)
			{
			}

			public override void processTween(MeshAnimatorImpl ma, float value)
			{
				var rgbt = ma.getRGBT();
				rgbt = new UnityEngine.Vector4(rgbt.x, rgbt.y, value, rgbt.w);
				ma.setRGBT(rgbt);
			}

			public override float getDefaultValue()
			{
				return 1.0f;
			}
		}

		public class Tint : KeyParameter
		{
			public Tint(float value) : base(str_tint, value)
			{
			}

			public override void processTween(MeshAnimatorImpl ma, float value)
			{
				var rgbt = ma.getRGBT();
				rgbt = new UnityEngine.Vector4(rgbt.x, rgbt.y, rgbt.z, value);
				ma.setRGBT(rgbt);
			}

			/// <summary>
			/// Unlike the channel tints, the neutral tint value is 0.
			/// </summary>
			public override float getDefaultValue()
			{
				return 0.0f;
			}
		}

		/// <summary>
		/// unSerialize matches these names as string literals, so a renamed key must change in both
		/// places.
		/// </summary>
		static Str str_nope = Str.create("nope");
		static Str str_x = Str.create("x");
		static Str str_y = Str.create("y");
		static Str str_z = Str.create("z");
		static Str str_scaleX = Str.create("scaleX");
		static Str str_scaleY = Str.create("scaleY");
		static Str str_angle = Str.create("angle");
		static Str str_xzAngle = Str.create("xzAngle");
		static Str str_hue = Str.create("hue");
		static Str str_saturation = Str.create("saturation");
		static Str str_brightness = Str.create("brightness");
		static Str str_alpha = Str.create("alpha");
		static Str str_redTint = Str.create("redTint");
		static Str str_greenTint = Str.create("greenTint");
		static Str str_blueTint = Str.create("blueTint");
		static Str str_tint = Str.create("tint");
		
		/// <summary>
		/// Takes the node's first key as the name and its float as the value, defaulting to 0. For
		/// example, {"saturation": 50} yields Saturation(50). Any other key yields Nope, and the
		/// value is dropped.
		/// </summary>
		public static KeyParameter unSerialize(JsonSerializer serializer)
		{
			var name = serializer.getNodeKey(0);
			var value = serializer.getFloat(serializer.getNodeKey(0), 0.0f);
			switch (name) {
				case "x": return new X(value);
				case "y": return new Y(value);
				case "z": return new Z(value);
				case "scaleX": return new ScaleX(value);
				case "scaleY": return new ScaleY(value);
				case "angle": return new Angle(value);
				case "xzAngle": return new XZAngle(value);
					
				case "hue": return new Hue(value);
				case "saturation": return new Saturation(value);
				case "brightness": return new Brightness(value);
				case "alpha": return new Alpha(value);
					
				case "redTint": return new RedTint(value);
				case "greenTint": return new GreenTint(value);
				case "blueTint": return new BlueTint(value);
				case "tint": return new Tint(value);
				default: return new Nope();
			}
		}
	}


	/// <summary>
	/// Each value has an myIs flag; only flagged values are written or applied.
	/// </summary>
	public class KeyParameters : ISerializable
	{
		public float myX;
		public bool myIsX;

		public float myY;
		public bool myIsY;

		public float myZ;
		public bool myIsZ;

		public float myScaleX;
		public bool myIsScaleX;

		public float myScaleY;
		public bool myIsScaleY;

		public float myAngle;
		public bool myIsAngle;

		public float myXZAngle;
		public bool myIsXZAngle;
		
		public KeyParameters()
		{
		}

		public virtual void unSerialize(JsonSerializer serializer)
		{
			// x and y are read through the two-digit rounding getter, the rest unrounded. Each
			// flag takes the getter's boolean result.
			myIsX = serializer._getFloatRounded2("x", out myX, 0.0f);
			myIsY = serializer._getFloatRounded2("y", out myY, 0.0f);
			myIsZ = serializer._getFloat("z", out myZ, 0.0f);
			myIsScaleX = serializer._getFloat("scaleX", out myScaleX, 0.0f);
			myIsScaleY = serializer._getFloat("scaleY", out myScaleY, 0.0f);
			myIsAngle = serializer._getFloat("angle", out myAngle, 0.0f);
			myIsXZAngle = serializer._getFloat("xzAngle", out myXZAngle, 0.0f);
		}

		/// <summary>
		/// Writes only flagged values, so keys absent on load stay absent after a save.
		/// </summary>
		public virtual void serialize(JsonSerializer serializer)
		{
			if (myIsX)
				serializer.add("x", myX);
			if (myIsY)
				serializer.add("y", myY);
			if (myIsZ)
				serializer.add("z", myZ);
				
			if (myIsScaleX)
				serializer.add("scaleX", myScaleX);
			if (myIsScaleY)
				serializer.add("scaleY", myScaleY);
			if (myIsAngle)
				serializer.add("angle", myAngle);
			if (myIsXZAngle)
				serializer.add("xzAngle", myXZAngle);
		}
		
		
		/// <summary>
		/// Unflagged position and scale axes keep their current values, and z scale is always
		/// forced to 1. Angle is applied before xzAngle, and the second reads the z the first set,
		/// so both survive. For example, angle 30 then xzAngle 90 gives Euler(0, 90, 30).
		/// </summary>
		public void applyTransform(MeshAnimator ma)
		{
			var pos = ma.getBaseObject().transform.localPosition;
			var x = myIsX ? myX : pos.x;
			var y = myIsY ? myY : pos.y;
			var z = myIsZ ? myZ : pos.z;
			ma.getBaseObject().transform.localPosition = new UnityEngine.Vector3(x, y, z);

			var scale = ma.getBaseObject().transform.localScale;
			var sx = myIsScaleX ? myScaleX : scale.x;
			var sy = myIsScaleY ? myScaleY : scale.y;
			ma.getBaseObject().transform.localScale = new UnityEngine.Vector3(sx, sy, 1.0f);
			
			if (myIsAngle)
				ma.getBaseObject().transform.rotation = UnityEngine.Quaternion.Euler(0,
					ma.getBaseObject().transform.rotation.eulerAngles.y, myAngle);
			if (myIsXZAngle)
				ma.getBaseObject().transform.rotation = UnityEngine.Quaternion.Euler(0, myXZAngle, 
					ma.getBaseObject().transform.rotation.eulerAngles.z);
		}
	}

}
