using UnityEngine;

/// <summary>
/// Counts down in frame time and calls back once when the time is up; Begin again restarts it.
/// </summary>
public class SimpleTimer : MonoBehaviour
{
    float left;
    bool running;
    NormallCallback onEnd;

    /// <summary>
    /// True while counting down.
    /// </summary>
    public bool Running { get { return running; } }

    public void Begin(float seconds, NormallCallback onEnd)
    {
        left = seconds;
        this.onEnd = onEnd;
        running = true;
    }

    public void Cancel()
    {
        running = false;
        onEnd = null;
    }

    void Update()
    {
        if (!running)
        {
            return;
        }
        left -= Time.deltaTime;
        if (left <= 0f)
        {
            running = false;
            NormallCallback call = onEnd;
            onEnd = null;
            if (call != null)
            {
                call();
            }
        }
    }
}
