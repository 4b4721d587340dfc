/*
 * Plays three kinds of audio, each on a new GameObject with its own AudioSource: short sound
 * effects, one main music track and any number of named background tracks. Clips come from
 * Core.resourceManager under folders given by AudioManagerSettings, which also supplies mixer
 * groups, volumes and mute flags. Effects and background tracks are found again by GameObject
 * name, so names act as keys for duplicate limits and removal. Music and background tracks ignore
 * the listener pause, while effects played as pausable halt when a GameplayPauseEvent pauses the
 * AudioListener. Stopping music or background tracks fades them out through TweenEngine before
 * destroying them.
 */
using System.Collections.Generic;
using System.IO;
using ni.resources;
using ni.tween;
using ni.tween.ease;
using ni.utils;
using ni.utils.str;
using UnityEngine;

namespace ni.audio
{
	public class AudioManager
	{
		public AudioSource soundPlayer;
		
		private AudioManagerSettings _settings;

		private AudioSource _musicSource;
		private string _currentMusicName;

		private string _currentMusicPath;
		
		private List<AudioSource> _soundSources = new List<AudioSource>();
		private List<AudioSource> _backMusicSources = new List<AudioSource>();

		public AudioManager()
		{
			Debug.Log("AudioManager started");

			// _settings has no value when the constructor runs, so this branch creates default
			// settings in memory before loadSettings is called.
			if (_settings == null)
			{
				Debug.LogWarning("AudioManagerSettings not found. Using default settings");
				_settings = ScriptableObject.CreateInstance<AudioManagerSettings>();
			}
			
			_settings.loadSettings();


			// Gameplay pause maps straight to AudioListener.pause, which affects only sources with
			// ignoreListenerPause false.
			Core.eventRouter.registerListener<time.GameplayPauseEvent>(delegate (time.GameplayPauseEvent evt) 
			{
				setAudioListenerPause(evt.myPaused);
			});
			
			log.i("blue", "core", "AudioManager is up");

		}
		
		public string getCurrentMusicName()
		{
			return _currentMusicName;
		}

		public string getCurrentMusicPath()
		{
			return _currentMusicPath;
		}

		public float getCurrentMusicPercentage()
		{
			if (_musicSource != null)
			{
				// Fraction of the clip played, the same scale rewindMusic takes.
				return _musicSource.time / _musicSource.clip.length;
			}
			return 0;
		}

		public float getCurrentMusicTime()
		{
			if (_musicSource != null)
			{
				return _musicSource.time;
			}
			return 0;
		}

		public void rewindMusic(float percentage)
		{
			if (_musicSource != null)
			{
				_musicSource.time = _musicSource.clip.length * percentage;		
			}
		}

		public AudioSource playSoundPausable(string name, bool loop = false, int sameCountLimit = 8)
		{
			return _playSound(name, loop, sameCountLimit, true);
		}

		public void playSound(string name, bool loop = false, int sameCountLimit = 8, bool isPausable = false)
		{
			_playSound(name, loop, sameCountLimit, isPausable);
		}
		
		public AudioSource _playSound(string name, bool loop = false, int sameCountLimit = 8, bool isPausable = false)		{
			// Destroyed and finished sources are dropped before any limit is checked, so only live
			// effects count toward the limits.
			for (int i = _soundSources.Count-1; 0 <= i; i--)
			{
				AudioSource source = _soundSources[i];
				if (source == null)
				{
					_soundSources.RemoveAt(i);
				}
				else if (isPlayingFinished(source))
				{
					destroySound(source, 0);
					_soundSources.RemoveAt(i);
				}
			}

			if (string.IsNullOrEmpty(name))
			{
				Debug.Log("Sound is null or empty");
				return null;
			}

			// Example: with 16 live effects the call goes on and makes a 17th; with 17 it returns
			// null.
			if (_soundSources.Count > 16)
			{
				Debug.Log("Too much sounds");
				return null;
			}

			// Copies are counted by GameObject name; removeSound matches the same "Sound: "
			// prefix.
			int sameCount = 0;
			for (int i = 0; i < _soundSources.Count; i ++)
			{
				AudioSource source = _soundSources[i];
				if (source != null && source.name == "Sound: " + name)
				{
					sameCount ++;
				}
			}

			// A sameCountLimit of -1 disables the check; otherwise up to limit + 1 copies can
			// play, so 9 with the default of 8.
			if (sameCount > sameCountLimit && sameCountLimit != -1)
			{
				Debug.Log("Too much duplicates for sound: " + name);
				return null;
			}

			Resource<AudioClip> clipResource = Core.resourceManager.getResource<AudioClip>(Str.create(_settings.soundPath + Path.DirectorySeparatorChar + name));
			if (clipResource == null || clipResource.resObject == null)
			{
				Debug.LogWarning("AudioClip \"" + _settings.soundPath + Path.DirectorySeparatorChar + name + "\" not found");
				return null;
			}
			
			GameObject targetAudioSourceGO = new GameObject("Sound: " + name);
			AudioSource targetAudioSource = targetAudioSourceGO.AddComponent<AudioSource>();

			targetAudioSource.outputAudioMixerGroup = _settings.soundAudioMixerGroup;
			targetAudioSource.priority = 128;
			targetAudioSource.loop = loop;
			targetAudioSource.playOnAwake = false;		
			targetAudioSource.mute = _settings.getSoundMuted();
			// Pausable effects obey AudioListener.pause; others keep playing through a gameplay
			// pause.
			targetAudioSource.ignoreListenerPause = !isPausable;
				
			// Volume and mute are read once here; later setSoundVolume calls leave playing effects
			// unchanged.
			targetAudioSource.volume = _settings.getSoundVolume();
			targetAudioSource.clip = clipResource.resObject;
			targetAudioSource.Play();
			
			
			_soundSources.Add(targetAudioSource);
				
			return targetAudioSource;
		}

		public void removeSound(string name)
		{
			for (int i = 0; i < _soundSources.Count; ++ i)
			{
				AudioSource source = _soundSources[i];
				if (source != null && source.name == "Sound: " + name)
				{
					// The entry is not removed from _soundSources here.
					destroySound(source);
				}
			}
		}
		
		
		public void setAudioListenerPause(bool isPaused)
		{
			AudioListener.pause = isPaused;
		}

		public static void destroySound(AudioSource soundSource, float timeDelayInSeconds = 0)
		{			
			game.based.BaseObject.destroy(soundSource.gameObject, timeDelayInSeconds);
		}
		
		public void playMusic(string name, bool loop = false)
		{
			if (string.IsNullOrEmpty(name))
			{
				Debug.Log("Music empty or null");
				return;
			}

			// Asking for the current track does nothing; stopMusic clears the name, so the same
			// track can be restarted after it.
			if (_currentMusicName == name)
			{
				Debug.Log("Music already playing: " + name);
				return;
			}
			
			// The old track starts fading before the new one is created, so both can be heard
			// during the fade.
			stopMusic();

			if (SystemConstants.PlayMusic)
			{
				Resource<AudioClip> clipResource = Core.resourceManager.getResource<AudioClip>(Str.create(_settings.musicPath + Path.DirectorySeparatorChar + name));
				if (clipResource == null)
				{
					Debug.LogWarning("Cannot find music: " + name);
					return;
				}

				GameObject targetAudioSourceGO = new GameObject("Music: " + name);
				AudioSource targetAudioSource = targetAudioSourceGO.AddComponent<AudioSource>();
				// Music survives scene loads.
				Object.DontDestroyOnLoad(targetAudioSource.gameObject);

				targetAudioSource.outputAudioMixerGroup = _settings.musicAudioMixerGroup;
				targetAudioSource.loop = loop;
				// Priority 0 is Unity's highest, so effects at 128 give way first when voices run
				// short.
				targetAudioSource.priority = 0;
				targetAudioSource.playOnAwake = false;
				targetAudioSource.mute = _settings.getMusicMuted();
				targetAudioSource.ignoreListenerPause = true;

				targetAudioSource.clip = clipResource.resObject;
				
				targetAudioSource.volume = _settings.getMusicVolume();
				targetAudioSource.Play();
					
				_musicSource = targetAudioSource;
				_currentMusicName = name;
				// Holds the music folder, not the clip's full path.
				_currentMusicPath = _settings.musicPath;
					
				Core.eventRouter.fireEvent(new MusicPlayEvent(_currentMusicName));
			}
		}
		
				
		public void addBackgroundMusic(string name, bool loop = true)
		{
			// Drops background sources found destroyed or finished before the duplicate check.
			for (int i = 0; i < _backMusicSources.Count; i++)
			{
				if (_backMusicSources[i] == null || isPlayingFinished(_backMusicSources[i]))
				{
					_backMusicSources.RemoveAt(i);
				}
			}
			
			if (string.IsNullOrEmpty(name))
			{
				Debug.Log("Background Music empty or null");
				return;
			}

			// A track still fading out from stopBackgroundMusic exists under its name, so
			// re-adding that name during the fade is refused.
			for (int i = 0; i < _backMusicSources.Count; i++)
			{
				AudioSource source = _backMusicSources[i];
				if (source != null && source.name == "Background music: " + name)
				{
					Debug.Log("Background music already playing: " + name);
					return;
				}
			}

			if (SystemConstants.PlayMusic)
			{
				Resource<AudioClip> clipResource = Core.resourceManager.getResource<AudioClip>(Str.create(_settings.musicPath + Path.DirectorySeparatorChar + name));
				
				GameObject targetAudioSourceGO = new GameObject("Background music: " + name);
				AudioSource targetAudioSource = targetAudioSourceGO.AddComponent<AudioSource>();

				if (clipResource == null || clipResource.resObject == null)
				{
					Debug.LogWarning("AudioClip \"" + _settings.musicPath + Path.DirectorySeparatorChar + name + "\" not found");
					return;
				}
				Object.DontDestroyOnLoad(targetAudioSource.gameObject);

				// Background tracks use the sound mixer group, mute flag and volume, so
				// setSoundVolume rather than setMusicVolume controls them.
				targetAudioSource.outputAudioMixerGroup = _settings.soundAudioMixerGroup;
				targetAudioSource.loop = loop;
				targetAudioSource.priority = 128;
				targetAudioSource.playOnAwake = false;	
				targetAudioSource.mute = _settings.getSoundMuted();
				targetAudioSource.ignoreListenerPause = true;

				targetAudioSource.clip = clipResource.resObject;

				targetAudioSource.volume = _settings.getSoundVolume();
				targetAudioSource.Play();
				
				_backMusicSources.Add(targetAudioSource);

			}
		}
		
	
		public void stopBackgroundMusic()
		{
			// The list is not cleared here; entries left after destruction are handled by the
			// pruning in addBackgroundMusic.
			foreach (AudioSource backMusicSrc in _backMusicSources)
			{
				if (backMusicSrc != null)
				{
					ITween fadeTween = null;
				
					// The fade starts from the music volume setting even though these sources play
					// at the sound volume.
					fadeTween = new Tween(0.5f, getMusicVolume(), 0f, EaseLinear.easeNone,
						delegate(object value)
						{
							if (backMusicSrc != null)
							{
								backMusicSrc.volume = (float) value;
							}
						}
					);
				
					fadeTween.setTweenCompletedDelegate(
						delegate
						{
							game.based.BaseObject.destroy(backMusicSrc.gameObject);
							game.based.BaseObject.destroy(backMusicSrc);

							fadeTween = null;
						});
				
					TweenEngine.addTween(fadeTween);
				}
			}
		}
		
		public void setMuteForAll(bool isPaused)
		{
			if (_musicSource != null)
			{
				_musicSource.mute = isPaused;
			}
			
			foreach (AudioSource source in _backMusicSources)
			{
				if (source != null)
				{
					source.mute = isPaused;
				}
			}

			foreach (AudioSource source in _soundSources)
			{
				if (source != null)
				{
					source.mute = isPaused;
				}
			}
		}
		
		public void stopMusic()
		{
			// Cleared at once so playMusic accepts any track, including the one now fading out.
			_currentMusicName = string.Empty;
			
			if (_musicSource != null)
			{
				// The local copy keeps the tween closures on this source even after playMusic
				// replaces _musicSource.
				AudioSource source = _musicSource;
				ITween fadeTween = null;
				fadeTween = new Tween(0.5f, getMusicVolume(), 0f,  EaseLinear.easeNone, 
					delegate(object value)
					{
						if (source != null)
						{
							source.volume = (float) value;
						}
					}
				);
				fadeTween.setTweenCompletedDelegate(
					delegate
					{
						
						game.based.BaseObject.destroy(source);
						fadeTween = null;
					});
				
				TweenEngine.addTween(fadeTween);
			}
		}
		
		public bool isMusicPlayingFinished()
		{
			return _musicSource == null || isPlayingFinished(_musicSource);
		}
		
		public float getSoundVolume()
		{
			return _settings.getSoundVolume();
		}

		public void setSoundVolume(float volume)
		{
			// Clamped to 0..1 before saving; only background tracks are updated, and effects keep
			// the volume they were created with.
			volume = Mathf.Clamp(volume, 0, 1);

			_settings.setSoundVolume(volume);
			
			foreach (AudioSource source in _backMusicSources)
			{
				if (source != null)
				{
					source.volume = volume;
				}
			}
		}
		
		public float getMusicVolume()
		{
			return _settings.getMusicVolume();
		}

		public void setMusicVolume(float volume)
		{
			volume = Mathf.Clamp(volume, 0, 1);

			_settings.setMusicVolume(volume);

			// Only the current music source follows the new volume.
			if (_musicSource != null)
			{
				_musicSource.volume = volume;
			}
		}
		
		/// <summary>
		/// A source counts as finished only when it is stopped, its clip is not still loading, and
		/// it is not merely halted by the listener pause, so paused pausable effects are not pruned
		/// by _playSound.
		/// </summary>
		private bool isPlayingFinished(AudioSource audioSource)
		{
			if (audioSource.isPlaying)
			{
				return false;
			}

			// A clip still loading has not begun playing yet.
			if (audioSource.clip.loadState == AudioDataLoadState.Loading)
			{
				return false;
			}

			if (!audioSource.ignoreListenerPause && AudioListener.pause)
			{
				return false;
			}

			return true;
		}


		public string getMusicPath()
		{
			return _settings.musicPath;
		}
	}
}
