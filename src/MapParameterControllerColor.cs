/*
 * Color parameter: the goal has each channel at 0, 0.5 or 1, and the player sets the channels with
 * three sliders spanning 0 to 2, each slider value halved into its channel. Every slider change
 * paints the player quad, rechecks correctness and updates the preview image. AutoUpdate guesses
 * one channel at a time with a random slider step.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapParameterControllerColor : MapParameterController
{
    public Image previewImage;
    public Slider rSlider;
    public Slider gSlider;
    public Slider bSlider;

    private Color currentGoalValue;
    private Color currentValue;

    private const float maxValue = 2.0f;

    protected override void Awake()
    {
        base.Awake();

        rSlider.minValue = 0.0f;
        rSlider.maxValue = maxValue;
        rSlider.onValueChanged.AddListener(OnRValueChanged);
        gSlider.minValue = 0.0f;
        gSlider.maxValue = maxValue;
        gSlider.onValueChanged.AddListener(OnGValueChanged);
        bSlider.minValue = 0.0f;
        bSlider.maxValue = maxValue;
        bSlider.onValueChanged.AddListener(OnBValueChanged);

        // Sliders stay locked until ActivateManualControl unlocks them.
        rSlider.interactable = false;
        gSlider.interactable = false;
        bSlider.interactable = false;

        // A default Color is all zeros, so alpha is set to 1.
        currentValue.a = 1.0f;
        currentGoalValue.a = 1.0f;
    }

    public override void ActivateManualControl(bool manual)
    {
        base.ActivateManualControl(manual);

        // The sliders follow the argument directly, while the base keeps manual control on while
        // power is low.
        rSlider.interactable = manual;
        gSlider.interactable = manual;
        bSlider.interactable = manual;
    }

    private void OnRValueChanged(float newValue)
    {
        // Slider range 0..2 maps to a channel of 0..1; e.g. a slider value of 1 gives 0.5.
        currentValue.r = newValue / maxValue;
        OnNewColor();
    }

    private void OnGValueChanged(float newValue)
    {
        currentValue.g = newValue / maxValue;
        OnNewColor();
    }

    private void OnBValueChanged(float newValue)
    {
        currentValue.b = newValue / maxValue;
        OnNewColor();
    }

    private void OnNewColor()
    {
        AssignValue(MapParametersManager.Instance.playerQuad, currentValue);
        CheckNewValue();
        previewImage.color = currentValue;
    }

    public override void Init()
    {
        // Slider listeners fire when the value changes and repaint the player quad.
        rSlider.value = 0.0f;
        gSlider.value = 0.0f;
        bSlider.value = 0.0f;
    }

    protected override void SelectRandomValue(MeshRenderer resultQuad)
    {
        // Select color
        for (int i = 0; i < 3; i++)
        {
            // A random 0..1 value is scaled to 0..2, rounded to 0, 1 or 2 and halved, so each
            // channel is 0, 0.5 or 1; e.g. 0.8 becomes 1.6, then 2, then 1.0.
            float randomValue = Random.Range(0.0f, 1.0f);
            randomValue *= maxValue;
            randomValue = (float)System.Math.Round(randomValue) / maxValue;

            if (i == 0)
            {
                currentGoalValue.r = randomValue;
            }
            else if (i == 1)
            {
                currentGoalValue.g = randomValue;
            }
            else
            {
                currentGoalValue.b = randomValue;
            }
        }

        AssignValue(resultQuad, currentGoalValue);
    }

    private void AssignValue(MeshRenderer quad, Color value)
    {
        quad.material.SetColor(shaderParameterName, value);
    }

    protected override void AutoUpdate()
    {
        float randomValue = Random.Range(0.0f, 1.0f);
        randomValue *= maxValue;
        // The guess is in slider units (0, 1 or 2), so it lands on the same grid as the goal.
        randomValue = (float)System.Math.Round(randomValue);

        // The first mismatching channel is changed, red before green; blue is reached only when
        // red and green already match.
        if (currentValue.r != currentGoalValue.r)
        {
            rSlider.value = randomValue;
        }
        else if (currentValue.g != currentGoalValue.g)
        {
            gSlider.value = randomValue;
        }
        else 
        {
            bSlider.value = randomValue;
        }
    }

    public override bool IsCorrect()
    {
        // Each channel must lie within 0.05 of the goal, well under the 0.5 grid step.
        return (Mathf.Abs(currentValue.r - currentGoalValue.r) < 0.05f && Mathf.Abs(currentValue.g - currentGoalValue.g) < 0.05f && Mathf.Abs(currentValue.b - currentGoalValue.b) < 0.05f);
    }
}
