/*
 * Describes one mesh part's keyframe. It loads and saves its frame, part name, sequence, camera,
 * commands and tween parameters as JSON. At play time, process resolves the part, switches its
 * sequence if needed and calls applyTransform. It then builds one tween per parameter toward the
 * nearest keyframe of the same part that holds a parameter with that name, and caches the list
 * until it is cleared. Each TweenParam then applies its interpolated value on frames inside its
 * range, which may wrap past the end of the sequence.
 */
using System.Collections.Generic;
using ni.serialization;
using ni.utils.str;
using ni.algo.collection;

namespace ni.animation.mesh
{

	public class KeyFrame : KeyParameters
	{
		
		public Str myPartName;
		public int myFrame;
		public Str mySequence;
		/// <summary>
		/// This default holds only until unSerialize runs, which falls back to 0 when "camera" is
		/// absent.
		/// </summary>
		public int myCamera = 6;
		
		public MeshAnimator myPart;

		public AutoArray<KeyFrameCommand> myCommands;
		

		/// <summary>
		/// These are the start values this keyframe tweens from; other keyframes of the same part
		/// look up matching names here to find their end values.
		/// </summary>
		private List<KeyParameter> myTweenParameters;
		/// <summary>
		/// This cache is built by process and emptied by _reset, so the next process call rebuilds
		/// it.
		/// </summary>
		private List<TweenParam> myTweens;
		
		public List<TweenParam> getTweens()
		{
			return myTweens;
		}

		public override void unSerialize(JsonSerializer serializer)
		{

			myPartName = serializer.getStr("partName");
			mySequence = serializer.getStr("sequence");
			myFrame = serializer.getInt("frame", 0);
			myCamera = serializer.getInt("camera", 0);
			base.unSerialize(serializer);

			myCommands = KeyFrameCommand.loadCommandsFromJson(serializer, "commands");
            
			// If "tweens" is absent, the existing parameter list is left as it is, which is null
			// on a fresh instance.
			var paramJson = serializer.getArray("tweens");
			if (paramJson != null) {
                
				myTweenParameters = new List<KeyParameter>();
				for (var i = 0; i < paramJson.size(); i++) {
					var parameter = KeyParameter.unSerialize(paramJson.getItem(i));
					myTweenParameters.Add(parameter);
				}
			}
		}

		public void addTweenParameters(KeyParameter keyParameter)
		{
			if (myTweenParameters == null)
				myTweenParameters = new List<KeyParameter>();
			myTweenParameters.Add(keyParameter);
		}

		public void clearTweenParameters()
		{
			myTweenParameters?.Clear();
			// Dropping the parameters also clears the cached tweens, so they are rebuilt from the
			// new set.
			_reset();
		}

		public void _reset()
		{
			myTweens?.Clear();
		}

		public override void serialize(JsonSerializer serializer)
		{
			serializer.add("frame", myFrame);
			serializer.add("partName", myPartName);
			if (Str.isNullOrEmpty(mySequence) == false)
				serializer.add("sequence", mySequence);
			serializer.add("camera", myCamera);
			base.serialize(serializer);

			// A null or empty list writes no "tweens" key, and unSerialize then reads the
			// parameters back as null.
			if (myTweenParameters != null && (myTweenParameters.Count > 0)) {
				var arrayNode = serializer.addArray("tweens", null);
				for (var i = 0; i < myTweenParameters.Count; i++)
					myTweenParameters[i].serialize(arrayNode.addItem());
			}

			KeyFrameCommand.saveCommandsFromJson(serializer, "commands", myCommands);
		}


		private delegate bool CreateTween(KeyFrame nextKeyFrame);

		private void findEndOfTween(AutoArray<KeyFrame> keyFrames, int cFrame, CreateTween tweenEnd)
		{
			for (var i = cFrame + 1; i < keyFrames.size(); i++) {
				var key = keyFrames[i];
				if (tweenEnd(key)) {
					return;
				}
			}
			for (var i = 0; i < cFrame; i++) {
				var key = keyFrames[i];
				if (tweenEnd(key)) {
					return;
				}
			}
		}
		
		/// <summary>
		/// Holds one parameter's frame range, its start and end values, and the frame count that
		/// the interpolation runs over.
		/// </summary>
		public class TweenParam
		{
			private MeshAnimatorImpl ma;
			private readonly int frameStart;
			private readonly int frameFinish;
			private readonly int framesCount;
			private readonly KeyParameter param;
			private readonly float startValue;
			private readonly float finishValue;

			public TweenParam(MeshAnimatorImpl ma, int frameStart, int frameFinish, int framesCount,
				KeyParameter param, float startValue, float finishValue
			)
			{
				this.ma = ma;
				this.frameStart = frameStart;
				this.frameFinish = frameFinish;
				this.framesCount = framesCount;
				this.param = param;
				this.startValue = startValue;
				this.finishValue = finishValue;
			}

			public bool runTween(int frame)
			{
				if (ni.utils.math.NIMathUtils.insideCircularSegment(frameStart, frameFinish, frame) == false)
					return false;
				// The offset from frameStart is eased over framesCount, with finishValue minus
				// startValue passed as the total change.
				var i = frame - frameStart;
				if (i < 0)
					i += framesCount;
				var value = ni.tween.ease.EaseLinear.easeNone(i, framesCount, startValue,
					finishValue - startValue);
				param.processTween(ma, value);
				return false;
			}
		}

		/// <summary>
		/// Returns the first tween parameter in keyFrame whose name equals key, or null when
		/// keyFrame has none.
		/// </summary>
		private KeyParameter _findEndKeyParameter(KeyFrame keyFrame, Str key)
		{
			var parameters = keyFrame.myTweenParameters;
			if (parameters == null)
				return null;
			for (int j = 0; j < parameters.Count; j++) {
				var param = parameters[j];
				if (param.getName() == key)
					return param;
			}

			return null;
		}

		/// <summary>
		/// Searches forward from keyFrameIndex and then wraps from index 0, skipping the index
		/// itself and any keyframe for another part; with four keyframes and index 2, it checks 3,
		/// 0, 1.
		/// </summary>
		private KeyFrame _findEndKeyFrame(AutoArray<KeyFrame> keyFrames, KeyFrame keyFrame, int keyFrameIndex, Str key,
			out KeyParameter param
		)
		{
			param = null;
			for (var i = keyFrameIndex + 1; i < keyFrames.size(); i++) {
				var kf = keyFrames[i];
				if (keyFrame.myPartName == kf.myPartName) {
					param = _findEndKeyParameter(kf, key);
					if (param != null)
						return kf;
				}

			}

			for (var i = 0; i < keyFrameIndex; i++) {
				var kf = keyFrames[i];
				if (keyFrame.myPartName == kf.myPartName) {
					param = _findEndKeyParameter(kf, key);
					if (param != null)
						return kf;
				}

			}

			return null;
		}

		public List<TweenParam> process(MeshAnimatorImpl parent, AutoArray<KeyFrame> keyFrames, KeyFrame keyFrame,
			int keyFrameIndex, bool isGameplayTime
		)
		{
			// getPart caches the resolved part, and a missing part yields null without building
			// tweens.
			var ma = (MeshAnimatorImpl) getPart(parent);
			if (ma == null) {
				return null;
			}

			if (Str.isNullOrEmpty(keyFrame.mySequence) == false) {
				var indexSequence = ma.getSequenceIndex(keyFrame.mySequence);
				// The sequence is set only when it differs, so a sequence that is already running
				// is not restarted.
				if (ma.getCurrentSequenceIndex() != indexSequence)
					ma.setSequence(keyFrame.mySequence, true);
			}

			applyTransform(ma);

			if (myTweenParameters != null) {
				// Tweens are built once; later calls return the cached list until _reset or
				// clearTweenParameters empties it.
				if (myTweens == null || myTweens.Count == 0) {
					myTweens = new List<TweenParam>();
					for (var i = 0; i < myTweenParameters.Count; i++) {
						var tp = myTweenParameters[i];
						KeyParameter param;
						var endKeyFrame = _findEndKeyFrame(keyFrames, keyFrame, keyFrameIndex, tp.getName(), out param);
						if (endKeyFrame != null && param != null) {
							// An end keyframe on the same frame gives a one-frame tween that holds
							// the start value.
							if (keyFrame.myFrame == endKeyFrame.myFrame) {
								endKeyFrame = keyFrame;
								var tpp = new TweenParam(ma, keyFrame.myFrame, endKeyFrame.myFrame, 1, tp,
									tp.getValue(), tp.getValue()
								);
								myTweens.Add(tpp);
							} else {

								var totalFrames = calculateFrames(ma, myFrame, endKeyFrame.myFrame);
								var tpp = new TweenParam(ma,
									keyFrame.myFrame, endKeyFrame.myFrame,
									totalFrames,
									tp,
									tp.getValue(), param.getValue()
								);
								myTweens.Add(tpp);
							}
						} else {
							// With no matching end parameter, the value is held at this keyframe's
							// own frame.
							endKeyFrame = keyFrame;
							var tpp = new TweenParam(ma,
								keyFrame.myFrame, endKeyFrame.myFrame,
								1,
								tp,
								tp.getValue(), tp.getValue()
							);
							myTweens.Add(tpp);
						}
					}
				}
			}

			return myTweens;
		}

		private int calculateFrames(MeshAnimatorImpl parent, int startFrame, int finishFrame)
		{
			// The range wraps past the sequence end: with a 100-frame sequence, start 90 and
			// finish 10 give 100 - 90 + 10 = 20 frames.
			if (finishFrame < startFrame)
				return parent.getCurrentSequenceFrameCount() - startFrame + finishFrame;
			return finishFrame - startFrame;
		}

		public MeshAnimator getPart(MeshAnimator parent)
		{
			// The lookup repeats on later calls until it returns a part.
			if (myPart == null)
				myPart = parent.getPart(myPartName);
			return myPart;
		}
	}

}
