/*
 * Runs a background demo in the menu in which AI-controlled characters fight one another. Show
 * colours the characters, gives them separate layers, registers them as enemies of each other,
 * then respawns and unfreezes them. Hide freezes them and hides the scene.
 */
using UnityEngine;


public class MenuVisualEffectController : MonoBehaviour
{
    public GameObject visualObject;
    [SerializeField]
    private CharacterInformation[] demoPlayers;
    [SerializeField]
    private Map demoMap;
    public Color[] playerColors;

    public Game game;

    public GameObject[] topPanel;

    /// <summary>
    /// Returns false while any top panel is active and true when none are, including when the array
    /// is empty.
    /// </summary>
    public bool CanPlaySound()
    {
        foreach (var obj in topPanel)
        {
            if (obj.activeSelf)
            {
                return false;
            }
        }
        return true;
    }


    public void Show(bool start)
    {
        visualObject.SetActive(true);
        for (int i = 0; i < demoPlayers.Length; i++)
        {
            demoPlayers[i].name = "DemoPlayer" + i;
            // playerColors needs at least as many entries as demoPlayers, because it is indexed by
            // the same counter.
            demoPlayers[i].SetColor(playerColors[i]);
            // Each demo player gets its own layer starting at 9, so the third player (i = 2) is
            // placed on layer 11.
            game.SetCharacterLayer(demoPlayers[i].gameObject, 9 + i);
            demoPlayers[i].GetComponent<AIController>().enabled = true;
            // Every AI receives the full array, its own entry included.
            demoPlayers[i].GetComponent<AIController>().RegisterEnemies(demoPlayers);
            demoPlayers[i].GetComponent<CharacterHealth>().Respawn(500);

            // The delay is reset only on a fresh start, so an AI keeps its current delay when the
            // demo is just reshown.
            if (start)
            {
                demoPlayers[i].GetComponent<AIController>().ResetDelay();
            }
            demoPlayers[i].DeFreeze();
        }
    }

    public void Hide()
    {
        for (int i = 0; i < demoPlayers.Length; i++)
        {
            demoPlayers[i].Freeze(false);
        }
        visualObject.SetActive(false);
    }
}
