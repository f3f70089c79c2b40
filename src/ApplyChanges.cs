/// <summary>
/// Three scopes for applying a change: one terrain, one area, or all areas.
/// </summary>
public enum ApplyChanges {
    Terrain = 0,
    TerrainArea = 1,
    AllTerrainAreas = 2
}
