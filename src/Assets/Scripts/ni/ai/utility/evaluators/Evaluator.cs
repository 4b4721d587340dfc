using System;
using ni.exceptions;
using ni.tween;
using ni.tween.ease;
using ni.utils.math;
using UnityEngine;

namespace ni.ai.utility.evaluators {
	public class Evaluator {
		private Vector2 myPointA;
		private Vector2 myPointB;
		
		private TweenEaseFunc myTweenEaseFunc;

		//we must limit
		//a) x from min to max
		//c) y from min to max
		//specially for this task we can inc precision in y by x displacement from min, but will limit max steep
		public Evaluator(TweenEaseFunc tweenEaseFunc = null) {
			_init(new Vector2(0, 0), new Vector2(1, 1), tweenEaseFunc == null ? EaseLinear.easeNone : tweenEaseFunc);
		}
		
		public Evaluator(Vector2 pointA, Vector2 pointB, TweenEaseFunc tweenEaseFunc) {
			_init(pointA, pointB, tweenEaseFunc);
		}
		
		void _init(Vector2 pointA, Vector2 pointB, TweenEaseFunc tweenEaseFunc) {
			if (NIMathUtils.equal(pointA.x, pointB.x)) {
				throw new EvaluatorDxZeroException();
			}
			
			if (pointA.x > pointB.x) {
				throw new EvaluatorXaGreaterThanXbException();
			}
			
			if (tweenEaseFunc == null) {
				throw new IllegalArgumentException("tweenEaseFunc cannot be null");
			}
			
			//ease functions doesn't bound to start/end values - so crop
			myPointA = new Vector2(pointA.x, pointA.y.clamp01());
			myPointB = new Vector2(pointB.x, pointB.y.clamp01());
			myTweenEaseFunc = tweenEaseFunc;
		}

		public Vector2 PointA {
			get { return myPointA; }
		}
		
		public Vector2 PointB {
			get { return myPointB; }
		}
		
		public float MinX {
			get { return myPointA.x; }
		}
		
		public float MaxX {
			get { return myPointB.x; }
		}

		public float MinY {
			get { return myPointA.y < myPointB.y ? myPointA.y : myPointB.y; }
		}
		
		public float MaxY {
			get { return myPointA.y > myPointB.y ? myPointA.y : myPointB.y; }
		}

		public virtual float evaluate(float x) {
			x = x.clamp(MinX, MaxX) - MinX;
			return myTweenEaseFunc(x, (MaxX - MinX), myPointA.y, myPointB.y - myPointA.y).clamp01();
		}

		public class EvaluatorDxZeroException : Exception {
			public EvaluatorDxZeroException() : base() {
			}
		}

		public class EvaluatorXaGreaterThanXbException : Exception {
			public EvaluatorXaGreaterThanXbException() : base() {
			}
		}
	}
}
