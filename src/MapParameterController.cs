/*
 * Base class for one map parameter that must be matched to a randomly chosen goal; subclasses
 * supply the value logic through Init, SelectRandomValue, AutoUpdate and IsCorrect. The
 * PowerModule decides whether the parameter adjusts itself: while its power is at the automatic
 * level and manual control is off, Update calls AutoUpdate on a timer until the value is correct.
 * New values go through CheckNewValue, which sets the validity light while feedback is powered and
 * asks MapParametersManager to recheck all parameters.
 */
using UnityEngine;
using TMPro;

public abstract class MapParameterController : MonoBehaviour
{
    [Header("Refs")]
    public MeshRenderer validityLight;
    public PowerModule powerModule;
    public TextMeshProUGUI manualButtonLabel;

    [Space]
    public string shaderParameterName;

    private float autoUpdateTimer;
    private const float autoUpdateDelay = 0.1f;

    private bool manualControl;

    public abstract void Init();

    public abstract bool IsCorrect();
    protected abstract void SelectRandomValue(MeshRenderer resultQuad);
    protected abstract void AutoUpdate();

    protected virtual void Awake()
    {
        // Without an assigned module, one is found among the children, and that module finds this
        // controller itself in its own Awake; an assigned module is linked here instead.
        if (powerModule == null)
        {
            powerModule = GetComponentInChildren<PowerModule>();
        }
        else
        {
            powerModule.Init(this);
        }
    }

    // Use this for initialization
    void Start ()
    {
        GameEventManager.OnJumpReady += OnJumpReady;
        GameEventManager.OnHyperspaceJump += OnHyperspaceJump;
        GameEventManager.OnJumpEnd += OnJumpEnd;

        // The first automatic step waits 4 to 4.6 seconds.
        autoUpdateTimer = Random.Range(4.0f, 4.6f);
    }

    void OnDestroy()
    {
        GameEventManager.OnJumpReady -= OnJumpReady;
        GameEventManager.OnHyperspaceJump -= OnHyperspaceJump;
        GameEventManager.OnJumpEnd -= OnJumpEnd;
    }

    // Update is called once per frame
    protected virtual void Update()
    {
        // Automatic steps pause while the star jump sequence runs.
        if (powerModule.IsAuto() && !manualControl && !IsCorrect() && !StarsManager.Instance.IsJumping())
        {
            autoUpdateTimer -= Time.deltaTime;
            if (autoUpdateTimer < 0.0f)
            {
                // Later steps come every 0.4 to 0.7 seconds.
                autoUpdateTimer = autoUpdateDelay + Random.Range(0.3f, 0.6f);

                AutoUpdate();
            }
        }
    }

    private void OnJumpReady()
    {
        ActivateManualControl(false);
    }

    private void OnHyperspaceJump()
    {
    }

    private void OnJumpEnd()
    {
        // After a jump, a module below the automatic level forces manual control again, unless no
        // jumps remain.
        if (!powerModule.IsAuto() && StoryManager.Instance.RemainingJumpsAmount > 0)
        {
            ActivateManualControl(true);
        }
    }

    public void AssignRandomValue(MeshRenderer resultQuad)
    {
        // After a new goal, the next automatic step comes after only 0.1 seconds.
        autoUpdateTimer = autoUpdateDelay;

        SelectRandomValue(resultQuad);
        CheckNewValue();
    }

    public bool LoosePower(float ratio)
    {
        return powerModule.LoosePower(ratio);
    }

    public virtual void ActivateManualControl(bool manual)
    {
        // Manual control stays on whenever power is below the automatic level, whatever the
        // argument.
        manualControl = manual || !powerModule.IsAuto();
        manualButtonLabel.text = (manualControl || !powerModule.IsAuto()) ? "MAN" : "AUTO";
        manualButtonLabel.color = (manualControl || !powerModule.IsAuto()) ? Color.red : Color.green;
    }

    public void DisableValidityFeedback()
    {
        validityLight.material = GameUtils.Instance.lightOffMaterial;
    }

    protected virtual void CheckNewValue()
    {
        if (powerModule.HasValidityFeedback())
        {
            if (IsCorrect())
            {
                validityLight.material = GameUtils.Instance.lightGreenMaterial;
            }
            else
            {
                validityLight.material = GameUtils.Instance.lightRedMaterial;
            }
        }

        MapParametersManager.Instance.CheckParameters();
    }
}
