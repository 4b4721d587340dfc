/*
 * A row of FramesCount clickable frame cells for a timeline editor. create builds one ButtonStd
 * per frame, 16 units apart, and each click goes through onCellClick. There it selects a frame,
 * toggles a key frame or marks the last frame, depending on the modifier keys. Those paths change
 * state and then call the matching delegate if one is set, whereas the set* methods change state
 * without calling any delegate. Every state change ends in updateCells, which recolours all cells.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ni.ui.std.timeline
{
  public delegate void FrameDelegate(int frameNumber);

  public class TimelineGrid : PanelStd
  {
    public const int FramesCount = 60;
    private const float CellSize = 16f;

    private static readonly Color CellColor = new Color(0.3f, 0.3f, 0.3f, 1f);
    private static readonly Color KeyFrameColor = new Color(0.9f, 0.7f, 0.1f, 1f);
    private static readonly Color CurrentFrameColor = new Color(0.2f, 0.6f, 1f, 1f);
    private static readonly Color LastFrameColor = new Color(0.8f, 0.2f, 0.2f, 1f);

    private readonly HashSet<int> myKeyFrames = new HashSet<int>();
    private readonly List<ButtonStd> myCells = new List<ButtonStd>();
    private int myCurrentFrame;
    /// <summary>
    /// -1 means no last frame: no cell index equals it, so no cell gets LastFrameColor.
    /// </summary>
    private int myLastFrame = -1;

    private FrameDelegate myCurrentFrameDelegate;
    private FrameDelegate mySetKeyFrameDelegate;
    private FrameDelegate myRemoveKeyFrameDelegate;
    private FrameDelegate myLastFrameDelegate;

    public static TimelineGrid create()
    {
      TimelineGrid grid = new TimelineGrid();
      grid._init("TimelineGrid", Color.clear);
      grid.setRectTransform(Vector2.zero, new Vector2(FramesCount * CellSize, CellSize));
      for (int i = 0; i < FramesCount; i++)
      {
        // The loop variable of a for statement is shared by all iterations, so capturing i
        // directly would make every cell report 60; the copy gives each lambda its own frame.
        int frameNumber = i;
        GameObject cellObject = new GameObject("Frame" + i, typeof(RectTransform));
        ButtonStd cell = cellObject.AddComponent<ButtonStd>();
        cell._init("Frame" + i, CellColor);
        // Cell i starts at x = i * 16 (frame 3 at 48) and is 15 wide, which leaves a 1-unit gap
        // between cells.
        cell.setRectTransform(new Vector2(i * CellSize, 0), new Vector2(CellSize - 1, CellSize));
        cell.onClick.AddListener(() => grid.onCellClick(frameNumber));
        grid.addChild(cell);
        grid.myCells.Add(cell);
      }
      // Initial colours: frame 0 is current, and there are no key frames or last frame.
      grid.updateCells();
      return grid;
    }

    public void reset()
    {
      myKeyFrames.Clear();
      myCurrentFrame = 0;
      myLastFrame = -1;
      updateCells();
    }

    // a click selects the frame, with Ctrl held it sets or removes a key frame there, with Shift held it marks the last frame
    private void onCellClick(int frameNumber)
    {
      // Ctrl is tested first, so a click with both Ctrl and Shift toggles a key frame.
      if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
      {
        toggleKeyFrame(frameNumber);
      }
      else if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
      {
        markLastFrame(frameNumber);
      }
      else
      {
        selectFrame(frameNumber);
      }
    }

    public void selectFrame(int frameNumber)
    {
      setCurrentFrame(frameNumber);
      if (myCurrentFrameDelegate != null)
      {
        myCurrentFrameDelegate(frameNumber);
      }
    }

    public void toggleKeyFrame(int frameNumber)
    {
      // The delegate that fires matches the direction of the change: remove when the frame was a
      // key frame, set when it was not.
      if (isKeyFrame(frameNumber))
      {
        myKeyFrames.Remove(frameNumber);
        if (myRemoveKeyFrameDelegate != null)
        {
          myRemoveKeyFrameDelegate(frameNumber);
        }
      }
      else
      {
        myKeyFrames.Add(frameNumber);
        if (mySetKeyFrameDelegate != null)
        {
          mySetKeyFrameDelegate(frameNumber);
        }
      }
      updateCells();
    }

    public void markLastFrame(int frameNumber)
    {
      setLastFrame(frameNumber);
      if (myLastFrameDelegate != null)
      {
        myLastFrameDelegate(frameNumber);
      }
    }

    /// <summary>
    /// Frame numbers are not range-checked; a value outside 0..59 is stored, but no cell shows it.
    /// </summary>
    public void setCurrentFrame(int frameNumber)
    {
      myCurrentFrame = frameNumber;
      updateCells();
    }

    public void setKeyFrame(int frameNumber)
    {
      // Adding a frame that is already a key frame leaves the set unchanged.
      myKeyFrames.Add(frameNumber);
      updateCells();
    }

    public bool isKeyFrame(int frameNumber)
    {
      return myKeyFrames.Contains(frameNumber);
    }

    public void setLastFrame(int frameNumber)
    {
      myLastFrame = frameNumber;
      updateCells();
    }

    public void setCurrentFrameDelegate(FrameDelegate currentFrameDelegate)
    {
      myCurrentFrameDelegate = currentFrameDelegate;
    }

    public void setKeyFrameDelegate(FrameDelegate setKeyFrameDelegate, FrameDelegate removeKeyFrameDelegate)
    {
      mySetKeyFrameDelegate = setKeyFrameDelegate;
      myRemoveKeyFrameDelegate = removeKeyFrameDelegate;
    }

    public void setLastFrameDelegate(FrameDelegate lastFrameDelegate)
    {
      myLastFrameDelegate = lastFrameDelegate;
    }

    /// <summary>
    /// Later checks override earlier ones, so current beats last, which beats key frame. A frame
    /// that is both a key frame and current shows CurrentFrameColor.
    /// </summary>
    private void updateCells()
    {
      for (int i = 0; i < myCells.Count; i++)
      {
        Color color = CellColor;
        if (myKeyFrames.Contains(i))
        {
          color = KeyFrameColor;
        }
        if (i == myLastFrame)
        {
          color = LastFrameColor;
        }
        if (i == myCurrentFrame)
        {
          color = CurrentFrameColor;
        }
        myCells[i].targetGraphic.color = color;
      }
    }
  }
}
