/*
 * Shows a one-time cross-promotion button, saved through a PlayerPrefs flag. Clicking it marks the
 * flag, hides the button, grants 50 super cash, closes the popup and opens a store page.
 */
using UnityEngine;

public class MoreGame : MonoBehaviour
{
    [SerializeField]
    private Graphic     graphic;
    [SerializeField]
    private GameObject  moreGameButton;
    private string      moreGame = "MoreGame";

    public int MoreGameDone
    {
        // 0, the default when the key is absent, means the reward has not been claimed yet.
        get { return PlayerPrefs.GetInt(moreGame, 0); }
        set { PlayerPrefs.SetInt(moreGame, value); }
    }

    private void Start()
    {
        moreGameButton.SetActive(MoreGameDone == 0);
    }

    public void MoreGameClick()
    {
        MoreGameDone = 1;
        moreGameButton.SetActive(false);
        Controller.instance.SetSuperCash(50);
        graphic.ShowPopup(false, Graphic.Dialog.MoreGame);
        Application.OpenURL("market://details?id=com.example.othergame&utm_source=miner");
    }

    public void MoreGamePopup(bool value)
    {
        graphic.ShowPopup(value, Graphic.Dialog.MoreGame);
    }
}
