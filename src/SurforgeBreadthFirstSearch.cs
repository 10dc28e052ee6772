/*
 * Runs breadth-first search over an integer adjacency list, recording for each reachable vertex
 * its hop count from the start and its predecessor on a shortest path. ExploreFrom relies on
 * arrays that FindPaths sizes and fills with -1 before calling it, so unreached vertices keep -1
 * in both arrays.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;


public class SurforgeBreadthFirstSearch {
		public int[] parents;
		public int[] distances;
		public int source;
		
		public void ExploreFrom(SurforgeAdjacencyList<int> graph, int start)
		{
			Queue<int> queue = new Queue<int>();
			queue.Enqueue(start);
			distances[start] = 0;
			
			while (queue.Count != 0)
			{
				int current = queue.Dequeue();
				
				foreach (int neighbour in graph.FindNeighbours(current))
				{
					// A distance of -1 marks a vertex as unvisited; the start is set to 0
					// beforehand so it is never enqueued again, and its parent stays -1.
					if (distances[neighbour] == -1)
					{
						queue.Enqueue(neighbour);
						distances[neighbour] = distances[current] + 1;
						parents[neighbour] = current;
					}
				}
			}
		}
		
		public void FindPaths(SurforgeAdjacencyList<int> graph, int start)
		{

			parents = new int[graph._vertexList.Count];
			distances = new int[graph._vertexList.Count];
			for (int i = 0; i < graph._vertexList.Count; i++) 
			{
				distances[i] = -1;
				parents[i] = -1;
			}
			
			source = start;
			ExploreFrom(graph, start);
		}
		
		
}
