using UnityEngine;

public static partial class Fill
{
    /// <summary>The editor's mode pictures (play/pause/autoplay), move-lock pictures, the four note-type buttons and their closed looks.</summary>
    [Parts(typeof(Main_MusicGame01_Edit))]
    static void EditMainParts(Component c)
    {
        Array(c, "PlayTexture", 3);
        Array(c, "UI_MoveModeTexture", 3);
        Array(c, "UI_NoteTypeSwitch", 4);
        Array(c, "NoteTypeClose", 2);
    }

    /// <summary>The selection box's four note-type buttons and its two value buttons (- 0, + 1).</summary>
    [Parts(typeof(Edit_SelectionBox))]
    static void EditSelectionBoxParts(Component c)
    {
        Array(c, "NoteTypeBtn", 4);
        Array(c, "AddVauleBtn", 2);
        var box = (Edit_SelectionBox)c;
        for (int i = 0; i < 4; i++) box.NoteTypeBtn[i].Index = i;
        box.AddVauleBtn[1].Index = 1;
    }

    /// <summary>The keypad: keys 0-9, "." (10) and delete (11).</summary>
    [Parts(typeof(UINumberInput))]
    static void EditNumberInputParts(Component c)
    {
        Array(c, "UIBnt_Number", 12);
        var box = (UINumberInput)c;
        for (int i = 0; i < 12; i++) box.UIBnt_Number[i].Index = i;
    }

    /// <summary>The saved-pattern list's difficulty (1-5) and stage (0-5) icons.</summary>
    [Parts(typeof(UIPatternList_Game))]
    static void EditPatternListParts(Component c)
    {
        Array(c, "DiffSprite", 5);
        Array(c, "StageSprite", 6);
    }
}
