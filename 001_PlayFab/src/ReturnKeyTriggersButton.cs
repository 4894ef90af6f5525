/*
 * Invokes the linked button's click handlers when Return is released while the InputField on this
 * object is focused and not empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReturnKeyTriggersButton : MonoBehaviour {

   private InputField field;
   public Button button;

   void Start()
   {
       field = GetComponent<InputField>();
   }

    void Update()
    {
        if (field != null && button != null && field.isFocused && !string.IsNullOrEmpty(field.text))
        {
            if (Input.GetKeyUp(KeyCode.Return))
            {
                button.onClick.Invoke();
            }
        }
    }
}
