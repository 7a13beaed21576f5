/*
 * Each GUI pass uses every child Text's content as a LanguageManager key. It replaces the content
 * with the value when one exists.
 */
using UnityEngine;
using SmartLocalization;
using UnityEngine.UI;

public class LocalizationBehaviour : MonoBehaviour
{
    private void OnGUI()
    {
        var textFields = GetComponentsInChildren<Text>();

        foreach (var textField in textFields)
        {
            var localizBhevaiour = textField;
            string val = LanguageManager.Instance.GetTextValue(localizBhevaiour.text);

            if (!string.IsNullOrEmpty(val))
                localizBhevaiour.text = val;
        }
    }
}
