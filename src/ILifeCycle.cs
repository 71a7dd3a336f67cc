/// <summary>
/// A UI element that a screen initialises once and then tells when it is shown and closed.
/// </summary>
public interface ILifeCycle
{
    void Init();
    void WhenShowScreen();
    void WhenCloseScreen();
}
