/*
 * Event that carries the name of the music to play.
 */
using ni.events;

namespace ni.audio
{
	public class MusicPlayEvent : AbstractEvent
	{
		public string musicName;
		public MusicPlayEvent(string musicName)
		{
			this.musicName = musicName;
		}
	}
}
