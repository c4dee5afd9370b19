namespace game
{
    // a tip of the result panel; only a field refers to it
    public class Tip
    {
    }
}
