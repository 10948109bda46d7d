/*
 * Shows or hides one assigned panel by switching its active state.
 */
using UnityEngine;

public class GameUI : MonoBehaviour
{
    public GameObject ShowPanel;
    public GameUI() { }

    public void Show()
    {
        ShowPanel.SetActive(true);
	}

    public void Hide()
    {
        ShowPanel.SetActive(false);
	}
}
