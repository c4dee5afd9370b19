// The start: filled in by the next issue.
public static class Program
{
    public static void Main(string[] args)
    {
    }
}
