/*
 * Stand-in for TextMesh Pro: a UI label holding its text in a serialized field, so clones copy it.
 */
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : MonoBehaviour
    {
        [SerializeField] private string m_text;

        public string text
        {
            get { return m_text; }
            set { m_text = value; }
        }
    }
}
