// The build settings of the game: level number -> the builder of its objects.
public static class Levels
{
    public static void Build(int level)
    {
        switch (level)
        {
            case 0: Level0.Build(); break;
            case 1: Level1.Build(); break;
            case 2: Level2.Build(); break;
            case 3: Level3.Build(); break;
            case 4: Level4.Build(); break;
            case 5: Level5.Build(); break;
            case 6: Level6.Build(); break;
            default: System.Console.WriteLine("no level " + level); break;
        }
    }
}
