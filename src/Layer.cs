/// <summary>
/// Lists the named layers: game, background, canvas and popup canvas.
/// </summary>
public enum Layer
{
    Games = 0,
    Background = 1,
    Canvas = 2,
    CanvasPopup = 3,
}
