/*
 * Holds one click callback, set by the first Init call only, and passes itself to it when
 * OnClickRadioButton runs.
 */
using UnityEngine;

public class RadioButton : MonoBehaviour
{
    public delegate void RadioButtonClickDelegate(RadioButton radioButton);

    public int lvl;
    protected RadioButtonClickDelegate onClickRadioButton;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Init(RadioButtonClickDelegate callback)
    {
        if(onClickRadioButton == null) { onClickRadioButton = callback; }
    }

    private void OnClickRadioButton()
    {
        // Before Init has supplied a callback, a click is ignored instead of invoking an empty
        // delegate.
        if(onClickRadioButton == null) { return; }
        onClickRadioButton(this);
    }
}
