/*
 * Plays a scripted dialogue as a timed sequence of frames in a popup window. Each DialogFrame
 * holds optional background and left/right character resources, one line of text and a display
 * time, and is read from and written to JSON with empty fields left out. Dialog.start shows the
 * frame at myCurrentFrame and queues a job that, after that frame's time, calls startNextFrame,
 * which advances the index and calls start again. Past the last frame the popup and the dialog are
 * destroyed. The popup is opened on the first shown frame and reused for the frames after it.
 */
using System.Collections.Generic;
using ni.algo.types;
using ni.async;
using ni.events;
using ni.serialization;
using ni.ui;
using ni.utils.str;

namespace ni.game.briefings
{
	public class DialogFrame: ISerializable
	{
		public Str myBackgroundRes;
		public Str myLeftRes;
		public Str myRightRes;
		public string myLeftText;
		public string myRightText;
		public int myTime;
		
		/// <summary>
		/// Only non-empty resources and texts are written, but the time is always written, so
		/// unSerialize has to supply a default for every other key that may be absent.
		/// </summary>
		public void serialize (JsonSerializer serializer)
		{
			if(!Str.isNullOrEmpty(myBackgroundRes))
				serializer.add("background", myBackgroundRes);
			if(!Str.isNullOrEmpty(myLeftRes))
				serializer.add("left", myLeftRes);
			if(!Str.isNullOrEmpty(myRightRes))
				serializer.add("right", myRightRes);
			if(!string.IsNullOrEmpty(myLeftText))
				serializer.add("leftText", myLeftText);
			if(!string.IsNullOrEmpty(myRightText))
				serializer.add("rightText", myRightText);
			serializer.add("time", myTime);
		}
		
		public void unSerialize (JsonSerializer serializer)
		{
			myBackgroundRes = serializer.getStr("background");
			myLeftRes = serializer.getStr("left");
			myRightRes = serializer.getStr("right");
			myLeftText = serializer.getString("leftText", string.Empty);
			myRightText = serializer.getString("rightText", string.Empty);
			// A missing time reads as 0, so that frame's advance job is queued with a zero delay.
			myTime = serializer.getInt("time", 0);
		}
	}
	
	public class Dialog: Destroyable, ISerializable
	{
		private int myCurrentFrame = 0;
		private FunctionJob myDialogJob = null;
		private DialogWindow framePopup = null;

		private string myName;

		/// <summary>
		/// Frames are shown in list order, and unSerialize appends to this list in the order of the
		/// JSON array.
		/// </summary>
		private List<DialogFrame> myFrames = new List<DialogFrame>();

		public Dialog (HookHandler destroyHandler = null) : base(destroyHandler)
		{
		}

		public void serialize (JsonSerializer serializer)
		{
			serializer.add("name", myName);
			serializer.add("type", "dialog");
			var frames = serializer.addArray("frames");
			foreach(var frame in myFrames)
			{
				frame.serialize(frames.addItem());
			}
		}
		
		public void unSerialize (JsonSerializer serializer)
		{
			myName = serializer.getString("name", string.Empty);
			var framesArray = serializer.getArray("frames");
			for(int i = 0; i < framesArray.size(); ++i)
			{
				var frame = framesArray.getItem(i);
				var dialogFrame = new DialogFrame();
				dialogFrame.unSerialize(frame);
				myFrames.Add(dialogFrame);
			}
		}

		public void start()
		{
			// In editor mode no window is opened, and any pending advance job is cancelled so the
			// sequence stops here.
			if(Core.EDITOR_MODE)
			{
				cancelJob();
				return;
			}

			if(myCurrentFrame < myFrames.Count)
			{
				var frame = myFrames[myCurrentFrame];
				
				if(framePopup == null)
				{
					framePopup = Core.windowManager.openWindow<DialogWindow>(strDataWindows_DialogScreen, WindowType.Popup);
					framePopup.currentDialog = this;
				}
				
				// With no background the setter is not called, so the popup keeps whatever
				// background an earlier frame set.
				if(!Str.isNullOrEmpty(frame.myBackgroundRes))
				{					
					framePopup.setBackRes(frame.myBackgroundRes);
				}
				
				if(!Str.isNullOrEmpty(frame.myLeftRes))
				{
					framePopup.setLeftCharacterRes(frame.myLeftRes);
					framePopup.setLeftCharacterActive(true);
				}else
				{
					framePopup.setLeftCharacterActive(false);
				}
				
				if(!Str.isNullOrEmpty(frame.myRightRes))
				{
					framePopup.setRightCharacterRes(frame.myRightRes);
					framePopup.setRightCharacterActive(true);					
				}else
				{
					framePopup.setRightCharacterActive(false);					
				}
				
				// Left text takes priority: when both texts are set, only the left one is shown.
				// The second argument is false only for the first frame.
				if(!string.IsNullOrEmpty(frame.myLeftText))
				{
					framePopup.setLeftCharacterText(frame.myLeftText, myCurrentFrame > 0);					
				}else if(!string.IsNullOrEmpty(frame.myRightText))
				{
					framePopup.setRightCharacterText(frame.myRightText, myCurrentFrame > 0);					
				}else
				{
					framePopup.setTextBoxActive(false);					
				}
				
				// This job drives the whole sequence. With three frames, the jobs advance the
				// index 0→1→2, and the next start call sees index 3, which is not below Count, so
				// it ends the dialog.
				myDialogJob = Core.jobProcessor.queueJob(frame.myTime, delegate () {
					startNextFrame();
				}, "DialogJob");   
			}else
			{
				if(framePopup != null)
				{
					framePopup.destroy();
				}
				destroy();
			}
		}
		
		public void startNextFrame()
		{
			myCurrentFrame++;
			
			start();
		}
		
		/// <summary>
		/// Only rewinds the index. The popup and any queued job are left as they are, and start
		/// must be called to show frame 0 again.
		/// </summary>
		public void resetCurrentFrame()
		{
			myCurrentFrame = 0;
		}
		
		public void cancelJob()
		{
			// Does nothing when no frame has been queued yet.
			if(myDialogJob != null)
				Core.jobProcessor.cancelJob(myDialogJob);		
		}
		
		private static readonly Str strDataWindows_DialogScreen = Str.create("Data/Windows/DialogScreen");
	}
}
