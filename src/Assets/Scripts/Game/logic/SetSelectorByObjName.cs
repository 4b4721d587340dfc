/*
 * Script action that adds or removes object selectors on two sets of targets: every entity whose
 * name matches the action's object name, and every entity holding the configured role. All
 * selectors use one shared selector name. isSelect, read from JSON with a default of true, decides
 * between adding and removing. When both a name and a role are set, both lookups run.
 */
using ni.utils.calc;
using ni.utils.str;
using ni.ee.systems;
using ni.ee.components;
using ni.ee;
using ni.serialization;
using ni.@async;
using ni.game.logic;
using ni.game.logic.features;
using ni.game.logic.actions;

namespace ni.game.logic
{
	public class SetSelectorByObjName:ActionBase
	{
		/// <summary>
		/// Every instance of this action uses this key, so a remove action clears markers added by
		/// any other instance.
		/// </summary>
		public static readonly Str str_SetSelectorByObjName = Str.create("SetSelectorByObjName");

		public SetSelectorByObjName()
		{

		}
		public override ActionBase createInstance()
		{
			return new SetSelectorByObjName();
		}

		Str myRoleName;

		bool isSelect = true;

		public override void loadFromJson(JsonSerializer json)
		{
			base.loadFromJson(json);

			isSelect = json.getBool("isSelect", true);

			myRoleName = json.getStr("roleName");
		}

		public override void process(FeatureBase feature, VersionedEntity entity, VoidDelegate complete)
		{
			base.process(feature, entity, complete);

			// myObjName comes from ActionBase. An empty name skips the name lookup.
			if ( !string.IsNullOrEmpty(myObjName.String) )
			{
				var entities = NameComponent.findEntities(myObjName);
				for ( int i = 0; i < entities.Count; ++i )
				{
					var targetEntity = entities[i];

					if ( isSelect )
					{
						ObjectSelector.addObjectSelector ( str_SetSelectorByObjName, targetEntity );
					}
					else
					{
						ObjectSelector.removeObjectSelector ( str_SetSelectorByObjName, targetEntity );
					}
				}
			}

			if ( !Str.isNullOrEmpty(myRoleName) )
			{
				var entities = Core.gameObjectDescriptorManager.getEntitiesWithRole(myRoleName);
				for ( int i = 0; i < entities.Count; ++i )
				{
					var targetEntity = entities[i];

					if ( isSelect )
					{
						ObjectSelector.addObjectSelector ( str_SetSelectorByObjName, targetEntity );
					}
					else
					{
						ObjectSelector.removeObjectSelector ( str_SetSelectorByObjName, targetEntity );
					}
				}
			}

			// Completes synchronously once every matched target has been handled.
			complete();
		}
	}
}
