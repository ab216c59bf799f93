/*
 * Holds a preview image and name and description texts, with no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class InfoPage : MonoBehaviour
{
    public Image preview;
    public Text nameText, descText;
}
