/*
 * Turns a tap, the Escape key (for back buttons) or a configured joystick key into a short press
 * effect, optional sounds and a call to clickDelegate. Start records the resting colours and scale
 * that SetColors restores after the press. Buttons that also carry a MusicButton fire the delegate
 * at once, others only after the 0.075 s press effect ends.
 */
using UnityEngine;
using System.Collections;

public class Button : MonoBehaviour {
    public AudioClip sndClick, sndOk;

    public System.Action clickDelegate;

    public bool isBackButton;
    public KeyCode joystickButton;
    public Transform[] text;
    public Transform[] background;


    private Color bgColor;
    private Color txColor;

    private Vector3 nscale;
    public virtual void Start() {
        if (background.Length > 0)
            bgColor = background[0].GetComponent<Renderer>().material.color;
        else
            bgColor = Color.white;

        if (text.Length > 0)
            txColor = text[0].GetComponent<TextMesh>().color;
        else
            txColor = Color.white;

        nscale = transform.localScale;
    }

    /// <summary>
    /// Applies one colour to every background renderer and one to every TextMesh, and shrinks the
    /// button to 90% of its start scale while clicked.
    /// </summary>
    private void SetColors(Color bg, Color txt, bool clicked) {
        foreach (Transform t in background) {
            t.GetComponent<Renderer>().material.color = bg;
        }
        foreach (Transform t in text) {
            t.GetComponent<TextMesh>().color = txt;
        }

        if (clicked)
            transform.localScale = nscale * 0.9f;
        else
            transform.localScale = nscale;
    }

    void Update() {
        if (Input.GetKeyDown(KeyCode.Escape) && isBackButton && IsVisible()) { 
            OnMouseDown();
        }else if (joystickButton!= KeyCode.None && Input.GetKeyDown(joystickButton) && IsVisible()) {
            OnMouseDown();
        }
    }

    void OnMouseDown() {
        StartCoroutine(Touched());
    }

    private bool IsVisible() {
        Camera cam = Camera.main;
        Vector3 bpos = transform.position;
        Plane[] planes = GeometryUtility.CalculateFrustumPlanes(cam);
        // Tests a 0.1-unit box at the button's position against the main camera's frustum, so keys
        // only trigger buttons that are on screen.
        if (GeometryUtility.TestPlanesAABB(planes, new Bounds(bpos, new Vector3(0.1f, 0.1f, 0.1f)))) {
            return true;
        }
        return false;
    }

    IEnumerator Touched() {
        bool isMusicBtn = GetComponent<MusicButton>() != null;
        // Swapping the arguments shows the pressed state as inverted colours.
        SetColors(txColor, bgColor, true);
        if (isMusicBtn) {
            if (clickDelegate != null)
                clickDelegate();
        }
        if (MusicManager.sfxEnabled) {
            // Falls back to any AudioSource in the scene when the main camera has none; with
            // neither, or with sfx off, the press is silent.
            AudioSource audiosrc = Camera.main.GetComponent<AudioSource>();
            if (!audiosrc)
                audiosrc = (AudioSource)FindObjectOfType(typeof(AudioSource));
            if (audiosrc != null && sndClick != null) {
                audiosrc.PlayOneShot(sndClick);
            }

            if (audiosrc != null && sndOk != null) {
                audiosrc.PlayOneShot(sndOk);
            }
        }
        yield return new WaitForSeconds(0.075f * Time.timeScale);
        SetColors(bgColor, txColor, false);
        if (!isMusicBtn) {
            if (clickDelegate != null)
                clickDelegate();
        }

    }
}
