/// <summary>
/// The scene's managers, set in the scene as the inspector sets them.
/// </summary>
public class SingletonManager : MonoSingleton<SingletonManager>
{
    public CanvasManager CanvasManager;
    public Main Main;
    public GuiEventListener GuiEventListener;
}
