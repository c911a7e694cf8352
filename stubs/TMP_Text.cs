// Stand-in for TextMesh Pro's text component.
using UnityEngine;

namespace TMPro
{
    public class TMP_Text : MonoBehaviour
    {
        public string text;
    }
}
