/*
 * A craft recipe loaded from JSON as a list of features. The feature named "craft" also supplies
 * the cost list and the produced resources, which come from its change-variables action. A recipe
 * is available when the access level meets its minimum level or the user has opened it. Completing
 * a recipe first checks that every feature can act. It then spends and runs each feature's actions
 * and fires a completion event. The event classes below carry a recipe, or a recipe name, to
 * listeners.
 */
using System.Collections.Generic;
using ni.serialization;
using ni.game.logic.features;
using ni.utils.str;
using ni.events;
using ni.game.logic.actions;
using ni.utils.calc;
using System;

namespace ni.game.logic.craft 
{
	public class CraftRecipe : ISerializable {
		private Str							myName;
		private Str							myType;
		private int							myMinLevel;
		/// <summary>
		/// Set only through setIsOpenByUser and not read from JSON.
		/// </summary>
		private bool						myIsOpenByUser;

		private List<FeatureBase>			myFeatures = new List<FeatureBase>();

		private List<CalcVarBase>			myCost = new List<CalcVarBase>();
		private List<CalcVarBase>			myTargetResources = new List<CalcVarBase>();

		private static readonly Str			str_craft = Str.create( "craft" );

		public CraftRecipe ()
		{			
		}

		public Str getName()
		{
			return myName;
		}

		public Str getType()
		{
			return myType;
		}
		
		public int getMinLevel()
		{
			return myMinLevel;
		}

		public bool isAvailable( int accessLevel )
		{
			// Example: with minimum level 5, access level 3 is unavailable unless the user opened
			// the recipe, and access level 5 is available.
			return isOpenByUser() || !(getMinLevel() > accessLevel);
		}

		public bool isOpenByUser()
		{
			return myIsOpenByUser;
		}

		public void setIsOpenByUser( bool isOpen )
		{
			myIsOpenByUser = isOpen;
		}

		public void unSerialize( JsonSerializer jsonCraft )
		{	
			myName = jsonCraft.getStr("recipe");
			myType = jsonCraft.getStr( "type" );
			// With no "minLevel" key, the minimum is 0, so any access level of 0 or more
			// qualifies.
			myMinLevel = jsonCraft.getInt( "minLevel", 0 );

			JsonSerializer.Array featuresArray = jsonCraft.getArray( "features" );
			for( int i = 0; i < featuresArray.size(); i++ )
			{
				JsonSerializer featureJS = featuresArray.getItem( i );
				FeatureBase featureBase = FeatureFabric.loadFromJson( featureJS );
				myFeatures.Add( featureBase );
				if( featureBase.getName() == str_craft )
				{
					// If more than one feature is named "craft", the last one sets the cost and
					// product.
					myCost = featureBase.getCost();
					ChangeVariablesAction changeVariablesAction = featureBase.getActionByType( SystemStrings.str_changeVariables ) as ChangeVariablesAction;
					// The product is the list of variables that the change-variables action
					// changes.
					myTargetResources = changeVariablesAction.myVariables;
				}
			}
		}

		public void serialize( JsonSerializer serializer )
		{
		}

		public bool completeCraft()
		{	
			// Every feature is checked before any is spent, so a feature that would fail stops the
			// craft before any resources are taken.
			if (canBeCompletedCraft()) 
			{
				for( int i = 0; i < myFeatures.Count; i++ )
				{
					FeatureBase featureBase = myFeatures[i];
					featureBase.canDoActionsAndSpend();
					// Actions run with a null entity, because the recipe itself has no entity.
					featureBase.doActions( null );
				}
				Core.eventRouter.fireEvent<CraftCompleteEvent>( new CraftCompleteEvent( this ) );
				return true;
			}
			return false;
		}

		public bool canBeCompletedCraft()
		{
			for( int i = 0; i < myFeatures.Count; i++ )
			{
				FeatureBase featureBase = myFeatures[i];
				if( !featureBase.canDoActions() )
				{
					return false;
				}
			}
			return true;
		}

		public List< CalcVarBase > getCraftCost ()
		{
			return myCost;
		}

		public List< CalcVarBase > getCraftProduct()
		{
			return myTargetResources;
		}
	}

	public class CraftRecipeOpenEvent : AbstractEvent  
	{
		public string 				myCraftRecipeName;

		public CraftRecipeOpenEvent( string craftRecipeName )
		{
			myCraftRecipeName = craftRecipeName;
		}
	}

	public class CraftCompleteEvent : AbstractEvent  
	{
		public CraftRecipe myCraftRecipe;
		
		public CraftCompleteEvent( CraftRecipe craftRecipe )
		{
			myCraftRecipe = craftRecipe;
		}	
	}

	public class CraftRecipeTimeToUseEvent : AbstractEvent  
	{
		public CraftRecipe RECIPE;
		
		
		public CraftRecipeTimeToUseEvent( CraftRecipe recipe )
		{
			RECIPE = recipe;
		}	
	}

}
