/*
 * Shows the credits as an auto-scrolling list. onCreated finds the slide area and counts the
 * credits keys the locale can resolve. setup then fills one grid line per key and starts a
 * repeating tween that drives the content position from 0 to 1; that tween is destroyed together
 * with the window.
 */
using tween = ni.tween;
using ni.events;
using ni.utils.str;
using ni.@async;
using ni.game.based;
using ni.game.based.ui;
using ni.core;
using ni.ui.std;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace ni.ui
{
    public class AuthorsWindow : UIWindowBase
    {
        private NISlideArea mySlider;
        private uint        myItemsCount;

        public AuthorsWindow()
        {
        }
        
        protected override void onCreated()
        {
            base.onCreated();
            
            mySlider = this.getChildByName<NISlideArea>("NISlideArea");
            myItemsCount = getItemsCount();
            
            setup();
        }

        public void setBackButtonAction(string action)
        {
            this.getChildByName<NIButtonMesh>("BackButton").BUTTON_ACTION = action;
        }

        private uint getItemsCount()
        {
            uint index = 0;

            // Counting stops at the first key that the locale hands back unchanged: if %CREDITS_1%
            // to %CREDITS_3% resolve and %CREDITS_4% does not, the result is 3, and any later keys
            // are never reached.
            while (Core.locale.get(Str.create(("%CREDITS_" + (index + 1) + "%"))) != ("%CREDITS_" + (index + 1) + "%"))
            {
                index++;
            }
            
            return index;
        }

        private void setup()
        {
            IGridLayout layout = mySlider.getContentContainer();
            layout.setGridItemTemplate("Data/Windows/AuthorsBoxLine");
            layout.setParameters(1, 0, 0.1f, 0.1f);
            layout.setup(myItemsCount, delegate(int id, IWindowControl item)
                                       {
                                           // Layout ids start at 0 while the credits keys start at
                                           // 1, so row 0 shows %CREDITS_1%.
                                           item.getBaseObject().setText("lineText", "%CREDITS_" + (id + 1) + "%", string.Empty);
                                       });
            
            // Scroll time grows at 1.2 per line, so 10 lines give a pass of 12. The callback
            // checks isAlive because the tween lives in TweenEngine and can outlast the slider.
            tween.ITween tw = new tween.TweenChain(
                new tween.Tween((float)myItemsCount * 1.2f, 0.0f, 1.0f, tween.ease.EaseLinear.easeNone,
                                value => { if (mySlider != null && mySlider.isAlive()) { mySlider.setContentPosition((float)value); } }
                               ), false).repeatable(true);
            tween.TweenEngine.addTween(tw);
            
            addDestroyHandler(new HookHandler(() => { tw.destroy(); }));
        }
    }
}
