/*
 * Plays a configured sound for an entity, either looping with the source kept on the entity's
 * blackboard under a label, or played a set number of times. process hands the work to the static
 * processAudioSource, which other code can also call directly. process completes without waiting
 * for playback. A looping sound can later be stopped through stopAudioSource with the same label.
 * Any repeats after the first play are scheduled as one job, and that job is cancelled when the
 * level object is destroyed.
 */
using ni.audio;
using UnityEngine;
using ni.@async;
using ni.algo.collection;
using ni.ee;
using ni.ee.components;
using ni.events;
using ni.serialization;
using ni.utils.str;
using ni.game.based;
using ni.game.logic.features;
namespace ni.game.logic.actions
{
	public class PlaySoundAction : ActionBase
	{
		public PlaySoundAction ()
		{
		}

		/// <summary>
		/// Copies the configured sound settings into a fresh instance, so each use of the action
		/// carries its own values.
		/// </summary>
		public override ActionBase createInstance( )
		{
			PlaySoundAction action = new PlaySoundAction ( );

			action.mySoundPath = mySoundPath;
			action.mySoundLabel = mySoundLabel;
			action.mySoundDelayBetweenSounds = mySoundDelayBetweenSounds;
			action.mySoundCount = mySoundCount;
			action.mySoundDuringAction = mySoundDuringAction;

			return action;
		}

		public override void loadFromJson (JsonSerializer json)
		{
			base.loadFromJson (json);
		}

		public override void process (FeatureBase feature, VersionedEntity entity, VoidDelegate complete)
		{
			base.process (feature, entity, complete);
			processAudioSource(entity, mySoundPath, mySoundCount, mySoundDelayBetweenSounds, mySoundLabel);
			// complete fires right after playback starts, so the next actions do not wait for the
			// sound to end.
			complete ();
		}

		public static void stopAudioSource(Entity entity, Str soundLabel)
		{
			BlackboardComponent boardComp = entity.getComponent<BlackboardComponent>( BlackboardComponent.index);
			AudioSource sound = boardComp.myBlackboard[soundLabel] as AudioSource;
			if (sound != null) 
			{
				AudioManager.destroySound(sound, 0);
			}
		}

		public static void processAudioSource(Entity entity, string soundPath, int count, int delayBetweenSounds, Str soundLabel)
		{
			// A count of zero or less means loop. Any earlier source under the same label is
			// destroyed first, so one label holds at most one looping source.
			if (count <= 0)
			{
				BlackboardComponent boardComp = entity.getComponent<BlackboardComponent>( BlackboardComponent.index);
				AudioSource sound = boardComp.myBlackboard[soundLabel] as AudioSource;
				if (sound != null) 
				{
					AudioManager.destroySound(sound, 0);
				}
				sound = Core.audioManager.playSoundPausable( soundPath, true, -1 );
				if (sound == null) 
				{
					// Removing the entry when playback fails keeps the label from pointing at a
					// source that was destroyed just above.
					boardComp.myBlackboard.Remove(soundLabel);
				}
				else 
				{				
					boardComp.myBlackboard[soundLabel] = sound;
				}
			}
			else 
			{
				AudioSource sound = Core.audioManager.playSoundPausable( soundPath, false, 8 );
				if (sound == null) 
				{
					Debug.LogWarning("1 Cannot play: " + soundPath);
					return;
				}
				if (sound.clip == null) 
				{
					Debug.LogWarning("2 Cannot play: " + soundPath);
					return;
				}
				float len = sound.clip.length;
				// Example: a 2.5 s clip with a 500 ms delay and count 3 gives a job interval of
				// 2500 + 500 = 3000 ms, run 2 more times after the first play.
				if (count > 1) // count == 1 will be played by AudioManager	
				{	
					FunctionJob job = Core.jobProcessor.queueJob( (int)(len*1000 + delayBetweenSounds), delegate 
						{
							Core.audioManager.playSound( soundPath, false, 8 );
						}, "soundRepeater", true, count-1 );
					LevelObject obj = LevelObject.getLevelObject();
					// Cancelling on level destroy keeps queued repeats from playing after the
					// level is gone.
					obj.addDestroyHandler( delegate 
						{
							Core.jobProcessor.cancelJob( job );
						}, null );
				}
			}
		}
	}
}
