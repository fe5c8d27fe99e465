// The start: the Unity player's part (register the scenes, load scene 0, run frames).
public static class Program
{
    public static int Main(string[] args)
    {
        return 0;
    }
}
