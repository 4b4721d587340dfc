/*
 * Factory for SplashWindow objects, passing false and true to its base constructor.
 */
using ni.game.based;

namespace ni.ui
{
  public class SplashWindowFabric : BaseObjectFabric<SplashWindow>
  {
    public SplashWindowFabric() : base(false, true)
    {

    }
  }
}
