using ni.game.based;
using ni.game.based.text;
using UnityEngine;

namespace ni.ui.tooltip
{
    //! Подсказка с текстом: текст ставится в дочерний объект "TooltipText" окна подсказки
    public class TextTooltip : TooltipBase
    {
        //! Текст подсказки (ключ локализации или строка)
        public string myText = string.Empty;
        //! Текстовый объект окна подсказки
        protected TextObject myTextObject;

        public TextTooltip()
        {
        }

        /*! \brief Подстроить размер окна подсказки под текст
         */
        protected virtual void resizeTooltip()
        {
        }

        /*! \brief Поставить текст, подогнать окно и встать над владельцем
         *  \param tooltipOwner Объект, для которого показывается подсказка; без владельца подсказка скрыта
         */
        protected override void onSetup(BaseObject tooltipOwner)
        {
            if (myTextObject == null)
            {
                myTextObject = getChildByName<TextObject>("TooltipText");
            }

            if (myTextObject != null && !string.IsNullOrEmpty(myText))
            {
                myTextObject.setText(myText, string.Empty);
            }

            resizeTooltip();

            if (myTextObject != null && getTooltipMainWindow() != null)
            {
                myTextObject.transform.localPosition = new Vector3(getWindowWidth() / 2, -getWindowHeight() / 2,
                    myTextObject.transform.localPosition.z);
            }

            transform.localPosition = getTooltipPosition();

            if (tooltipOwner == null)
            {
                setActive(false);
            }
        }
    }
}
