/*
 * Declares a subclass of UIWindowBaseObject that adds no members.
 */
using UnityEngine;
using ni.ui;

namespace ni.game.based.ui
{
    public class ControlTemplate : UIWindowBaseObject
    {

    }
}
