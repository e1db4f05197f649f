/*
 * Switches between the canvases in menues and also loads scenes and quits. Awake picks the
 * starting canvas from the static TargetMenu and then sets it back to 0; Start hides every other
 * canvas. A menu change runs as a coroutine: hide the current canvas, wait half a second, swap
 * canvases, show the new one, wait again, then make it interactable. Requests are ignored while a
 * change is running or while the current canvas is not interactable.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UIManagerScript : MonoBehaviour
{
    public Canvas[] menues;
    public Canvas Current;
    public Canvas PreviousMenu;
    public AudioSource TapSound;

    private bool yesNoAnswer;
    private bool isThereYesNoAnswer;
    private bool changing;
    /// <summary>
    /// Being static, a value set through SetTargetMenu stays in place across a scene load, so the
    /// next manager's Awake opens that menu.
    /// </summary>
    private static int TargetMenu = 0;

    public bool YesNoAnswer { get { return yesNoAnswer; } set { yesNoAnswer = value; } }

    void Awake()
    {
        Current = menues[TargetMenu];

        // For menu 0, interactable is left as set in the scene.
        if (TargetMenu != 0)
        {
            Current.GetComponent<CanvasGroup>().interactable = true;
            TargetMenu = 0;
        }
    }

    private void Start()
    {
        foreach (Canvas menu in menues)
        {
            if (menu != Current)
                menu.gameObject.SetActive(false);
        }

        if (!Current.gameObject.activeInHierarchy)
            Current.gameObject.SetActive(true);
    }

    public void ChangeSceneTo(int SceneIndex)
    {
        LevelLoad(SceneIndex);
    }

    public void ChangeSceneTo(string SceneName)
    {
        LevelLoad(SceneName);
    }

    void LevelLoad(int index)
    {
        Application.LoadLevel(index);
    }

    void LevelLoad(string SceneName)
    {
        Application.LoadLevel(SceneName);
    }

    public void ExitApplication()
    {
        Application.Quit();
    }

    public void ChangeMenuFromCurrentTo(Canvas Menu)
    {
        if (Current.GetComponent<CanvasGroup>().interactable && !changing)
            StartCoroutine(ChangeMenu(Menu));
    }

    public void ChangeMenuFromCurrentTo(int Index)
    {
        if (Current.GetComponent<CanvasGroup>().interactable && !changing)
            StartCoroutine(ChangeMenu(menues[Index]));
    }

    public void ChangeMenuFromCurrentToPrevious()
    {
        if (Current.GetComponent<CanvasGroup>().interactable && !changing)
            StartCoroutine(ChangeMenu(PreviousMenu));
    }

    IEnumerator ChangeMenu(Canvas Menu)
    {
        // changing, together with the interactable check, drops extra clicks made during a
        // transition.
        changing = true;
        Current.GetComponent<CanvasGroup>().interactable = false;
        // PreviousMenu is the canvas shown before the last change, so going back twice switches
        // between the same two menus.
        PreviousMenu = Current;

        if (Current.GetComponent<Animator>())
            Current.GetComponent<Animator>().SetBool("IsHidden", true);

        yield return new WaitForSeconds(0.5f);

        Current.gameObject.SetActive(false);
        Current = Menu;
        Current.gameObject.SetActive(true);
        // The new canvas stays non-interactable until its show animation has had half a second.
        Current.GetComponent<CanvasGroup>().interactable = false;

        if (Current.GetComponent<Animator>())
            Current.GetComponent<Animator>().SetBool("IsHidden", false);

        yield return new WaitForSeconds(0.5f);
        Current.GetComponent<CanvasGroup>().interactable = true;

        // The yes/no answer flag is cleared after every menu change.
        isThereYesNoAnswer = false;
        changing = false;
    }

    public void SetTargetMenu(int index)
    {
        TargetMenu = index;
    }
    public int GetTargetMenu()
    {
        return TargetMenu;
    }
    public bool IsThereYesNoAnswer { get { return isThereYesNoAnswer; } set { isThereYesNoAnswer = value; } }
}
