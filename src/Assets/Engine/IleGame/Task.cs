/*
 * Tracks whether a named level task is complete by listening for trigger events addressed to it.
 * init records the name and the trigger, takes the starting state from the trigger's condition,
 * subscribes, and adds a destroy handler that unsubscribes. Each matching event re-checks the
 * condition carried by the event. The state-change delegate is called only when the result differs
 * from the stored state, and every matching event is also passed on to the trigger-event delegate.
 */
using ni.events;
using ni.game.logic;
using ni.utils.calc;
using ni.utils.str;


namespace ni.game.based
{
    public class Task : BaseObject
    {
        public delegate void OnChangeStateDelegate(bool isTaskComplete);
        public delegate void TriggerEventDelegate(TriggerEvent evt);
        
        public TriggerEventDelegate myTriggerEventDelegate;
        
        private string myName;
        private bool myIsComplete;
        private Trigger myTrigger;
        private IListenerHolder myTriggerEventListenerHolder;
        private OnChangeStateDelegate myOnChangeStateDelegate;
        
        //! конструктор
        public Task()
        {
        }
        
        //! Инициализация
        //! \param taskName Имя
        //! \param trigger Триггер
        public void init(string taskName, Trigger trigger)
        {
            myName = taskName;
            // The starting state is read here without calling the state-change delegate, so that
            // delegate reports only later transitions.
            myIsComplete = trigger.getCondition().check();
            myTrigger = trigger;
            startListening();
            // Unsubscribing on destroy keeps the event listener from running against a destroyed
            // task.
            addDestroyHandler(() =>
            {
                stopListening();
                return;
            });
        }
        
        //! Начало прослушивания событий от триггера
        public void startListening()
        { 
            myTriggerEventListenerHolder = this.listenEvents<TriggerEvent>(evt =>
            {
                // Only events whose action string is "levelTask." plus this task's name are
                // handled. For example, a task named "collect" reacts to "levelTask.collect" and
                // ignores all others.
                if (evt.TRIGGER_ACTION == ("levelTask." + getName()))
                {
                    //! Если задание выполнено
                    bool isComplete = evt.TRIGGER_CONDITION.check();
                    // Comparing with the stored state means repeated events with the same outcome
                    // do not call the delegate again.
                    if (isComplete != myIsComplete)
                    {
                        myIsComplete = isComplete;
                        if (myOnChangeStateDelegate != null)
                        {
                            myOnChangeStateDelegate(myIsComplete);
                        }
                    }

                    // This runs for every matching event, whether or not the completion state
                    // changed.
                    if (myTriggerEventDelegate != null)
                    {
                        myTriggerEventDelegate(evt);
                    }
                }
                return;
            });
        }
        
        //! Назначить делегата для изменения состояния задания
        //! \param changeStateDelegate Ссылка на делегата
        public void setOnChangeStateDelegate(OnChangeStateDelegate changeStateDelegate)
        {
            myOnChangeStateDelegate = changeStateDelegate;
        }
        
        //! Конец прослушивания событий от триггера
        public void stopListening()
        {
            // The holder is cleared after unlisten, so any further call does nothing.
            if (myTriggerEventListenerHolder != null)
            {
                myTriggerEventListenerHolder.unlisten();
                myTriggerEventListenerHolder = null;
            }
        }
        
        //! Завершено ли задание
        //! \return Состояние
        public bool isComplete()
        {
            return myIsComplete;
        }
        
        //! Получить имя задания
        //! \return Имя задания
        public string getName()
        {
            return myName;
        }

        //! Получить условие по индексу
        //! \param index Индекс
        //! \return Ссылка на условие
        public ICalcCondition getSubCondition(int index)
        {
            // Sub-conditions exist only when the trigger's condition is an AndCondition. Any other
            // condition type gives null, and the index goes straight to the list indexer.
            var andScenario = myTrigger.getCondition() as AndCondition;
            if (andScenario != null)
            {
                return andScenario.getConditions()[index];
            }

            return null;
        }

        public string getLocalizedName()
        {
            // Wraps the name in percent signs, for example "collect" becomes "%collect%".
            return "%" + getName() + "%";
        }
    }
}
