/*
 * Declares the level-editor contract that pairs each Dot with a Spot, so a spot can be added,
 * fetched, moved to its dot, recoloured or removed per dot, and shows the spot nearest a world
 * point.
 */
using ni.utils.str;
using ni.ee;
using ni.game;
using ni.game.based;
using ni.game.spots;
using ni.resources;

using ni.ee.components;

using ni.serialization;
using ni.resources;
using ni.ui;
using ni.ui.std;
using ni.tween;
using UnityEngine;

namespace ni.leveleditor {
    public interface IDotEditor {
        ni.algo.collection.AutoArray<Spot> getSpotsForDots();

        void showNearestSpot(Vector3 point);
        void clearSelectedDot();

        void removeSpotForDot(Dot dot);

        Spot getSpotForDot(Dot dot);

        void updateSpotForDotColor(Dot dot);
        int getSpotFrameForDot(Dot dot);

        void moveSpotToDotPosition(Entity entity, Dot dot);

        void addSpotForDot(Entity entity, Dot dot, IDotEditor dotEditor);

        void addObjectToSpot(Entity entity, Spot spot, Str featureName, Str dotName);

        void selectDot(Dot dot);

        /// <summary>
        /// Returns a VoidDelegate for stopping a spot drag-and-drop, given the entity, dot, spot
        /// and mesh animator involved.
        /// </summary>
        ni.async.VoidDelegate stopSpotDragDropDelegate(Entity entity, Dot dot, Spot spot, MeshAnimatorComponent mac);
    }

}
