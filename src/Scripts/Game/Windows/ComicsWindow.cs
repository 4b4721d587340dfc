/*
 * Drives the comic-strip window: Next, Back and Skip buttons step through or end the Comics object
 * in currentComics. initialize copies that object's current frame into the background mesh, the
 * text and the enabled state of the buttons. Next and Back disable themselves on click and only
 * initialize turns them back on, so every step must be followed by an initialize call. Skipping
 * before the last frame pauses the comics timer and asks for confirmation; cancelling the question
 * resumes the timer.
 */
using ni.core;
using ni.@async;
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.game.briefings;
using ni.utils.str;

namespace ni.ui
{
    public class ComicsWindow : UIWindowBaseObject
    {
        /// <summary>
        /// Window layout opened for the skip confirmation.
        /// </summary>
        private static readonly Str strDataWindows_ConfirmationBox0 = Str.create("Data/Windows/ConfirmationBox0");
        
        private MeshAnimatorObject myBackScreen;
        private TextObjectTMP      myComicsText;
        private NIButtonMesh       myNextButton;
        private NIButtonMesh       myBackButton;
        private NIButtonMesh       mySkipButton;
        
        /// <summary>
        /// Public and possibly null; every handler and initialize check it before use.
        /// </summary>
        public Comics currentComics;

        public ComicsWindow()
        {
        }
        
        protected override void onCreated()
        {
            base.onCreated();

            myBackScreen = this.getChildByName<MeshAnimatorObject>("BackScreen");
            myComicsText = this.getChildByName<TextObjectTMP>("ComicsText");
            
            myNextButton = this.getChildByName<NIButtonMesh>("NextButton");
            myNextButton.addListener(delegate(NIButtonBaseMesh btn)
                                     {
                                         if (currentComics != null)
                                         {
                                             // Disabled at once, so a second click cannot act
                                             // before initialize has shown the new frame.
                                             btn.setEnabled(false);
                                             
                                             // The last frame ends the comics instead of
                                             // advancing: with 5 frames, index 4 satisfies 4 >= 5
                                             // - 1 and calls complete.
                                             if (currentComics.getCurrentFrameIndex() >= currentComics.getFramesCount() - 1)
                                             {
                                                 currentComics.complete();
                                             }
                                             else
                                             {
                                                 currentComics.startNextFrame();
                                             }
                                         }
                                     });
            
            myBackButton = this.getChildByName<NIButtonMesh>("BackButton");
            myBackButton.addListener(delegate(NIButtonBaseMesh btn)
                                     {
                                         if (currentComics != null)
                                         {
                                             // Back also waits for initialize, which enables it
                                             // again only when the new frame index is above 0.
                                             btn.setEnabled(false);
                                             currentComics.startPreviousFrame();
                                         }
                                     });
            
            mySkipButton = this.getChildByName<NIButtonMesh>("SkipButton");
            mySkipButton.addListener(delegate(NIButtonBaseMesh btn)
                                     {
                                         if (currentComics != null)
                                         {
                                             // The comics timer is paused for either path; only
                                             // the confirmation's closed delegate below unpauses
                                             // it.
                                             currentComics.setTimerPause(true);
                                         }

                                         // On the last frame skipping needs no confirmation. With
                                         // no comics set, the else branch still asks, and its
                                         // action then destroys this window.
                                         if (currentComics != null && currentComics.getCurrentFrameIndex() >= currentComics.getFramesCount() - 1)
                                         {
                                             currentComics.complete();
                                         }
                                         else
                                         {
                                             ConfirmationWindowMesh confirmationWindow = Core.windowManager.openWindow<ConfirmationWindowMesh>(strDataWindows_ConfirmationBox0);
                                             confirmationWindow.setFirstText("%EXIT_COMICS?%");
                                             confirmationWindow.setActionButtonText("%YES_BTN%");
                                             confirmationWindow.setCancelButtonText("%NO_BTN%");

                                             // Confirming destroys the dialog and then ends the
                                             // comics, or closes this window when there is nothing
                                             // to complete.
                                             confirmationWindow.setActionDelegate(delegate
                                                                                  {
                                                                                      if (confirmationWindow != null)
                                                                                      {
                                                                                          confirmationWindow.destroy();
                                                                                      }

                                                                                      if (currentComics != null)
                                                                                      {
                                                                                          currentComics.complete();
                                                                                      }
                                                                                      else
                                                                                      {
                                                                                          this.destroy();
                                                                                      }
                                                                                  });

                                             // closeWindow, used by the dialog's cancel buttons,
                                             // calls this delegate before destroying the dialog,
                                             // so cancelling resumes the timer.
                                             confirmationWindow.setClosedDelegate(delegate
                                                                                  {
                                                                                      if (currentComics != null)
                                                                                      {
                                                                                          currentComics.setTimerPause(false);
                                                                                      }
                                                                                  });
                                         }
                                     });
        }
        
        public void initialize()
        {
            if (currentComics != null)
            {
                Str frameBackground = currentComics.getCurrentFrameBackgroundRes();
                // A frame without a background resource leaves the previous background in place.
                if (!Str.isNullOrEmpty(frameBackground))
                {
                    myBackScreen.setMesh(frameBackground);
                }
                
                string frameText = currentComics.getCurrentFrameText();
                // Text that fails isValidString is shown as an empty string.
                myComicsText.setText(frameText.isValidString() ? frameText : string.Empty);
                
                // Back is offered from the second frame on, and Next is re-enabled after a click
                // handler disabled it.
                myBackButton.setEnabled(currentComics.getCurrentFrameIndex() > 0);
                myNextButton.setEnabled(true);
            }
        }
    }
}
