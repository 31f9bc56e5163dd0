using UnityEngine;

public class KeyMappingWidget : MonoBehaviour
{
    public enum KeyType
    {
        e_Keyboard,
        e_Gamepad
    };

    public KeyType m_KeyType;
    public string m_AxisName;
    public string m_LabelName;

    private UIManager m_UIManager;
    private UILabel m_AxisLabel;
    private UILabel m_BindingLabel;

    // Use this for initialization
    void Start()
    {
        // Get the labels
        m_AxisLabel = transform.GetChild(1).GetComponent<UILabel>();
        m_BindingLabel = transform.GetChild(0).GetComponentInChildren<UILabel>();

        // If no label is set, set it to the axis name
        if(m_LabelName.Equals(string.Empty))
            m_LabelName = m_AxisName;

        // Reset those labels
        ResetWidgets(false);

        // Get the UIManager
        m_UIManager = UIManager.Instance;

        // Tell the UIManager this widget is being created
        m_UIManager.AddKeyMappingWidget(this);
    }

    // Resets the binding label and axis label text to its proper values
    public void ResetWidgets(bool isWaitingForInput)
    {
        // Change the inner text if we are waiting for player key/button input
        string bindingText = m_KeyType == KeyType.e_Keyboard ? "Key ?" : "Button ?";

        if(!isWaitingForInput)
        {
            // If it's a keyboard key, get the key code
            if(m_KeyType == KeyType.e_Keyboard)
            {
                bindingText = InputManager.Instance.GetKeyMapping(m_AxisName).ToString();
            }
            // If it's a gamepad button, get the device item enum
            else
            {
                // The gamepad binding is named for whichever InControl device is active, so it can
                // change when the device changes.
                bindingText = ControllerNameManager.Instance.GetAxisName(InputManager.Instance.GetControllerMapping(m_AxisName),
                                InControl.InputManager.ActiveDevice.Name);
            }

        }

        // Set the text
        m_BindingLabel.text = bindingText;

        // Reset its label
        m_AxisLabel.text = m_LabelName;
    }
}
