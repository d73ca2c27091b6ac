/*
 * Runs the jump button lights, the remaining-jumps label and the credits roll. When all parameters
 * are correct, the lights turn green and then blink between green and off every 0.8 seconds;
 * otherwise they show red. A button press switches the lights off and, if the parameters are still
 * correct, starts a jump through StoryManager and updates the label. After the final jump ends,
 * the credits scroll up.
 */
using UnityEngine;
using TMPro;

public class UIManager : MonoBehaviour
{
    public static UIManager Instance;

    public MeshRenderer[] jumpLights;
    public GameObject[] jumpLightsLights;
    public TextMeshProUGUI remainingJumpsLabel;

    public Transform credits;

    private float lightBlinkTimer;
    private bool isLightOn = false;
    private bool rollCredits = false;
    private const float lightBlinkDuration = 0.8f;

    // Use this for initialization
    void Awake ()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start ()
    {
        remainingJumpsLabel.text = "Remaining jumps: " + StoryManager.Instance.RemainingJumpsAmount.ToString();
        GameEventManager.OnJumpEnd += OnJumpEnd;

        // The credits wait at the origin, 20 units forward, until they roll.
        credits.localPosition = new Vector3(0.0f, 0.0f, 20.0f);
    }

    void OnDestroy()
    {
        GameEventManager.OnJumpEnd -= OnJumpEnd;
    }

    // Update is called once per frame
    void Update ()
    {
		if (lightBlinkTimer > 0.0f)
        {
            lightBlinkTimer -= Time.deltaTime;
            if (lightBlinkTimer <= 0.0f)
            {
                lightBlinkTimer = lightBlinkDuration;
                isLightOn = !isLightOn;
                LightJumpLights(isLightOn);
            }
        }

        if (rollCredits)
        {
            credits.localPosition = credits.localPosition + new Vector3(0.0f, Time.deltaTime * 100.0f, 0.0f);
            // Stops at y = 1200, about 12 seconds at 100 units per second.
            if (credits.localPosition.y >= 1200)
            {
                rollCredits = false;
            }
        }
    }

    public void ActivateJumpButton(bool activate)
    {
        isLightOn = activate;
        // A timer of -1 stops blinking; it is set before LightJumpLights because the unlit colour
        // depends on it.
        lightBlinkTimer = activate ? lightBlinkDuration : -1.0f;

        LightJumpLights(activate);
    }

    private void LightJumpLights(bool light)
    {
        for (int i = 0; i < jumpLights.Length; i++)
        {
            // Unlit shows off while blinking and red once disabled.
            jumpLights[i].material = light ? GameUtils.Instance.lightGreenMaterial : (lightBlinkTimer > 0.0f) ? GameUtils.Instance.lightOffMaterial : GameUtils.Instance.lightRedMaterial;
            jumpLightsLights[i].SetActive(light);
        }

        if (light)
        {
            // The enabled sound plays on activation and again on every blink on.
            StoryManager.Instance.OnJumpLightOn();
        }
    }

    public void OnJumpButton()
    {
        ActivateJumpButton(false);
        // Rechecks the parameters, since they may have changed since the button lit.
        if (MapParametersManager.Instance.AreAllParametersCorrect() && StoryManager.Instance.RemainingJumpsAmount > 0)
        {
            StoryManager.Instance.HyperspaceJump();
            // Read after HyperspaceJump has already counted the jump.
            if (StoryManager.Instance.RemainingJumpsAmount > 0)
            {
                remainingJumpsLabel.text = "Remaining jumps: " + StoryManager.Instance.RemainingJumpsAmount.ToString();
            }
            else
            {
                remainingJumpsLabel.text = "DESTINATION REACHED";
            }
        }
    }

    private void OnJumpEnd()
    {
        if (StoryManager.Instance.RemainingJumpsAmount == 0)
        {
            rollCredits = true;
        }
    }
}
