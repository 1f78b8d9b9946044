using UnityEngine;

public static partial class Fill
{
    /// <summary>The pause button's play/pause pictures and its frame per difficulty (1-5).</summary>
    [Parts(typeof(UI_GameTop))]
    static void Game1UI_GameTopParts(Component c)
    {
        Array(c, "PlaySprite", 2);
        Array(c, "PlayBGSprite", 5);
    }

    /// <summary>The combo's grade pictures (by hit grade 0-4) and crystal pictures (0, then one per combo step 100-1000).</summary>
    [Parts(typeof(UICombo))]
    static void Game1UIComboParts(Component c)
    {
        Array(c, "GradeSprite", 5);
        Array(c, "CrystalSprite", 6);
    }

    /// <summary>The full-combo and all-perfect pictures.</summary>
    [Parts(typeof(EndFX))]
    static void Game1EndFXParts(Component c)
    {
        Array(c, "FullComboTexture", 2);
    }

    /// <summary>The difficulty stars (up to 10), their lit and unlit looks and the fade-in clip.</summary>
    [Parts(typeof(DiffStarSet))]
    static void Game1DiffStarParts(Component c)
    {
        Array(c, "DiffStar", 10);
        foreach (var star in ((DiffStarSet)c).DiffStar) star.AddComponent<MeshRenderer>();
        Array(c, "StarMaterial", 2);
        Array(c, "StarSprite", 2);
        ((DiffStarSet)c).UI_In = new AnimationClip { name = "UI_In" };
    }
}
