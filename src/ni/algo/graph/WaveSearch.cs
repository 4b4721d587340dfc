/*
 * Finds the cheapest path between two graph nodes with a Dijkstra-style search. On each step it
 * scans the open list for the lowest-cost node, closes it, and lowers its neighbours' costs. Costs
 * and back links are stored on the nodes. The finally block resets every node the search touched,
 * even after an exception, so the next search starts from the unreached state.
 */
using System;
using System.Collections.Generic;

namespace ni.algo.graph {

	//---------------------------------------------------------------------------------------
	//*
	// o Wave search: the wave spreads from the start node, the cheapest front first;
	//   entering a node costs weight(value), or 1 if no weight is given
	//*/
	public static class WaveSearch<T> {
		//---------------------------------------------------------------------------------------
		public static List<Node<T>> findPath(Node<T> start, Node<T> finish, Func<T, int> weight = null) {
			// A null start or finish gives null, the same as an unreachable finish.
			if (start == null || finish == null) return null;

			List<Node<T>> opened  = new List<Node<T>>();
			List<Node<T>> touched = new List<Node<T>>();

			try {
				start.myWaveCost   = 0;
				start.myWaveOpened = true;
				opened.Add(start);
				touched.Add(start);

				while (opened.Count > 0) {
					int best = 0;
					// A linear scan on every step; on equal costs the node that was opened
					// earliest wins.
					for (int i = 1; i < opened.Count; i++) {
						if (opened[i].myWaveCost < opened[best].myWaveCost) best = i;
					}

					Node<T> current = opened[best];
					opened.RemoveAt(best);
					current.myWaveOpened = false;
					current.myWaveClosed = true;

					// The finish is closed at this point, so its cost is final and the search can
					// stop early.
					if (current == finish) break;

					List<Node<T>> children = current.getChildren();
					for (int i = 0; i < children.Count; i++) {
						Node<T> child = children[i];
						if (child.myWaveClosed) continue;

						// With no weight every step costs 1: start, A and finish get costs 0, 1
						// and 2.
						int cost = current.myWaveCost + (weight != null ? weight(child.getValue()) : 1);
						if (cost < child.myWaveCost) {
							// Only the first time a node is reached is it recorded, so touched
							// holds each node once for the reset.
							if (child.myWaveCost == Node<T>.NOT_REACHED) touched.Add(child);
							child.myWaveCost     = cost;
							child.myWavePrevious = current;
							if (!child.myWaveOpened) {
								child.myWaveOpened = true;
								opened.Add(child);
							}
						}
					}
				}

				// The wave ran out before closing the finish, so no path exists.
				if (!finish.myWaveClosed) return null;

				List<Node<T>> path = new List<Node<T>>();
				// Stops at the start, whose previous link is null; when start equals finish, the
				// path is just that one node.
				for (Node<T> node = finish; node != null; node = node.myWavePrevious) path.Add(node);
				path.Reverse();

				return path;
			} finally {
				for (int i = 0; i < touched.Count; i++) touched[i].clearState();
			}

		} // findPath()

	} // WaveSearch

} // ni.algo.graph
