/*
 * Builds MeshAnimatorEditorWindow objects through BaseObjectFabric, passing true for both flags.
 */
using ni.game.based;

namespace ni.leveleditor.meshanimator
{
  public class MeshAnimatorEditorWindowFabric : BaseObjectFabric<MeshAnimatorEditorWindow>
  {
    public MeshAnimatorEditorWindowFabric() : base(true, true)
    {
    }
  }
}
