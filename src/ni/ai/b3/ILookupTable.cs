/*
 * Interface that looks up a behaviour tree Node by its Str key.
 */
using ni.utils.str;

namespace ni.ai.b3
{
	public interface ILookupTable
	{
		Node get(Str key);
	}
}
