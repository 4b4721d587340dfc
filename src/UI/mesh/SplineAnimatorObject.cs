/*
 * Hosts a spline mesh animation, loaded by resource name, as a child of this display object.
 * initialize destroys the previous animator's object if there is one, creates the new one, parents
 * it at unit scale, recalculates its bounds, and adds a MeshAnimatorComponent that points at it to
 * the child's entity. The resource name is the only serialized state, and onCreated calls
 * initialize with it, so a loaded object rebuilds its animation.
 */
using System;
using UnityEngine;
using ni.utils.str;
using ni.ee;
using ni.ee.components;
using ni.animation.mesh;
using ni.serialization;

namespace ni.game.based.uimesh {
	public class SplineAnimatorObject : DisplayObject {
		
		public SplineAnimator mySplineAnimator;
		
		private Str myResName = Str.Empty;
		
		override protected void onCreated() {
			base.onCreated();
			
			if(!Str.isNullOrEmpty(myResName)) {
				this.initialize(myResName);
			}
		}
		
		public void initialize(Str resName) {
			if(mySplineAnimator != null) {
				mySplineAnimator.getBaseObject().destroy();
			}
			
			myResName = resName;
			
			mySplineAnimator = MeshAnimator.createFromResource(myResName, false) as SplineAnimator;
			this.addChild(mySplineAnimator.getBaseObject());
			mySplineAnimator.getBaseObject().transform.localScale = Vector3.one;
			
			mySplineAnimator.recalculateBounds();
			
			var entity = mySplineAnimator.getBaseObject().getEntity();
			var meshAnimatorComponent = entity.addComponentAndReturn<MeshAnimatorComponent>(Core.entityEngine.createComponent<MeshAnimatorComponent>());
			meshAnimatorComponent.meshAnimator = this.mySplineAnimator;
		}
		
		
		public override void serialize(JsonSerializer serializer) {
			base.serialize(serializer);
			
			serializer.add("resName", this.myResName);
		}
		
		
		protected override void _unSerializeImpl(JsonSerializer serializer, Boolean callOnCreate) {
			// The base call gets false so onCreated runs once, after myResName is restored, and
			// can rebuild the animator from it.
			base._unSerializeImpl(serializer, false);
			
			myResName = serializer.getStr("resName");
			
			if(callOnCreate) {
				onCreated();
			}
		}
	}
}
