namespace game
{
    /// <summary>
    /// a tip of the result panel; only a field refers to it
    /// </summary>
    public class Tip
    {
    }
}
