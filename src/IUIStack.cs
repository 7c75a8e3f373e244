/// <summary>
/// Stack of UI window controllers supporting push, pop and clear.
/// </summary>
public interface IUIStack
{
    UIWindowController Pop();

    void Push(UIWindowController wnd);

    void Clear();
}
