/*
 * Swipe help with no behaviour of its own; it uses HelpGroup's fade-in, hold, fade-out and close.
 */
using UnityEngine;
using DG.Tweening;

public class SwipeHelpGroup : HelpGroup
{
}
