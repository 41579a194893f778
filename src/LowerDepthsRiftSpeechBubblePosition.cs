/*
 * Inspector data only: a character name and whether to show an arrow.
 */
using UnityEngine;

public class LowerDepthsRiftSpeechBubblePosition : MonoBehaviour
{
    public string characterName;
    public bool showArrow = true;
}
