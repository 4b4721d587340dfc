/*
 * Event asking the craft popup to show one recipe type at a given y.
 */
using ni.events;
using ni.utils.str;
namespace dracula.ui
{
	public class ShowCraftPopupEvent : AbstractEvent
	{
		public Str craftRecipeType;

		public float y;

		public ShowCraftPopupEvent(Str craftRecipeType, float y)
		{
			this.craftRecipeType = craftRecipeType;
			this.y = y;
		}
	}
}
