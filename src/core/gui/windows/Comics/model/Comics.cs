/*
 * Data and playback for a comic sequence: an ordered list of frames, each with a background
 * resource, text and a display time, read from and written to JSON. start opens a ComicsWindow
 * once, points it at this comic, initializes it, and queues a job after the current frame's time
 * that advances to the next frame. Stepping past the last frame ends the sequence through
 * complete. complete cancels the pending job, then either calls the completion delegate or, when
 * none is set, destroys the window and this object. In editor mode, start only cancels the job.
 */
using System;
using System.Collections.Generic;
using ni.@async;
using ni.tween;
using ni.tween.ease;
using ni.ui;
using ni.utils.str;
using UnityEngine;
using ni.serialization;
using ni.algo.types;
using ni.events;
using ni.game.based;

namespace ni.game.briefings {
	public class ComicsFrame : ISerializable {
		public Str myBackgroundRes;
		public string myComicsText;
		
		/// <summary>
		/// Passed as the delay when start queues the advance job; defaults to 0 when absent.
		/// </summary>
		public int myTime;
		
		public ComicsFrame() {
			
		}
		
		public void serialize(JsonSerializer serializer) {
			// An empty background or invalid text is left out of the output; on reading, missing
			// text becomes an empty string.
			if(!Str.isNullOrEmpty(myBackgroundRes)) {
				serializer.add("background", myBackgroundRes);
			}
			if(StringUtils.isValidString(myComicsText)) {
				serializer.add("text", myComicsText);
			}
			serializer.add("time", myTime);
		}
		
		public void unSerialize(JsonSerializer serializer) {
			myBackgroundRes  = serializer.getStr("background");
			myComicsText = serializer.getString("text", string.Empty);
			
			myTime = serializer.getInt("time", 0);
		}
	}
	
	public class Comics : Destroyable, ISerializable {

		private List<ComicsFrame> myFrames = new List<ComicsFrame>();
		private int myCurrentFrame = 0;
		private FunctionJob myComicsJob;
		private ComicsWindow framePopup = null;

		private string myName;

		private VoidDelegate myOnCompleteDelegate;

		private static readonly Str strDataWindows_ComicsScreen = Str.create("Data/Windows/ComicsScreen");

		public Comics() : base(null) { 
		}

		public void serialize (JsonSerializer serializer) {
			serializer.add("name", myName);
			JsonSerializer.Array framesArray = serializer.addArray("frames");
			foreach(ComicsFrame frame in myFrames) {
				frame.serialize(framesArray.addItem());
			}
		}
		
		public void unSerialize(JsonSerializer serializer) {
			myName = serializer.getString("name", string.Empty);
			JsonSerializer.Array framesArray = serializer.getArray("frames");
			// Frames are appended to myFrames, which is not cleared first.
			for(int i = 0; i < framesArray.size(); ++i) {
				JsonSerializer frameSerializer = framesArray.getItem(i);
				ComicsFrame frame = new ComicsFrame();
				frame.unSerialize(frameSerializer);
				myFrames.Add(frame);
			}
		}

		/// <summary>
		/// These getters index myFrames directly, so myCurrentFrame must be between 0 and Count -
		/// 1.
		/// </summary>
		public string getCurrentFrameText() {
			return myFrames[myCurrentFrame].myComicsText;
		}
		public Str getCurrentFrameBackgroundRes() {
			return myFrames[myCurrentFrame].myBackgroundRes;
		}
		
		public int getCurrentFrameIndex() {
			return myCurrentFrame;
		}

		public int getFramesCount() {
			return myFrames.Count;
		}

		public void start() {
			if (Core.EDITOR_MODE) {
				cancelJob();
				return;
			}
			// Example: with 3 frames, the third frame's job raises the index to 3, which is not
			// below 3, so complete runs.
			if(myCurrentFrame < myFrames.Count) {
				if(framePopup == null) {
				    framePopup = Core.windowManager.openWindow<ComicsWindow>(strDataWindows_ComicsScreen);
				    framePopup.currentComics = this;
				}
				framePopup.initialize();
				myComicsJob = Core.jobProcessor.queueJob(
				    myFrames[myCurrentFrame].myTime, 
				    delegate {
					startNextFrame();
				    },
				    "ComicsJob"
				);
             
			} else {
				complete();
			}
		}

		public void onComplete(VoidDelegate onCompleteDelegate) {
			myOnCompleteDelegate = onCompleteDelegate;
		}

		public void complete() {
			cancelJob();
			// With a delegate set, the window and this object stay alive, and the delegate's owner
			// can close them with destroyFramePopup and destroy.
			if(myOnCompleteDelegate != null) {
				myOnCompleteDelegate();
			}
			else {
				destroyFramePopup();
				destroy();
			}
		}

		public void destroyFramePopup() {
			if(framePopup != null) framePopup.destroy();
		}
		
		public void startNextFrame() {
			cancelJob();
			++myCurrentFrame;
			start();
		}
		
		public void startPreviousFrame() {
		    cancelJob();
		    --myCurrentFrame;
		    start();
		}
		
		public void cancelJob() {
			if(myComicsJob != null) {
				Core.jobProcessor.cancelJob(myComicsJob);
				myComicsJob = null;
			}
		}

		/// <summary>
		/// Pausing cancels the queued job and resuming calls resumeJob on it; myComicsJob keeps its
		/// reference in both cases.
		/// </summary>
		public void setTimerPause(bool isPaused) {
			if(myComicsJob != null) {
				if(isPaused) {
					Core.jobProcessor.cancelJob(myComicsJob);
				}
				else {
					Core.jobProcessor.resumeJob(myComicsJob);
				}
			}
			
		}
	}
}
