using System.Collections.Generic;
using UnityEngine;
using ni.exceptions;

namespace ni.ai.utility.evaluators {
	public class CompositeEvaluator : Evaluator {
		private List<Evaluator> myEvaluators = new List<Evaluator>();
		
		public CompositeEvaluator() : base(null) {
		}
		
		//we do not check, that points are not collide - may be changed later
		public void addEvaluator(Evaluator evaluator) {
			myEvaluators.Add(evaluator);
		}

		public override float evaluate(float x) {
			if (myEvaluators.Count == 0) {
				throw new IllegalStateException("No evaluators");
			}
			
			//first - in case of equal first/last max/min point - we want to return the first point curve
			if (myEvaluators[0].MaxX >= x) {
				return myEvaluators[0].evaluate(x);
			}
			
			for (int i = 1; i < myEvaluators.Count; i++) {
				var evaluator = myEvaluators[i];
				if (x <= evaluator.MaxX) {
					return evaluator.evaluate(x);
				}
			}
			//last - always return last
			return myEvaluators[myEvaluators.Count - 1].evaluate(x);
		}

	}
}
