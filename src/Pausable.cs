/*
 * Base for pausable components; each OnPause call flips the paused flag that subclasses check.
 */
using UnityEngine;

public abstract class Pausable : MonoBehaviour
{
    protected bool paused;
    public bool CanPause = true;

    public void OnPause()
    {
        paused = !paused;
    }
}
