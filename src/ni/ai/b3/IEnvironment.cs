namespace ni.ai.b3
{
	// what a blackboard's entity acts in, for the nodes that need more than the entity (a world, a level); may be none
	public interface IEnvironment
	{
	}
}
