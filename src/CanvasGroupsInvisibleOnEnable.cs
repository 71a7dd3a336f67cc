/*
 * Hides a button's visuals in one call. Awake caches every child CanvasGroup, the first child Text
 * and the Image on the child named Back, along with fully transparent copies of their colours.
 * StartInvisible then zeroes the groups and applies those copies.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasGroupsInvisibleOnEnable : MonoBehaviour
{

    bool isInit;

    Text text;
    Image backImage;
    CanvasGroup[] canvasGroups;
    Color colorText, colorBack;
    void Awake()
    {
        // Keeps the caching to a single run even if Awake is reached again.
        if (isInit)return;

        canvasGroups= GetComponentsInChildren<CanvasGroup>();
        isInit = true;

        text = GetComponentInChildren<Text>();
        // Color is a struct, so these are transparent copies; the live colours stay unchanged
        // until StartInvisible assigns them.
        colorText = text.color;
        colorText.a = 0;

        backImage = transform.FindChild("Back").GetComponent<Image>();
        colorBack = backImage.color;
        colorBack.a = 0;
    }

    public void StartInvisible() 
    {

        foreach (CanvasGroup canvasGroup in canvasGroups)
        {
            canvasGroup.alpha = 0;
        }
        text.color = colorText;
        backImage.color = colorBack;
    }
}
