using TMPro;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Compares the player's red, green and blue lights with a hidden target colour. Each channel is
/// only ever 0 or 1.
/// </summary>
public class MapParameterControllerColorButtons : MapParameterController
{
    public Image previewImage;

    public Button rButton;
    public Button gButton;
    public Button bButton;

    public MeshRenderer rMeshRenderer;
    public MeshRenderer gMeshRenderer;
    public MeshRenderer bMeshRenderer;

    Color currentGoalValue;
    Color currentValue;

    protected override void Awake()
    {
        base.Awake();
        rButton.interactable = false;
        gButton.interactable = false;
        bButton.interactable = false;
        currentValue = Color.black;
        // The goal starts as opaque black, which equals the starting player colour, so the first
        // SelectRandomValue loop always draws a new target.
        currentGoalValue.a = 1f;
    }
    public override void ActivateManualControl(bool manual)
    {
        base.ActivateManualControl(manual);
        rButton.interactable = manual;
        gButton.interactable = manual;
        bButton.interactable = manual;
    }
    public void OnRButton()
    {
        // Flips the channel between 0 and 1.
        currentValue.r = 1f - currentValue.r;
        rMeshRenderer.material = currentValue.r > 0f ? GameUtils.Instance.lightGreenMaterial : GameUtils.Instance.lightOffMaterial;
        OnNewColor();
    }
    public void OnGButton()
    {
        currentValue.g = 1f - currentValue.g;
        gMeshRenderer.material = currentValue.g > 0f ? GameUtils.Instance.lightGreenMaterial : GameUtils.Instance.lightOffMaterial;
        OnNewColor();
    }
    public void OnBButton()
    {
        currentValue.b = 1f - currentValue.b;
        bMeshRenderer.material = currentValue.b > 0f ? GameUtils.Instance.lightGreenMaterial : GameUtils.Instance.lightOffMaterial;
        OnNewColor();
    }

    void OnNewColor()
    {
        AssignValue(MapParametersManager.Instance.playerQuad, currentValue);
        CheckNewValue();
        previewImage.color = currentValue;
    }

    public override void Init()
    {
    }

    protected override void SelectRandomValue(MeshRenderer resultQuad)
    {
        // Draws again until the target differs from the player's current colour. Each channel is
        // off with probability 0.4.
        while (IsCorrect())
        {
            currentGoalValue.r = Random.Range(0f, 1f) < 0.4 ? 0f : 1f;
            currentGoalValue.g = Random.Range(0f, 1f) < 0.4 ? 0f : 1f;
            currentGoalValue.b = Random.Range(0f, 1f) < 0.4 ? 0f : 1f;
        }
        AssignValue(resultQuad, currentGoalValue);
    }

    void AssignValue(MeshRenderer quad, Color value)
    {
        quad.material.SetColor(shaderParameterName, value);
    }

    protected override void AutoUpdate()
    {
        // Changes one light per call, red before green. Blue is toggled whenever red and green
        // already match.
        if (currentValue.r != currentGoalValue.r)
        {
            OnRButton();
        }
        else if (currentValue.g != currentGoalValue.g)
        {
            OnGButton();
        }
        else
        {
            OnBButton();
        }
    }

    public override bool IsCorrect()
    {
        // Channels are 0 or 1, so the 0.05 tolerance amounts to an exact match.
        return System.Math.Abs(currentValue.r - currentGoalValue.r) < 0.05f && 
            System.Math.Abs(currentValue.g - currentGoalValue.g) < 0.05f && 
            System.Math.Abs(currentValue.b - currentGoalValue.b) < 0.05f;
    }
}
public class MapParameterControllerRange : MapParameterController
{
    public float minValue;
    public float maxvalue = 1f;
    public int stepsAmount = 5;

    Slider valueSlider;

    float currentGoalValue;
    float currentValue;

    protected override void Awake()
    {
        base.Awake();
        valueSlider = GetComponentInChildren<Slider>();
        valueSlider.minValue = 0;
        // Slider positions are the integers 0 to stepsAmount - 1, so stepsAmount must be at least
        // 2.
        valueSlider.maxValue = stepsAmount - 1;
        valueSlider.wholeNumbers = true;
        valueSlider.onValueChanged.AddListener(OnValueChanged);
        valueSlider.interactable = false;
    }

    public override void ActivateManualControl(bool manual)
    {
        base.ActivateManualControl(manual);
        valueSlider.interactable = manual;
    }

    void OnValueChanged(float newValue)
    {
        // Maps a step to the range. For example, with 5 steps, min 0 and max 1, step 3 gives 3 / 4
        // = 0.75.
        newValue /= stepsAmount - 1;
        newValue *= maxvalue - minValue;
        newValue += minValue;
        currentValue = newValue;

        AssignValue(MapParametersManager.Instance.playerQuad, currentValue);
        CheckNewValue();
    }

    public override void Init()
    {
        valueSlider.value = valueSlider.minValue;
        // Making the goal equal the current value forces SelectRandomValue to pick a different
        // target.
        currentGoalValue = currentValue;
    }

    protected override void SelectRandomValue(MeshRenderer resultQuad)
    {
        while (IsCorrect())
        {
            // Uses the same step arithmetic as OnValueChanged. The target then lands on a
            // reachable value, and the exact comparison in IsCorrect can succeed.
            float a = (float)Random.Range(0, stepsAmount) / (stepsAmount - 1);

            a *= maxvalue - minValue;
            a += minValue;
            currentGoalValue = a;
        }
        AssignValue(resultQuad, currentGoalValue);
    }

    protected override void AutoUpdate()
    {
        // Jumps to a random step rather than moving toward the target.
        valueSlider.value = Random.Range(0, stepsAmount);
    }

    void AssignValue(MeshRenderer quad, float value)
    {
        quad.material.SetFloat(shaderParameterName, value);
    }
    public override bool IsCorrect()
    {
        return currentValue == currentGoalValue;
    }
}

public class MapParameterControllerSprite : MapParameterController
{
    public Sprite[] sprites;

    Slider valueSlider;

    int currentGoalValue;
    int currentValue;

    protected override void Awake()
    {
        base.Awake();
        valueSlider = GetComponentInChildren<Slider>();
        valueSlider.minValue = 0;
        // Slider positions index the sprites array directly.
        valueSlider.maxValue = sprites.Length -1;
        valueSlider.wholeNumbers = true;
        valueSlider.onValueChanged.AddListener(OnValueChanged);
        valueSlider.interactable = false;
    }

    public override void ActivateManualControl(bool manual)
    {
        base.ActivateManualControl(manual);
        valueSlider.interactable = manual;
    }

    void OnValueChanged(float newValue)
    {
        currentValue = (int)newValue;

        AssignValue(MapParametersManager.Instance.playerQuad, currentValue);
        CheckNewValue();
    }

    public override void Init()
    {
        valueSlider.value = valueSlider.minValue;
        currentGoalValue = currentValue;
    }

    protected override void SelectRandomValue(MeshRenderer resultQuad)
    {
        // Needs at least two sprites. With only one, no different target exists and the loop never
        // ends.
        while (IsCorrect())
        {
            currentGoalValue = Random.Range(0, sprites.Length);
        }
        AssignValue(resultQuad, currentGoalValue);
    }

    protected override void AutoUpdate()
    {
        // Steps through the sprites in order and wraps back to 0. Setting the slider value
        // triggers OnValueChanged when the value changes.
        currentValue++;
        currentValue %= sprites.Length;
        valueSlider.value = currentValue;
    }

    void AssignValue(MeshRenderer quad, int value)
    {
        quad.material.SetTexture(shaderParameterName, sprites[value].texture);
    }
    public override bool IsCorrect()
    {
        return currentValue == currentGoalValue;
    }
}
[RequireComponent(typeof(Camera))]
public class EnableCameraDepthInForward : MonoBehaviour
{
    void Start()
    {
        Set();
    }

    void Set()
    {
        // Only requests a depth texture when none is set, so a mode that is already set is kept.
        if (GetComponent<Camera>().depthTextureMode == DepthTextureMode.None)
            GetComponent<Camera>().depthTextureMode = DepthTextureMode.Depth;
    }
}
