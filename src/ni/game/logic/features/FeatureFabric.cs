/*
 * Builds features from JSON through a name-keyed registry of factory delegates. The static
 * constructor registers the built-in names, registerFeatureFabric adds or replaces an entry, and
 * loadFromJson picks the factory from the "name" field.
 */
using ni.algo.collection;
using ni.serialization;
using ni.utils.str;
using ni.game.logic.features;

namespace ni.game.logic.features
{
	public static class FeatureFabric
	{
		public delegate FeatureBase FeatureFabricDelegate();
		
		private static HashMap<Str, FeatureFabricDelegate> myFeaturesMap;

		static FeatureFabric()
		{
			myFeaturesMap = new HashMap<Str, FeatureFabricDelegate>();
			myFeaturesMap[SystemStrings.str_queueForWork] = () => new QueueForWorkFeature();
			myFeaturesMap[Str.create("workerBase")] = () => new WorkerBaseFeature();
			myFeaturesMap[Str.create("idleAnimation")] = () => new IdleAnimationFeature();
			myFeaturesMap[Str.create("autoCheckCost")] = () => new AutoCheckCostFeature();
			myFeaturesMap[Str.create("onTriggerEvent")] = () => new OnTriggerEventFeature();
			myFeaturesMap[Str.create("checkDistance")] = () => new CheckDistanceFeature();
			myFeaturesMap[Str.create("patrol.temp.removed")] = () => new PatrolFeature();
			myFeaturesMap[SystemStrings.str_featuresMenu] = () => new FeaturesMenuFeature();
		}

		public static void registerFeatureFabric(Str name, FeatureFabricDelegate fabricMethod)
		{
			myFeaturesMap[name] = fabricMethod;
		}

		public static FeatureBase loadFromJson(JsonSerializer featureJson)
		{
			FeatureBase res;
			Str featName = featureJson.getStr("name");
			FeatureFabricDelegate featMethod = myFeaturesMap[featName];
			// When the lookup gives null, a plain FeatureBase is made instead. loadFromJson then
			// runs on whichever instance was made, so its settings are read either way.
			if (featMethod != null)
			{
				res = featMethod();
			}
			else
			{
				res = new FeatureBase();
			}
			res.loadFromJson(featureJson);

			return res;
		}
	}
}
