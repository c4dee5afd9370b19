// The scenes of the menus: MainMenu, Cartoon1 ... Cartoon9, PuzzleScene, MiniGame1_1 ... MiniGame1_5.
public static partial class Scenes
{
    static void BuildMainMenu() { }
    static void BuildCartoon(int number) { }
    static void BuildPuzzle() { }
    static void BuildMiniGame() { }
}
