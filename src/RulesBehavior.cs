/*
 * On Start, fills the rules text from a text asset, shows or hides the tutorial button, and
 * scrolls the rules to the top.
 */
using UnityEngine;
using UnityEngine.UI;

public class RulesBehavior : MonoBehaviour
{
    public GameObject TutorialButton;

    public Text Rules;
    public TextAsset RulesFile;

    public ScrollRect ScrollRect;

    public bool TutorialButtonVisible = true;

    void Start()
    {
        if (Rules != null && RulesFile != null)
        {
            Rules.text = RulesFile.text;
        }
        if (TutorialButton != null)
        {
            TutorialButton.SetActive(TutorialButtonVisible);
        }
        if (ScrollRect != null)
        {
            // A value of 1 is the top of the vertical scroll range.
            ScrollRect.verticalNormalizedPosition = 1f;
        }
    }

    public void ResetTutorial()
    {
    }
}
