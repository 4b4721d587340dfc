/*
 * Timeline bar with Play and Pause buttons at its left edge, each 24 units wide, and a
 * TimelineGrid to their right. Button clicks go to play and pause, which call the delegates given
 * to setDelegates if they are set. reset passes straight through to the grid.
 */
using ni.@async;
using UnityEngine;

namespace ni.ui.std.timeline
{
  public class TimelinePanel : PanelStd
  {
    private const float ButtonSize = 24f;

    private TimelineGrid myTimelineGrid;
    private VoidDelegate myPlayDelegate;
    private VoidDelegate myPauseDelegate;

    public static TimelinePanel create()
    {
      TimelinePanel panel = new TimelinePanel();
      panel._init("TimelinePanel", new Color(0.15f, 0.15f, 0.15f, 0.9f));
      panel.myTimelineGrid = TimelineGrid.create();
      // Places the grid after the two buttons at x = 48, 960 wide, and replaces the 16-unit height
      // set by TimelineGrid.create with the button height of 24.
      panel.myTimelineGrid.setRectTransform(new Vector2(2 * ButtonSize, 0), new Vector2(TimelineGrid.FramesCount * 16f, ButtonSize));
      panel.addChild(panel.myTimelineGrid);
      panel.addChild(panel.createButton("PlayButton", 0, () => panel.play()));
      panel.addChild(panel.createButton("PauseButton", ButtonSize, () => panel.pause()));
      // The panel width is the buttons plus the grid: 48 + 960 = 1008.
      panel.setRectTransform(Vector2.zero, new Vector2(2 * ButtonSize + TimelineGrid.FramesCount * 16f, ButtonSize));
      return panel;
    }

    public TimelineGrid getTimelineGrid()
    {
      return myTimelineGrid;
    }

    public void setDelegates(VoidDelegate playDelegate, VoidDelegate pauseDelegate)
    {
      myPlayDelegate = playDelegate;
      myPauseDelegate = pauseDelegate;
    }

    public void reset()
    {
      myTimelineGrid.reset();
    }

    public void play()
    {
      if (myPlayDelegate != null)
      {
        myPlayDelegate();
      }
    }

    public void pause()
    {
      if (myPauseDelegate != null)
      {
        myPauseDelegate();
      }
    }

    private ButtonStd createButton(string name, float x, UnityEngine.Events.UnityAction action)
    {
      GameObject buttonObject = new GameObject(name, typeof(RectTransform));
      ButtonStd button = buttonObject.AddComponent<ButtonStd>();
      button._init(name, new Color(0.4f, 0.4f, 0.4f, 1f));
      // Buttons are 22 wide, leaving a 2-unit gap before the next button or the grid.
      button.setRectTransform(new Vector2(x, 0), new Vector2(ButtonSize - 2, ButtonSize));
      button.onClick.AddListener(action);
      return button;
    }
  }
}
