/*
 * Extends InputField to call a listener when the on-screen keyboard is closed with Done rather
 * than cancelled, checking the keyboard every frame from Update.
 */
using UnityEngine;
using UnityEngine.UI;

public class SubmitInputField : InputField
{
    public delegate void KeyboardDoneListener();

    private KeyboardDoneListener keyboardDoneListener;

    public void setKeyboardDoneListener(KeyboardDoneListener keyboardDoneListener)
    {
        this.keyboardDoneListener = keyboardDoneListener;
    }

    void Update()
    {
        if (m_Keyboard != null)
        {
            // The listener runs on every frame in which the keyboard reports done without cancel,
            // and only if one has been set.
            if (m_Keyboard.done && !m_Keyboard.wasCanceled)
            {
                if (keyboardDoneListener != null)
                {
                    keyboardDoneListener();
                }
            }
        }
    }
}
