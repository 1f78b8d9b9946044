using UnityEngine;
using UnityEngine.Events;
using static Fill;

public static partial class Scenes
{
    /// <summary>
    /// UGuiButton, which no scene of the source names: a panel with a Close button, and an Open button outside it; their
    /// click events (wired as an inspector wires a UnityEvent) hide and show the panel. Start it with `--scene UGuiButton`.
    /// </summary>
    [Scene("UGuiButton")]
    static void UGuiButton()
    {
        var panel = Obj("Panel");
        Events(Add<UGuiButton>("Close", panel.transform)).MouseUpAsButtonEvent.AddListener(() => panel.SetActive(false));
        Events(Add<UGuiButton>("Open")).MouseUpAsButtonEvent.AddListener(() => panel.SetActive(true));
    }

    /// <summary>A button's events as a scene holds them: each one present, empty unless wired.</summary>
    static UGuiButton Events(UGuiButton b)
    {
        b.MouseDownEvent = new UnityEvent();
        b.MouseUpAsButtonEvent = new UnityEvent();
        b.MouseUpEvent = new UnityEvent();
        b.MouseEnterEvent = new UnityEvent();
        b.MouseExitEvent = new UnityEvent();
        b.AutoClick = true;
        return b;
    }
}
