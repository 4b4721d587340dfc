/*
 * Plays a list of dialogue frames in a briefing window. Each frame can show up to two character
 * portraits and one speech balloon. BriefingFrame holds one frame's portrait paths, its left or
 * right text and its duration. Briefing reads and writes these frames as a "frames" JSON array.
 * start() shows the frame at myCurrentFrame, animates the balloon and queues a timed job; that job
 * calls startNextFrame, which moves the index forward and calls start again. When the index passes
 * the last frame, the window and the briefing are destroyed.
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
using ni.utils.material;
using ni.game.based;
using ni.game.based.text;

namespace ni.game.briefings {
	public class BriefingFrame : ISerializable {
		public Str myLeftPath;
		public Str myRightPath;
		public string myLeftText;
		public string myRightText;
		
		/// <summary>
		/// Passed as the delay to Core.jobProcessor.queueJob; the job processor decides its units.
		/// </summary>
		public int myTime;
		
		public BriefingFrame() {
			
		}
		
		/// <summary>
		/// Empty paths and texts are left out of the output, but time is always written.
		/// unSerialize reads missing texts back as string.Empty and missing time as 0.
		/// </summary>
		public void serialize(JsonSerializer serializer) {
			if(!Str.isNullOrEmpty(myLeftPath)) {
				serializer.add("left", myLeftPath);
			}
			if(!Str.isNullOrEmpty(myRightPath)) {
				serializer.add("right", myRightPath);
			}
			if(StringUtils.isValidString(myLeftText)) {
				serializer.add("leftText", myLeftText);
			}
			if(StringUtils.isValidString(myRightText)) {
				serializer.add("rightText", myRightText);
			}
			serializer.add("time", myTime);
		}
		
		public void unSerialize(JsonSerializer serializer) {
			myLeftPath  = serializer.getStr("left");
			myRightPath = serializer.getStr("right");
			myLeftText  = serializer.getString("leftText", string.Empty);
			myRightText = serializer.getString("rightText", string.Empty);
			
			myTime = serializer.getInt("time", 0);
		}
	}
	
	public class Briefing : Destroyable, ISerializable {
		
		private List<BriefingFrame> myFrames = new List<BriefingFrame>();
		private int myCurrentFrame = 0;
		private FunctionJob myBriefingJob;
		private UIWindowBriefing framePopup = null;
		
		private string myName;
		private Multiline myBalloon = null; 
		private Vector3 myBalloonStartPosition;
		
		public Briefing(HookHandler destroyHandler = null) : base(destroyHandler) {}

		public void serialize (JsonSerializer serializer) {
			serializer.add("name", myName);
			JsonSerializer.Array framesArray = serializer.addArray("frames");
			foreach(BriefingFrame frame in myFrames) {
				frame.serialize(framesArray.addItem());
			}
		}
		
		/// <summary>
		/// Frames are appended to myFrames without clearing it, so reading twice into the same
		/// briefing doubles the frame list.
		/// </summary>
		public void unSerialize(JsonSerializer serializer) {
			myName = serializer.getString("name", string.Empty);
			JsonSerializer.Array framesArray = serializer.getArray("frames");
			for(int i = 0; i < framesArray.size(); ++i) {
				JsonSerializer frameSerializer = framesArray.getItem(i);
				BriefingFrame frame = new BriefingFrame();
				frame.unSerialize(frameSerializer);
				myFrames.Add(frame);
			}
		}
		
		/// <summary>
		/// The window and balloon are looked up on the first shown frame and reused afterwards.
		/// myBalloonStartPosition is captured only then, so every later offset is measured from the
		/// balloon's original layout position.
		/// </summary>
		public void start() {
			// These materials are static and shared by every briefing, so their colours are set
			// again on each call. The speaking side is drawn at full alpha and the silent side at
			// 0.3.
			myTransparent.SetColor("_Color", new Color(1.0f, 1.0f, 1.0f, 0.3f));
			myOpaque   .SetColor("_Color", new Color(1.0f, 1.0f, 1.0f, 1.0f));
			  
			if(myCurrentFrame < myFrames.Count) {
				BriefingFrame frame = myFrames[myCurrentFrame];
				if(framePopup == null) framePopup = Core.windowManager.openWindow<UIWindowBriefing>(strDataWindows_BriefingScreen);
				var leftCharacter = framePopup.getChildByName<SpriteObject>("LeftCharacter");
				var leftCharacterBack = framePopup.getChildByName<SpriteObject>("LeftCharacterBack");
				var rightCharacter = framePopup.getChildByName<SpriteObject>("RightCharacter");
				var rightCharacterBack = framePopup.getChildByName<SpriteObject>("RightCharacterBack");
				if(!Str.isNullOrEmpty(frame.myLeftPath)) { 
					leftCharacter.setSprite(frame.myLeftPath, false);
					leftCharacter.gameObject.SetActive(true);
					leftCharacterBack.gameObject.SetActive(true);
				}
				else {
					leftCharacter.gameObject.SetActive(false);
					leftCharacterBack.gameObject.SetActive(false);
				}
				if(!Str.isNullOrEmpty(frame.myRightPath)) { 
					rightCharacter.setSprite(frame.myRightPath, false);
					rightCharacter.gameObject.SetActive(true);
					rightCharacterBack.gameObject.SetActive(true);
				}
				
				else {
					rightCharacter.gameObject.SetActive(false);
					rightCharacterBack.gameObject.SetActive(false);
				}
				
				if(myBalloon == null) { 
					myBalloon = framePopup.getChildByName<Multiline>("Balloon");
					myBalloonStartPosition = myBalloon.transform.localPosition;
				}
				
				TextObject shownText = framePopup.getChildByName<TextObject>("Text");
				if(shownText != null) { shownText.gameObject.SetActive(true); }
				if(myBalloon != null) { myBalloon.gameObject.SetActive(true); }
				
				// Left text takes priority: if both sides have text, only the left one is shown.
				bool isMessageOnLeftSide = StringUtils.isValidString(frame.myLeftText) == true;
				if(isMessageOnLeftSide) {
					if(myBalloon != null) { myBalloon.setTexture(str_Textures_briefing_txtbar_1);}
					framePopup.setText("Text", Core.locale.get(Str.create(frame.myLeftText)));
					resizeBalloon();
					var rightRenderer = rightCharacter.GetComponent<Renderer>();
					rightRenderer.sharedMaterial = myTransparent;
					rightRenderer = leftCharacter.GetComponent<Renderer>();
					rightRenderer.sharedMaterial = myOpaque;
				}
				else if(StringUtils.isValidString(frame.myRightText)){
					if(myBalloon != null) { myBalloon.setTexture(str_Textures_briefing_txtbar_2);}
					framePopup.setText("Text", Core.locale.get(Str.create(frame.myRightText)));
					resizeBalloon();
					var rightRenderer = leftCharacter.GetComponent<Renderer>();
					rightRenderer.sharedMaterial = myTransparent;
					rightRenderer = rightCharacter.GetComponent<Renderer>();
					rightRenderer.sharedMaterial = myOpaque;
				}
				else {
					TextObject textObject = framePopup.getChildByName<TextObject>("Text");
					if(textObject != null) {
						textObject.gameObject.SetActive(false);
					}
					if(myBalloon != null) {
						myBalloon.gameObject.SetActive(false);
					}
				}
				
				// The balloon starts half a unit toward the speaker (-0.5 for left, +0.5
				// otherwise, including frames with no text), and moveTween slides it back to the
				// start x.
				float xOffset = (isMessageOnLeftSide) ? -0.5f : 0.5f ;
				
				myBalloon.transform.localScale = new Vector3(0.7f, 0.7f, 1.0f); //baloon scaling.
				myBalloon.transform.SetLocalX(myBalloonStartPosition.x + xOffset);
				
				// Pop-in effect: scale grows from 0.7 to 1.06 with exponential ease-out, then
				// settles linearly to 1.0.
				var resizeTween = new TweenChain(new ITween[] {
					new Tween(
						0.25f,
						0.7f,
						1.06f,
						EaseExponential.easeOut,
						delegate(object value) {
							float v = (float)value;
							myBalloon.transform.localScale = new Vector3(v, v, 1.0f);
						}
					),
					
					new Tween(
						0.1f,
						1.06f,
						1.0f,
						EaseLinear.easeNone,
						delegate(object value) {
							float v = (float)value;
							myBalloon.transform.localScale = new Vector3(v, v, 1.0f);
						}
					)
				});
				
				var moveTween = new Tween(
					0.25f,
					xOffset,
					0.0f,
					null,
					delegate(object value) {
						myBalloon.transform.localPosition = new Vector3(
							myBalloonStartPosition.x + (float)value,
							myBalloonStartPosition.y,
							myBalloonStartPosition.z
						);
					}
				);
				
				ITween tween1 = TweenEngine.addTween(resizeTween);
				ITween tween2 = TweenEngine.addTween(moveTween);
				// The tweens are destroyed together with the balloon, so their callbacks stop
				// writing to its transform.
				myBalloon.addDestroyHandler(new HookHandler(
					delegate {
						tween1.destroy();
						tween2.destroy();
					}
				));
				
				// myBriefingJob is cleared before startNextFrame runs, so cancelJob does not try
				// to cancel the job that is currently executing.
				myBriefingJob = Core.jobProcessor.queueJob(
					frame.myTime, 
					delegate {
						myBriefingJob = null;
						startNextFrame();
					},
					"BriefingJob"
				);
	             
			} else {
				// last frame done
				if(framePopup != null) framePopup.destroy();
				// Reached once myCurrentFrame is at or past the frame count. This includes an
				// empty briefing, which never opens a window.
				destroy();
			}
		}
    
	    /// <summary>
	    /// When the text is taller than 1.47, balloon part 2 grows by the excess; for example, a
	    /// text height of 2.0 adds 0.53. The text is then moved to minus half the balloon height,
	    /// and the balloon to 0.64 plus half its height, so taller balloons sit higher. Part 2 is
	    /// never shrunk here, so a short text after a tall one keeps the earlier height.
	    /// </summary>
	    private void resizeBalloon() {
	        var text = framePopup.getChildByName<TextObject>("Text");
		    if(text != null && myBalloon != null) { //resize balloon according to text size
			if(text.getBounds().size.y > 1.47f) {
			    myBalloon.setPartHeight(2, text.getBounds().size.y - 1.47f);
			    myBalloon.applyModifications();
			    text.gameObject.transform.SetLocalY(-myBalloon.getWindowHeight()/2);
			}
		    }
		    if(myBalloon != null)               { //reposition balloon accordgin to size
			myBalloon.gameObject.transform.SetLocalY(0.64f + myBalloon.getWindowHeight()/2);
		    }
        }

	    private static readonly Str strDataWindows_BriefingScreen = Str.create("Data/Windows/BriefingScreen");
	    private static readonly Str str_Textures_briefing_txtbar_1 = Str.create("Textures/briefing/txtbar_1");
	    private static readonly Str str_Textures_briefing_txtbar_2 = Str.create("Textures/briefing/txtbar_2");

	    /// <summary>
	    /// Assigned through sharedMaterial, so a colour change affects every renderer that uses
	    /// these materials.
	    /// </summary>
	    private static Material myTransparent = MaterialUtils.allocMaterialComplexTint("Briefing: transparent");
	    private static Material myOpaque      = MaterialUtils.allocMaterialComplexTint("Briefing: opaque");
	    
		/// <summary>
		/// Cancels the pending timer first, so a manual skip and the timer cannot both advance the
		/// frame.
		/// </summary>
		public void startNextFrame() {
			cancelJob();
			++myCurrentFrame;
			start();
		}
		
		/// <summary>
		/// Does nothing when no job is pending.
		/// </summary>
		public void cancelJob() {
			if(myBriefingJob != null) {
				Core.jobProcessor.cancelJob(myBriefingJob);
				myBriefingJob = null;
			}
		}
	}
}
