using UnityEngine;

public static partial class Fill
{
    /// <summary>A number display: one sprite per digit, the ten digit sprites and the custom signs (+ - x / % .).</summary>
    [Parts(typeof(UINumber))]
    static void UINumberParts(Component c)
    {
        Array(c, "Digit", 8);
        foreach (var d in ((UINumber)c).Digit) d.AddComponent<SpriteRenderer>();
        Array(c, "NumberSprite", 10);
        Array(c, "NumberTexture", 10);
        Array(c, "CustomSprite", 6);
        Array(c, "CustomTexture", 6);
    }
}
