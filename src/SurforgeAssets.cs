using UnityEngine;

/// <summary>
/// Asset types that the Surforge holders keep only as fields.
/// </summary>
public class SurforgeShatter : ScriptableObject { }

public class PolyLassoProfile : ScriptableObject { }

public class SurforgeSet : ScriptableObject { }

public class SurforgeSceneCluster : MonoBehaviour { }
