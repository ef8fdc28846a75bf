using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Rewired;
using UnityEngine.UI;

public class PlayerActions : MonoBehaviour {
    public mapManager mapManager; 
    // Referencia a la cámara del jugador
    public Camera mainCam;
    public Temp gun;
    public int playerId;

    /**
     * Character ID: que equipo (jugador) le pertenece
     */
    public int characterId;
    public float hitBuffer = 0.5f;
    private float originalCamDis;
        private Vector3 originalCamPos;
    // Origen y destino del linecast
    private Vector3 p1, p2;
    // Vector del rotador de la cámara
    private Vector3 rotateVector;
    private Player player;
    public float rotationVelocity;
    private float axisY;
    private float pitchInput;
    public GameObject looked; 
    public GameObject gunObject;
    public int bulletsCount;
    private int originalCount;
    public float bulletsWait;
    public Texture[] state; 
    public RawImage activeCharge;
    // Use this for initialization

    void Start() {
        // Remembered so reload can refill to the starting magazine size.
        originalCount = bulletsCount;
        // Obtiene la distancia y la posición original de donde se encuentra
            // el objeto cámara
        originalCamDis = Vector3.Distance(transform.position, mainCam.transform.position);
        originalCamPos = mainCam.transform.localPosition;
        // Incializa origen y destino del linecast
        p1 = transform.position;
        p2 = originalCamPos;
        // Inicializa el vector del rotador de la cámara en cero
        rotateVector.x = 0;
        player = ReInput.players.GetPlayer(playerId);
    }

    /// <summary>
    /// Pulls the camera in front of any obstacle between the pivot and its normal position so walls
    /// never block the view.
    /// </summary>
    void CheckForCollision() {
        p1.x = transform.position.x;
        p1.y = transform.position.y + 0.5f;
        p1.z = transform.position.z;
        

        // Obtiene el punto destino del linecast
        p2 = transform.TransformPoint(originalCamPos);

        RaycastHit hit = new RaycastHit();

        // Ejecuta un linecast entre el origen y el destino
        if (Physics.Linecast(p1, p2, out hit))
        {
            // Pasa a coordenadas locales la posición del impacto
            Vector3 localHit = transform.InverseTransformPoint(hit.point);
            // Le agrega la variable hitBuffer a las componentes
            // en el eje de Y y Z para que la cámara no entre tanto
            // en el objeto sino justo un poco antes de tener contacto
            localHit = new Vector3(localHit.x, localHit.y + hitBuffer, localHit.z + hitBuffer);
            // Le cambia a la cámara su posición local por el objeto
            // transformado de coordenadas locales a globales
            mainCam.transform.localPosition = localHit;

        }
        else { mainCam.transform.localPosition = originalCamPos; }

        mainCam.transform.LookAt(looked.transform);

    }

    void GetInput() {
        // Both shoot and run fire; with an empty magazine each press starts another reload
        // coroutine.
        if ((player.GetButtonDown("shoot")) || (player.GetButtonDown("run"))) {
            if(bulletsCount > 0) {
                gun.shoot();
            } else {
                StartCoroutine("reload");
            }
        }
        rotateVector.y = player.GetAxis("rotate horizontal");
        rotateVector.x = player.GetAxis("rotate vertical");
        pitchInput = rotateVector.x;

        axisY += rotateVector.y;
        // Texture index is bulletsCount divided by 5, rounded down; with 12 bullets that is
        // state[2], so state needs an entry for each step up to originalCount/5.
        activeCharge.GetComponent<RawImage>().texture = state[(int)Mathf.Floor(bulletsCount/5f)];
    }

    IEnumerator reload() {
        yield return new WaitForSecondsRealtime(bulletsWait);
        bulletsCount = originalCount;
    }

    public void ProcessInput() {
        // Gun pitch is only allowed to move within a band near 360 degrees; Euler x wraps, so
        // upward tilt reads just below 360.
        if ((gunObject.transform.rotation.eulerAngles.x > 347f) && Mathf.Sign(pitchInput) == 1 ) {
            gunObject.transform.Rotate(-pitchInput*2, 0, 0);
        }
        if ((gunObject.transform.rotation.eulerAngles.x < 359f) && Mathf.Sign(pitchInput) == -1 ) {
            gunObject.transform.Rotate(-pitchInput*2, 0, 0);
        }

        // Any pitch that wraps below 300 degrees is snapped back to 359 to stop the gun flipping.
        if (gunObject.transform.rotation.eulerAngles.x < 300) {
            gunObject.transform.rotation = Quaternion.Euler(new Vector3(359f, gunObject.transform.rotation.eulerAngles.y, gunObject.transform.rotation.eulerAngles.z));
        }
        

        // Si el vector del rotador se mueve
        if (rotateVector.x != 0 || rotateVector.y != 0) {

            // Rota el objeto pivote de la cámara en el eje Y
            transform.Rotate(0, rotateVector.y * (rotationVelocity/2)* 3,0);

            // Rota al objeto cámara en el eje X
            mainCam.transform.localRotation = Quaternion.Euler(rotateVector.x * rotationVelocity * Vector3.left);
            mainCam.transform.LookAt(looked.transform);
        }
    }

    // Update is called once per frame
    void Update() {
        GetInput();
        ProcessInput();
        CheckForCollision();
    }
}
