/*
 * A dropdown for choosing the game language that persists across scene loads. Awake fills it from
 * SupportedLanguages.List and selects the current language; a change stores the new language and
 * quits the application.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class LanguageSelector : MonoBehaviour
{
    public Dropdown languageDrop;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);

        List<Dropdown.OptionData> optionDatas = new List<Dropdown.OptionData>();

        for (int i = 0; i < SupportedLanguages.List.Length; i++)
        {
            Dropdown.OptionData optionData = new Dropdown.OptionData();
            optionData.text = SupportedLanguages.List[i];
            optionDatas.Add(optionData);
        }
        languageDrop.options = optionDatas;

        // This is set before OnEnable adds the listener, so selecting the current language does
        // not fire OnValueChanged; a language missing from the list gives an index of -1.
        languageDrop.value = System.Array.IndexOf(SupportedLanguages.List, Language.CurrentLanguage);
    }

    void OnEnable()
    {
        languageDrop.onValueChanged.AddListener(OnValueChanged);
    }

    void OnDisable()
    {
        languageDrop.onValueChanged.RemoveListener(OnValueChanged);
    }

    void OnValueChanged(int value)
    {
        Language.CurrentLanguage = SupportedLanguages.List[value];
        Application.Quit();
    }

    public void OnClose()
    {
        Destroy(gameObject);
        FeedbackPanel.Commond.showLanguage = false;
    }
}
