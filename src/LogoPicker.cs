/*
 * Shows one of eight localized logo objects, chosen from the device's system language when the
 * component wakes. All eight are hidden first and a switch turns one back on, so exactly one is
 * visible afterwards.
 */
using UnityEngine;

public class LogoPicker : MonoBehaviour
{
    public GameObject englishLogo;
    public GameObject frenchLogo;
    public GameObject italianLogo;
    public GameObject germanLogo;
    public GameObject spanishLogo;
    public GameObject koreanLogo;
    public GameObject chineseLogo;
    public GameObject japaneseLogo;

    void Awake ()
    {
        SystemLanguage lang = Application.systemLanguage;
	    // Every logo field must be assigned in the inspector, because SetActive on an unassigned
	    // reference throws before any logo is enabled.
	    englishLogo.SetActive(false);
	    frenchLogo.SetActive(false);
	    italianLogo.SetActive(false);
	    germanLogo.SetActive(false);
	    spanishLogo.SetActive(false);     
	    koreanLogo.SetActive(false);    
	    chineseLogo.SetActive(false);    
	    japaneseLogo.SetActive(false); 

	    // Only the exact enum values listed here are matched. Any other language, such as English
	    // or Unity's separate simplified and traditional Chinese values, falls to the English
	    // default.
	    switch (lang)
	    {
	        case SystemLanguage.French:
	            frenchLogo.SetActive(true);
	            break;
	        case SystemLanguage.Italian:
	            italianLogo.SetActive(true);
	            break;
	        case SystemLanguage.German:
	            germanLogo.SetActive(true);
	            break;
	        case SystemLanguage.Korean:
	            koreanLogo.SetActive(true);
	            break;
	        case SystemLanguage.Japanese:
	            japaneseLogo.SetActive(true);
	            break;
	        case SystemLanguage.Spanish:
	            spanishLogo.SetActive(true);
	            break;
            case SystemLanguage.Chinese:
                chineseLogo.SetActive(true);
                break;
	        default:
	            englishLogo.SetActive(true);
	            break;
	    }
    }
}
