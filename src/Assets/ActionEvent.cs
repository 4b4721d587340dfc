/*
 * An event that carries an action string and an optional target object. Listeners match it with
 * check; AchieveManager fires "showAchieveWindow" with no target.
 */
using ni.game.based;

namespace ni.game.gameresources.events
{
    using ni.events;
    
    public class ActionEvent : AbstractEvent
    { 
        public string ACTION = string.Empty;
        public BaseObject myTarget = null;

        public ActionEvent(string action) 
            : base()
		{
            ACTION = action;
        }

        public ActionEvent(string action, BaseObject target) 
            : base() {
            ACTION = action;
            myTarget = target;
        }
    
        /// <summary>
        /// An exact, case-sensitive string comparison.
        /// </summary>
        public bool check(string action) {
            return ACTION == action;
        }
     
    }
}
