using UnityEngine;

public static partial class Fill
{
    /// <summary>A difficulty-star row: one star object per possible star (with the renderer its type sets), the two star looks and the fade-in clip.</summary>
    [Parts(typeof(DiffStarSet))]
    static void DiffStarSetParts(Component c)
    {
        var stars = (DiffStarSet)c;
        Array(c, "DiffStar", stars.MaxStar);
        foreach (var s in stars.DiffStar) Scenes.Mesh(s);
        Array(c, "StarMaterial", 2);
        Array(c, "StarSprite", 2);
        stars.UI_In = new AnimationClip { name = "UI_In" };
    }
}
