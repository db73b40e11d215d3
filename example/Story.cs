/*
 * Assembles the credits scene in code: shared services, a camera ten units up, the GUI and a
 * GameManager given a saver prefab, then a Credits root whose component gets the text child, an
 * end point, a speed, and five ending objects.
 */
using PixelCrushers.DialogueSystem;
using UnityEngine;

public static partial class Scenes
{
    // ---- credits: the scrolling credits over the ending the story earned; their sequence leads back to the menu ----
    static void CreditsScene()
    {
        Services();
        Camera(new Vector3(0, 10, 0));
        Gui();
        Add<GameManager>(Obj("GameManager"), g => g.GameSaverObj = GameSaverPrefab());
        var root = Obj("Credits");
        var text = Obj("CreditsText", root.transform);
        Add<Credits>(root, c =>
        {
            c.credits = text;
            // The end point is created as a child of the text object, at (0, 200, 0).
            c.endPoint = Obj("EndPoint", text.transform, new Vector3(0, 200, 0)).transform;
            c.speed = 10f;
            c.happyEnd = Obj("HappyEnd", root.transform);
            c.end_1 = Obj("End1", root.transform); c.end_2 = Obj("End2", root.transform);
            c.end_3 = Obj("End3", root.transform); c.end_4 = Obj("End4", root.transform);
        });
        // The sequence goes on the same root object as Credits.
        Add<SequenceTrigger>(root, s => s.sequence = "LoadLevel(MainMenu)");
    }
}
