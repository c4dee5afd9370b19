// The scene of the level map: MapScene.
public static partial class Scenes
{
    static void BuildMap() { }
}
