/*
 * Registers every container for updates on creation, which the button update handling depends on,
 * and registers the current collider for hover each time the mesh changes. The collider width and
 * height are read from the window keys first, then the collider keys, and default to 1.
 */
namespace ni.ui {
    using ni.game.based;
    using ni.game.based.ui;
    using ni.io.file;
    using ni.serialization;
    using UnityEngine;

    public class NIContainerMesh : MeshAnimatorObject {
        public float myColliderWidth = 1f;
        public float myColliderHeight = 1f;

        public NIContainerMesh() { }

        protected override void onCreated() {
            base.onCreated();
            registerForUpdates();
        }

        public override void setMesh(ni.utils.str.Str resName) {
            base.setMesh(resName);
            registerHoverCollider(getCollider());
        }

        protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate) {
            base._unSerializeImpl(serializer, false);

            // Example: a record with only myColliderWidth 2 gives 2, and a record with neither key
            // gives 1.
            myColliderWidth = serializer.getFloat("myWindowWidth", serializer.getFloat("myColliderWidth", 1));
            myColliderHeight = serializer.getFloat("myWindowHeight", serializer.getFloat("myColliderHeight", 1));

            if (callOnCreate) { onCreated(); }
        }

        protected override void onApplyModifications() { }


        // ### Editor functions.
        public void _editor_initialize_NIMeshContainer() {
            explicitOnCreated();
        }
    }
}
