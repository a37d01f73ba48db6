using UnityEngine;
using static Build;

// Level 1: the main menu (Reach Stacker -> 2, Crane -> 3, Ship Docking -> 4, Quit).
public static class Level1
{
    public static void Build()
    {
        GameObject menu = Obj("MainMenu", Vector3.zero);
        Add<Camera>(menu);
        Art(Add<MainMenu>(menu));
    }
}
