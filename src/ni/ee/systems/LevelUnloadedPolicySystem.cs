using ni.ee.components;

namespace ni.ee.systems
{
    // applies the LevelUnloadedPoliciesComponents (their policies destroy the level's entities).
    // The engine doesn't run it every frame: the boot manager calls update() when a level unloads.
    public class LevelUnloadedPolicySystem : EntitySystem
    {
        private readonly Group myGroup = Group.all(typeof(LevelUnloadedPoliciesComponent)).get();

        public LevelUnloadedPolicySystem()
        {
            setProcessing(false);
        }

        public override void update(float deltaTime)
        {
            Entity[] entities = getEntitiesSnapshot(myGroup);
            for (int i = 0; i < entities.Length; i++)
            {
                Entity entity = entities[i];
                LevelUnloadedPoliciesComponent policies = entity.getComponent<LevelUnloadedPoliciesComponent>(LevelUnloadedPoliciesComponent.index);
                if (policies != null)
                {
                    policies.apply(entity.getOwner());
                }
            }
        }
    }
}
