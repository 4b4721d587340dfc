/*
 * Confirmation dialogs with an action button and a cancel button. ConfirmationWindowBase looks up
 * NIButton children named Action_button and Cancel_button. ConfirmationWindowMesh calls the base
 * and then repeats the lookup for NIButtonMesh children, so whichever button type the layout has
 * gets the listeners. The action button only invokes the stored action delegate and leaves the
 * dialog open, while cancel goes through closeWindow, which fires the closed delegate and then
 * destroys the window.
 */
using ni.@async;
using ni.game.based.ui;

namespace ni.ui
{
    public class ConfirmationWindowBase : UIWindowBaseObject
    {
        /// <summary>
        /// Called by closeWindow just before destroy.
        /// </summary>
        protected VoidDelegate myClosedDelegate;
        /// <summary>
        /// Invoked by the action button while the dialog stays open, so the delegate must destroy
        /// the dialog itself if needed, as ComicsWindow's does.
        /// </summary>
        protected VoidDelegate myActionDelegate;
        
        protected NIButton myActionButton;
        protected NIButton myCancelButton;
        
        public ConfirmationWindowBase()
        {
        }
        
        protected override void onCreated()
        {
            base.onCreated();
            
            myActionButton = this.getChildByName<NIButton>("Action_button");
            if (myActionButton != null)
            {
                // The delegate is read when the click happens, so setActionDelegate can be called
                // after creation.
                myActionButton.addListener(delegate
                {
                    if (myActionDelegate != null)
                    {
                        myActionDelegate();
                    }
                });
            }
            
            myCancelButton = this.getChildByName<NIButton>("Cancel_button");
            if (myCancelButton != null)
            {
                myCancelButton.addListener(delegate
                {
                    closeWindow();
                });
            }
            
            setFirstText(string.Empty);
            setSecondText(string.Empty);
        }

        /// <summary>
        /// Replaces any earlier action; only one is kept.
        /// </summary>
        public void setActionDelegate(VoidDelegate actionDelegate)
        {
            myActionDelegate = actionDelegate;
        }

        public void setClosedDelegate(VoidDelegate closedDelegate)
        {
            myClosedDelegate = closedDelegate;
        }

        /// <summary>
        /// Fires the closed delegate before destroy, so it runs while the window still exists.
        /// </summary>
        protected void closeWindow()
        {
            if (myClosedDelegate != null)
            {
                myClosedDelegate();
            }
            
            destroy();
        }
        
        public void setFirstText(string text)
        {
            // Writes into the child text named FirstText; the other setters do the same for
            // SecondText and the two button labels.
            setText("FirstText", text, string.Empty);
        }
        
        public void setSecondText(string text)
        {
            setText("SecondText", text, string.Empty);
        }

        public void setActionButtonText(string text)
        {
            setText("ActionButtonText", text, string.Empty);
        }
        
        public void setCancelButtonText(string text)
        {
            setText("CancelButtonText", text, string.Empty);
        }
        
        protected override void onUpdateEvent()
        {
            base.onUpdateEvent();
        }
    }
    
    public class ConfirmationWindowMesh : ConfirmationWindowBase
    {
        protected NIButtonMesh myActionButtonMesh;
        protected NIButtonMesh myCancelButtonMesh;
        
        public ConfirmationWindowMesh()
        {
        }
        
        protected override void onCreated()
        {
            // base.onCreated has already tried the NIButton lookup and cleared both texts; this
            // adds listeners for mesh buttons with the same names.
            base.onCreated();
            
            myActionButtonMesh = this.getChildByName<NIButtonMesh>("Action_button");
            if (myActionButtonMesh != null)
            {
                myActionButtonMesh.addListener(delegate
                {
                    if (myActionDelegate != null)
                    {
                        myActionDelegate();
                    }
                });
            }
            
            myCancelButtonMesh = this.getChildByName<NIButtonMesh>("Cancel_button");
            if (myCancelButtonMesh != null)
            {
                myCancelButtonMesh.addListener(delegate
                {
                    closeWindow();
                });
            }
            
            setFirstText(string.Empty);
            setSecondText(string.Empty);
        }

        protected override void onUpdateEvent()
        {
            base.onUpdateEvent();
        }
    }
}
