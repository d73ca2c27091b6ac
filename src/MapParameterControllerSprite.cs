/*
 * Uses a whole-number slider to choose an index into sprites and puts that sprite's texture into a
 * shader texture on the player's quad. A random goal index puts its texture on the result quad.
 * The two count as matching when the indices are equal.
 */
using UnityEngine;
using UnityEngine.UI;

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
        // Each slider step is one sprite index, 0 to sprites.Length-1.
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
        // This makes IsCorrect true, so SelectRandomValue always draws a new goal.
        currentGoalValue = currentValue;
    }

    protected override void SelectRandomValue(MeshRenderer resultQuad)
    {
        // Redraws until the goal index differs from the current one.
        while (IsCorrect())
        {
            currentGoalValue = Random.Range(0, sprites.Length);
        }
        AssignValue(resultQuad, currentGoalValue);
    }

    protected override void AutoUpdate()
    {
        // Steps to the next sprite and wraps around after the last: with 3 sprites, index 2 goes
        // to 0.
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
