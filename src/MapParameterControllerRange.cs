/*
 * Maps the steps of a whole-number slider onto evenly spaced floats from minValue to maxvalue and
 * writes the result to a shader float on the player's quad. A random goal, taken from the same
 * steps, goes to the result quad. The two count as matching when the current and goal values are
 * equal. Call Init before SelectRandomValue so that the goal is drawn at least once.
 */
using UnityEngine;
using UnityEngine.UI;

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
        // Step to value: with stepsAmount 5, minValue 0 and maxvalue 2, step 3 gives 3/4*2+0 =
        // 1.5.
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
        // Setting the goal equal to the current value makes IsCorrect true, so the next
        // SelectRandomValue draws a new goal.
        currentGoalValue = currentValue;
    }

    protected override void SelectRandomValue(MeshRenderer resultQuad)
    {
        // Redraws until the goal differs from the current value, and draws nothing if they already
        // differ.
        while (IsCorrect())
        {
            // The integer Random.Range leaves out its upper bound, so the step is 0 to
            // stepsAmount-1.
            float randomValue = (float)Random.Range(0, stepsAmount) / (stepsAmount - 1);

            randomValue *= maxvalue - minValue;
            randomValue += minValue;
            currentGoalValue = randomValue;
        }
        AssignValue(resultQuad, currentGoalValue);
    }

    protected override void AutoUpdate()
    {
        // The slider's listener applies the new step, but only if it differs from the current one.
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
