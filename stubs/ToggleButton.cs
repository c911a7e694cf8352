// Stand-in for the UI library's button: a click raises onConfirm only while it is interactable.
using System;
using TMPro;
using UnityEngine;

namespace Galnefen
{
    public class ToggleButton : MonoBehaviour
    {
        public event Action onConfirm;
        public bool interactable = true;
        public TMP_Text caption = new TMP_Text();

        public void Click()
        {
            if (interactable)
            {
                onConfirm?.Invoke();
            }
        }
    }
}
