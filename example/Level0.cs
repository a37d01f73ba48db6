using UnityEngine;
using static Build;

// Level 0: the intro slides (Intro shows each texture for 2 s on its renderer, then loads level 1).
public static class Level0
{
    public static void Build()
    {
        GameObject screen = Obj("IntroScreen", new Vector3(0, 0, 10));
        Add<MeshRenderer>(screen);
        Intro intro = Add<Intro>(screen);
        intro.tlist = new Texture2D[3];
        for (int i = 0; i < 3; i++)
        {
            intro.tlist[i] = Blank();
            intro.tlist[i].name = "Slide" + (i + 1);
        }
        Add<Camera>(Obj("Main Camera", Vector3.zero));
    }
}
