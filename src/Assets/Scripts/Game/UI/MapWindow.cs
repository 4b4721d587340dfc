/*
 * Declares the factory for MapWindow, passing the fixed options false and true to its base.
 */
using ni.@async;
using ni.game.based;
using ni.game.based.ui;
using ni.game.gameresources;
using ni.game.logic;
using ni.ui;
using ni.user;
using UnityEngine;

namespace dracula.ui
{
    public class MapWindowFabric : BaseObjectFabric<MapWindow>
    {
        public MapWindowFabric()
            : base(false, true)
        {
        }
    }
}
