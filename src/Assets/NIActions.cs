/*
 * Wraps an action and an optional readiness check as delegates. A missing check counts as ready.
 */
using ni.events;

namespace ni.game.actions
{
    public class ActionBase
    {
        public delegate bool CanProcessDelegate();
        public delegate void ProcessDelegate();

        private CanProcessDelegate CAN_PROCESS_DELEGATE;
        private ProcessDelegate PROCESS_DELEGATE;

        // Конструктор
        public ActionBase(ProcessDelegate PROCESS_DELEGATE = null, CanProcessDelegate CAN_PROCESS_DELEGATE = null)
        {
            this.CAN_PROCESS_DELEGATE = CAN_PROCESS_DELEGATE;
            this.PROCESS_DELEGATE = PROCESS_DELEGATE;
        }

        // Готов ли компонент или нет
        public bool canProcess()
        {
            if (CAN_PROCESS_DELEGATE != null)
            {
                return CAN_PROCESS_DELEGATE();
            }

            return true;
        }

        // Выполнить действие, если оно готово
        public void process()
        {
            // When no action is set, the check delegate is never invoked.
            if (PROCESS_DELEGATE != null && canProcess())
            {
                PROCESS_DELEGATE();
            }
        }
    }
}
