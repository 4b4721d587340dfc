/*
 * On every update event the window's transform is put back at z 10.
 */
using ni.ui;
using ni.utils.str;
using UnityEngine;

namespace ni.game.tutorial
{
    public class FogScreen : UIWindowBaseObject
    {
        protected override void onUpdateEvent()
        {
            base.onUpdateEvent();
            transform.SetZ(10);
        }
    }
}
