/*
 * Runs a two-button menu from one Rewired player's input: up and down move an index whose parity
 * picks the enlarged button, shoot loads SceneBeta and triangle quits.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Rewired;
using UnityEngine.UI;

public class Menu : MonoBehaviour
{
    public int playerId;
    private Player player;
    private float direction;
    public Button[] buttons;
    private int index = 0;
    // Start is called before the first frame update
    void Start()
    {
        index = 0;
    }

    void Awake() {
        player = ReInput.players.GetPlayer(playerId);
    }

    // Update is called once per frame
    void Update()
    {
        if (player.GetButtonDown("up")) {
            index -= 1;
        }

        if (player.GetButtonDown("down")) {
            index += 1;
        }

        // The index may go negative or past 1, and buttons needs at least two entries: -3 % 2 is
        // -1, Abs gives 1, so buttons[1] is scaled up and buttons[0] is reset.
        buttons[Mathf.Abs(index % 2)].GetComponent<RectTransform>().localScale = new Vector3(1.15f, 1.15f, 1.15f);
        buttons[1-Mathf.Abs(index % 2)].GetComponent<RectTransform>().localScale = Vector3.one;

        if(player.GetButton("shoot")) {
            SceneManager.LoadScene("SceneBeta");
        }
        if (player.GetButton("triangle"))
        {
            Application.Quit();
        }

    }

    public void enterGame() {
        SceneManager.LoadScene("SceneBeta");
    }

    public void exitGame() {
        Application.Quit();
    }

}
