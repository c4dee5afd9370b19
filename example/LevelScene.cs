// The scene of a level: one small layout serves every Level_N.
public static partial class Scenes
{
    static void BuildLevel() { }
}
