/*
 * Shows a full-screen splash sprite taken from the child named 'Splash'. On creation it may
 * replace that sprite with a PNG read from disk, then scales it to cover the screen, and it
 * rescales on every screen size change.
 */
using UnityEngine;
using ni.game.based;
using ni.events;
using System.IO;
using ni.screen;
using ni.camera;

namespace ni.ui
{
  public class SplashWindow : UIWindowBaseObject
  {
    private SpriteObject mySpriteObject;

    protected override void onCreated()
    {
      base.onCreated();

      mySpriteObject = getChildByName<SpriteObject>("Splash");
      if (mySpriteObject == null)
      {
        Debug.LogWarning("Cannot find 'Splash' child");
        return;
      }

      // Any failure while reading or decoding the file is swallowed, and the child keeps its
      // current sprite.
      try
      {
        string sprName = "Assets/Resources/Common/" + mySpriteObject.myPath + ".png";
        if (File.Exists(sprName))
        {
          byte[] bytes = File.ReadAllBytes(sprName);
          Texture2D tex = new Texture2D(128, 128, TextureFormat.ARGB32, false);
          // LoadImage resizes the texture to the image, so 128x128 is only a starting size.
          tex.LoadImage(bytes);
          tex.name = Path.GetFileNameWithoutExtension(sprName);
          Sprite spr = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
          tex = null;
          mySpriteObject.setSprite(spr);
        }
      }
      catch { }

      resizeSprite();

      addDestroyHandler(() =>
      {

      });
    }

    protected override void onChangeScreenSize(ChangeScreenSizeEvent evt)
    {
      resizeSprite();
    }

    private void resizeSprite()
    {
      if (mySpriteObject != null)
      {
        float scaleX = 2 * CameraUtils.getMaxX16x9() / mySpriteObject.getSize().x;
        float scaleY = 2 * CameraUtils.getRightTopPoint().y / mySpriteObject.getSize().y;
        // The larger ratio makes the sprite cover the screen and crops the other axis; for
        // example, ratios 2 and 1 give a scale of 2.
        float scale = Mathf.Max(scaleX, scaleY);
        mySpriteObject.transform.localScale = new Vector3(scale, scale, 1.0f);
      }
    }
  }
}
