/// <summary>
/// Contract for elements that animate in or out with a completion callback, or switch instantly.
/// </summary>
public interface IShowable
{
    void Show(System.Action onComplete = null);
    void Hide(System.Action onComplete = null);
    void ShowImmediately();
    void HideImmediately();
}
