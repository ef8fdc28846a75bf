/*
 * Plays a scripted tutorial for four Rewired players on DualShock 4 pads. Start disables both
 * characters' movement and actions, then runTutorial steps through sprite slides, buzzing and
 * coloring pads between real-time waits. It enables actions, then movement, for timed practice,
 * and finally both. Once the exit step is reached, Update loads SceneGamma while all four players
 * hold triangle at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Rewired;
using Rewired.ControllerExtensions;

public class tutorial : MonoBehaviour
{
    public PlayerMovement player1Mov;
    public PlayerMovement player2Mov;
    public PlayerActions player1Ac;
    public PlayerActions player2Ac;
    public GameObject confirmExitTuto;
    public Image container;
    public Image container2;
    public Image container3;
    public Sprite[] spriteList;
    /// <summary>
    /// Index i holds Rewired player id i, for ids 0 to 3.
    /// </summary>
    Player[] player;
    /// <summary>
    /// Set partway through runTutorial; until then Update ignores triangle.
    /// </summary>
    bool permitirSalir;

    // Start is called before the first frame update
    void Start()
    {
        player1Mov.enabled = false;
        player2Mov.enabled = false;
        player1Ac.enabled = false;
        player2Ac.enabled = false;
        player = new Player[4];
        for (int i = 0; i < 4; i++)
        {
            player[i] = ReInput.players.GetPlayer(i);
        }
        StartCoroutine("runTutorial");
    }

    IEnumerator runTutorial()
    {
        // Each of the four players needs a joystick at index 0, and every pad is then driven
        // through its DualShock 4 extension.
        DualShock4Extension ds1 = player[0].controllers.Joysticks[0].GetExtension<DualShock4Extension>();
        DualShock4Extension ds2 = player[1].controllers.Joysticks[0].GetExtension<DualShock4Extension>();
        DualShock4Extension ds3 = player[2].controllers.Joysticks[0].GetExtension<DualShock4Extension>();
        DualShock4Extension ds4 = player[3].controllers.Joysticks[0].GetExtension<DualShock4Extension>();
        
        container.sprite = spriteList[0];

        // Players 0 and 1 get a green light that stays on; vibration lasts 0.5 s.
        ds1.SetVibration(0.5f, 0.5f);
        ds1.SetLightColor(new Color(0f, 1f, 0f));
        ds2.SetVibration(0.5f, 0.5f);
        ds2.SetLightColor(new Color(0f, 1f, 0f));
        yield return new WaitForSecondsRealtime(0.5f);        
        ds1.StopVibration();
        ds2.StopVibration();
        yield return new WaitForSecondsRealtime(5f);
        
        container.sprite = spriteList[1];

        ds3.SetVibration(0.5f, 0.5f);
        // Players 2 and 3 get a magenta light.
        ds3.SetLightColor(new Color(1f, 0.01f, 1f));
        ds4.SetVibration(0.5f, 0.5f);
        ds4.SetLightColor(new Color(1f, 0.01f, 1f));
        yield return new WaitForSecondsRealtime(0.5f);        
        ds3.StopVibration();
        ds4.StopVibration();
        yield return new WaitForSecondsRealtime(5f);

        // Moves from the first slide image to container2, which shows sprite 4.
        container.enabled = false;
        container2.enabled = true;
        container2.sprite = spriteList[4];

        ds2.SetVibration(0.5f, 0.5f);
        ds4.SetVibration(0.5f, 0.5f);
        yield return new WaitForSecondsRealtime(0.5f);

        ds2.StopVibration();
        ds4.StopVibration();

        // Exit becomes possible about 11.5 real seconds in (0.5 + 5 + 0.5 + 5 + 0.5).
        permitirSalir = true;

        container3.enabled = true;
        // Only PlayerActions is enabled, for 10 s, then turned off again before movement practice.
        player1Ac.enabled = true; 
        player2Ac.enabled = true;
        yield return new WaitForSecondsRealtime(10f);
        player1Ac.enabled = false;
        player2Ac.enabled = false;

        container2.sprite = spriteList[3];

        ds1.SetVibration(0.5f, 0.5f);
        ds3.SetVibration(0.5f, 0.5f);
        yield return new WaitForSecondsRealtime(0.5f);

        ds1.StopVibration();
        ds3.StopVibration();

        // Movement is enabled while actions stay off; it stays on until the end.
        player1Mov.enabled = true;
        player2Mov.enabled = true;
        yield return new WaitForSecondsRealtime(10f);

        container3.enabled = false;
        container2.sprite = spriteList[2];

        ds1.SetVibration(0.5f, 0.5f);
        ds2.SetVibration(0.5f, 0.5f);
        ds3.SetVibration(0.5f, 0.5f);
        ds4.SetVibration(0.5f, 0.5f);
        yield return new WaitForSecondsRealtime(0.5f);

        ds1.StopVibration();
        ds2.StopVibration();
        ds3.StopVibration();
        ds4.StopVibration();

        // Final step: actions and movement both stay enabled, so free play continues until all
        // four exit.
        player1Ac.enabled = true;
        player2Ac.enabled = true;
    }

        void Update()
        {
            if (permitirSalir == true)
            {
                // The any-pressed check only gates a debug log; the scene loads only when all four
                // hold triangle in the same frame.
                if (player[0].GetButton("triangle") || player[1].GetButton("triangle") || player[2].GetButton("triangle") || player[3].GetButton("triangle"))
                {
                Debug.Log("lol");
                    if (player[0].GetButton("triangle") && player[1].GetButton("triangle") && player[2].GetButton("triangle") && player[3].GetButton("triangle"))
                    {
                        SceneManager.LoadScene("SceneGamma");
                    }
                }
            }
        }
}
