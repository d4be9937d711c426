using UnityEngine;

public abstract class BaseDialog : MonoBehaviour
{
    public UITweener showTween;

    public bool Showing
    {
        get
        {
            return gameObject.activeSelf;
        }
    }

    void OnDestroy()
    {
        showTween = null;
        ClearAll();
    }

    public void Show()
    {
        // Returns early when already active and not hiding, so ShowStuff side effects such as
        // pausing run only once per opening.
        if (Showing && !IsInvoking("Disable"))
        {
            return;
        }
        CancelInvoke("Disable");

        ShowStuff();
        gameObject.SetActive(true);
        showTween.PlayForward();
    }

    protected void Hide()
    {
        HideStuff();
        showTween.PlayReverse();
        // Deactivation waits for the reverse tween to finish; Invoke finds the target by name, so
        // renaming Disable breaks hiding.
        Invoke("Disable", showTween.duration);
    }

    private void Disable()
    {
        gameObject.SetActive(false);
    }

    protected abstract void ClearAll();

    protected virtual void ShowStuff() { }

    protected virtual void HideStuff() { }
}
