/*
 * Shows the values of the "resource" logic variables and an income progress bar. init builds one
 * updater per variable. Each updater writes the starting value into the child text of the same
 * name and rewrites it on every change, digit-grouped if enabled. The "workers" text also gets a
 * "/total" suffix, which globalWorkersListenerHolder fills in. onCreated queues a job that steps
 * the progress bar, and onDestroyEvent cancels it.
 */
using System.Collections.Generic;
using ni;
using ni.@async;
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.utils;
using ni.ui;
using ni.utils.calc;
using ni.utils.math;
using ni.utils.str;

namespace dracula.ui
{
	public class UIWindowStatusPanel : UIWindowBase
	{
		/// <summary>
		/// Each updater subscribes itself to one variable; the "workers" updater also hands its
		/// text object to the panel so the total listener can rewrite it.
		/// </summary>
		private class ResourceAmountUpdater
		{
			private TextObject myTextObject;
			private Str varName;
			private UIWindowStatusPanel myPanel;

			public ResourceAmountUpdater(UIWindowStatusPanel panel, CalcVarBase calcVar, TextObject textObject, SpriteObject sprite)
			{
				varName = calcVar.getName();
				myPanel = panel;
				myTextObject = textObject;
				calcVar.addValueListener(varListenerHolder);

				string cuurentAmount = SystemConstants.UseDigitGrouping 
					? StringUtils.formatNumber(TypeConvert.asInt(calcVar.getValue()), Core.locale.get(DraculaStrings.str_digitGroupingSymbolKey))
					: calcVar.getValue().ToString();
				if (varName == Str.create("workers"))
				{
					myPanel.myWorkersTextObject = myTextObject;
					// globalWorkers starts empty, so the workers text shows a bare count until a
					// total arrives.
					myTextObject.setTextAsIs(cuurentAmount + myPanel.globalWorkers);
				}
				else
				{
					myTextObject.setTextAsIs(cuurentAmount);
				}
			}

			public void varListenerHolder(CalcVarBase calcVar, System.IComparable oldValue, System.IComparable newValue)
			{
				if (myTextObject != null)
				{
					myTextObject.setTextAsIs((SystemConstants.UseDigitGrouping ? 
						StringUtils.formatNumber(TypeConvert.asInt(newValue), Core.locale.get(DraculaStrings.str_digitGroupingSymbolKey)) : 
						newValue.ToString()) + (varName == Str.create("workers") ? myPanel.globalWorkers : string.Empty));
				}
			}
		}

		private List<CalcVarBase> myVariables;
		private List<ResourceAmountUpdater> myListers = new List<ResourceAmountUpdater>();
		private string globalWorkers = string.Empty;
		private TextObject myGlobalAllIncomeText;

		private NIProgressbar myIncomeProgressbar;
		private FunctionJob myIncomeProgressbarJob;

		private TextObject myWorkersTextObject;
		
		public UIWindowStatusPanel()
		{
		}
		
		public void globalWorkersListenerHolder(CalcVarBase calcVar, System.IComparable oldValue, System.IComparable newValue)
		{
			// Builds the suffix, e.g. a total of 12 gives "/12". It then rewrites the workers text
			// from the current workers value; this needs init to have run and a "workers" variable
			// to exist.
			globalWorkers = "/" + newValue;
			CalcVarBase workersVar = myVariables.Find(v => v.getName() == Str.create("workers"));
			myWorkersTextObject.setTextAsIs((SystemConstants.UseDigitGrouping ? 
				 StringUtils.formatNumber(TypeConvert.asInt(workersVar.getValue()), Core.locale.get(DraculaStrings.str_digitGroupingSymbolKey)) : 
				 workersVar.getValue().ToString()) + globalWorkers);
		}
		
		public void init()   
		{
			// Child objects are looked up by each variable's name, and by name + "_icon" for the
			// sprite.
			myVariables = Core.logicManager.getVariables(Str.create("resource"));
			for (int i = 0; i < myVariables.Count; i ++)  
			{   
				myListers.Add(new ResourceAmountUpdater(this,  
					myVariables[i],  
					getChildByName<TextObject>(myVariables[i].getName().String),    
					getChildByName<SpriteObject>(myVariables[i].getName().String + "_icon")));     
			}
		}

		protected override void onCreated()
		{
			myGlobalAllIncomeText = getChildByName<TextObject>("global.all.income");
			myIncomeProgressbar = getChildByName<NIProgressbar>("incomeProgressbar");
			// The bar gains 1 per tick, with ticks every TimeoutBuildingIncome / 100. After 100 it
			// wraps to 0 (101 goes to 0), and it stays at 0 while the income text reads "0".
			myIncomeProgressbarJob = Core.jobProcessor.queueJob(DraculaSourcesConstants.TimeoutBuildingIncome / 100, delegate()
			{
				if (myIncomeProgressbar != null)
				{
					float currentValue = myIncomeProgressbar.getValue();
					currentValue += 1f;					
					if (currentValue > 100f || (myGlobalAllIncomeText != null && myGlobalAllIncomeText.getText() == "0"))
					{
						currentValue = 0f;
					}
					myIncomeProgressbar.setValue(currentValue);
				}
			}, "IncomeProgressbarJob", true);
		}

		protected override void onDestroyEvent()
		{
			// Nulled after cancelling so a repeated destroy call does not cancel it twice.
			if (myIncomeProgressbarJob != null)
			{
				Core.jobProcessor.cancelJob(myIncomeProgressbarJob);
				myIncomeProgressbarJob = null;
			}
			
			base.onDestroyEvent();
		}
	}
}
