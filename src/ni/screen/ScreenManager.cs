/*
 * Switches between fullscreen and windowed mode and remembers the last windowed size, so leaving
 * fullscreen restores it. setScreenSize fires a size event on every call, even when the mode is
 * unchanged. _tick fires a fullscreen event whenever it finds the mode different from the last one
 * it saw.
 */
namespace ni.screen
{
	using UnityEngine;

	public class ScreenManager
	{
		private bool myObservedFullscreen;
		private int myWindowedWidth;
		private int myWindowedHeight;

		public ScreenManager()
		{
			myObservedFullscreen = Screen.fullScreen;
			myWindowedWidth = Screen.width;
			myWindowedHeight = Screen.height;
		}

		//! Переключить полноэкранный/оконный режим и сообщить окнам о новом размере экрана
		public void setScreenSize(bool fullscreen)
		{
			if (fullscreen != Screen.fullScreen)
			{
				if (fullscreen)
				{
					// The windowed size is saved before switching, because Screen.width and height
					// change once the mode is fullscreen.
					myWindowedWidth = Screen.width;
					myWindowedHeight = Screen.height;

					Resolution resolution = Screen.currentResolution;
					Screen.SetResolution(resolution.width, resolution.height, true);
				}
				else
				{
					Screen.SetResolution(myWindowedWidth, myWindowedHeight, false);
				}
			}
			else if (!fullscreen)
			{
				// Already windowed: the current size is saved, so a later return from fullscreen
				// restores it.
				myWindowedWidth = Screen.width;
				myWindowedHeight = Screen.height;
			}

			Core.eventRouter.fireEvent(new ChangeScreenSizeEvent());
		}

		//! Режим сменился (в т.ч. в обход setScreenSize, по Alt+Enter)
		public void _tick()
		{
			if (Screen.fullScreen != myObservedFullscreen)
			{
				myObservedFullscreen = Screen.fullScreen;
				Core.eventRouter.fireEvent(new ChangeFullscreenEvent());
			}
		}
	}
}
