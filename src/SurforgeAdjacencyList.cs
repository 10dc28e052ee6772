using System.Collections.Generic;

/// <summary>
/// Undirected graph: vertices by index, each with the list of its neighbours' indices.
/// </summary>
public class SurforgeAdjacencyList<T> {
    public List<T> _vertexList = new List<T>();
    private List<List<int>> edges = new List<List<int>>();

    public int AddVertex(T vertex)
    {
        _vertexList.Add(vertex);
        edges.Add(new List<int>());
        return _vertexList.Count - 1;
    }

    public void AddEdge(int a, int b)
    {
        edges[a].Add(b);
        edges[b].Add(a);
    }

    public List<int> FindNeighbours(int vertex)
    {
        return edges[vertex];
    }
}
