/*
 * Abstract base for display objects that show text. It declares what every text implementation
 * must provide: setting and reading the text, its color and font style, its measured width, height
 * and bounds, and shrinking to a target width. Serialization adds nothing to what DisplayObject
 * writes.
 */
using UnityEngine;
using ni.serialization;
using ni.utils.str;

//! Текстовый объект

namespace ni.game.based.text
{
    public abstract class TextObject : DisplayObject
    {
        //! Текст
        public string myText = string.Empty;
        public string myOldText = string.Empty;
        public string myOldValue = string.Empty;
        //! Ширина текста в пикселях
        public int myFitToWidth;

        //! Конструктор
        protected TextObject()
        {
        }

        public override void serialize(JsonSerializer serializer)
        {
            base.serialize(serializer);
        }

        protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate)
        {
            // The callOnCreate argument is not forwarded. The base always receives false here.
            base._unSerializeImpl(serializer, false);
        }
        
        protected abstract override void onCreated();
		
		public abstract void setTextColor(Color color);
		
		public abstract Color getTextColor();
        
		//! Определиться с размером шрифта, учитывая, что он должен поместиться в ширину myFitToWidth
        public abstract void fitToWidth(float wantedWidth);

        /// <summary>
        /// The optional value argument is declared here, and its meaning is left to each
        /// implementation.
        /// </summary>
        public abstract void setText(string text, string value = null);
        public abstract void setTextAsIs(string text);
        public abstract Bounds getBounds();
	    public abstract string getText();
		public abstract float getTextWidth();
        public abstract float getTextHeight();


            
        public abstract void setFontStyle(Str fontStyle);
        public abstract Str getFontStyle();

    }
}
