/*
 * Shows one entry from a set of per-language string arrays in the attached Text. The array is
 * chosen by an exact match on the language name, and the entry by a position. Any name that
 * matches none of the thirteen listed languages, English included, falls through to textEng.
 * OnEnable applies DataManager.Lang at the stored index. Other scripts call the two-argument
 * ChangeLang to show a different entry, which then becomes the stored index.
 */
using UnityEngine.UI;
using UnityEngine;

public class LocalLang: MonoBehaviour
{
	/// <summary>
	/// The arrays run in parallel: each position should hold the same text in every language,
	/// because one index is used whichever array is chosen.
	/// </summary>
	public string[] textKor;
    public string[] textPor;
    public string[] textFre;
    public string[] textSpa;
    public string[] textIta;
    public string[] textJap;
    public string[] textGer;
    public string[] textVie;
    public string[] textRus;
    public string[] textTha;
    public string[] textInd;
    public string[] textChSim;
    public string[] textChTra;
    public string[] textEng;

    /// <summary>
    /// When false, OnEnable does nothing, so the text changes only through explicit ChangeLang
    /// calls.
    /// </summary>
    [SerializeField]
    bool auto = true;

    /// <summary>
    /// Position used by the one-argument ChangeLang; the two-argument overload overwrites it after
    /// a successful lookup.
    /// </summary>
    public int index;

    /// <summary>
    /// Raised by OnEnable and lowered by OnDisable; the language is applied on enable only when
    /// this is zero at that moment.
    /// </summary>
    public int disableCount;

    void OnEnable()
	{
        if (false == auto)
        {
            return;
        }

        if (0 == disableCount)
        {
            ChangeLang(DataManager.Lang);
        }

        ++disableCount;
    }

    void OnDisable()
    {
        --disableCount;
    }

    /// <summary>
    /// Looks up the stored index in the chosen language's array; when that array is too short the
    /// method returns, and the text keeps whatever it showed before.
    /// </summary>
    public void ChangeLang(string lang)
	{
        Text text = GetComponent<Text>();

        if ("Korean" == lang)
        {
            // Length < index + 1 is the same test as index >= Length: with three Korean strings
            // and index 3, 3 < 4 holds and nothing is set.
            if (textKor.Length < (index + 1))
            {
                return;
            }

            text.text = textKor[index];
        }
        else if ("Portuguese" == lang)
        {
            if (textPor.Length < (index + 1))
            {
                return;
            }

            text.text = textPor[index];
        }
        else if ("French" == lang)
        {
            if (textFre.Length < (index + 1))
            {
                return;
            }

            text.text = textFre[index];
        }
        else if ("Spanish" == lang)
        {
            if (textSpa.Length < (index + 1))
            {
                return;
            }

            text.text = textSpa[index];
        }
        else if ("Italian" == lang)
        {
            if (textIta.Length < (index + 1))
            {
                return;
            }

            text.text = textIta[index];
        }
        else if ("Japanese" == lang)
        {
            if (textJap.Length < (index + 1))
            {
                return;
            }

            text.text = textJap[index];
        }
        else if ("German" == lang)
        {
            if (textGer.Length < (index + 1))
            {
                return;
            }

            text.text = textGer[index];
        }
        else if ("Vietnamese" == lang)
        {
            if (textVie.Length < (index + 1))
            {
                return;
            }

            text.text = textVie[index];
        }
        else if ("Russian" == lang)
        {
            if (textRus.Length < (index + 1))
            {
                return;
            }

            text.text = textRus[index];
        }
        else if ("Thai" == lang)
        {
            if (textTha.Length < (index + 1))
            {
                return;
            }

            text.text = textTha[index];
        }
        else if ("Indonesian" == lang)
        {
            if (textInd.Length < (index + 1))
            {
                return;
            }

            text.text = textInd[index];
        }
        else if ("ChineseSimplified" == lang)
        {
            if (textChSim.Length < (index + 1))
            {
                return;
            }

            text.text = textChSim[index];
        }
        else if ("ChineseTraditional" == lang)
        {
            if (textChTra.Length < (index + 1))
            {
                return;
            }

            text.text = textChTra[index];
        }
        else
        {
            // Reached for any unmatched name, null included, so English acts as the default
            // language.
            if (textEng.Length < (index + 1))
            {
                return;
            }

            text.text = textEng[index];
        }
	}

    /// <summary>
    /// Same lookup as ChangeLang(lang) but at idx; Ready uses it to switch item and popup texts by
    /// position.
    /// </summary>
    public void ChangeLang(string lang, int idx)
    {
        Text text = GetComponent<Text>();

        if ("Korean" == lang)
        {
            if (textKor.Length < (idx + 1))
            {
                return;
            }

            text.text = textKor[idx];
        }
        else if ("Portuguese" == lang)
        {
            if (textPor.Length < (idx + 1))
            {
                return;
            }

            text.text = textPor[idx];
        }
        else if ("French" == lang)
        {
            if (textFre.Length < (idx + 1))
            {
                return;
            }

            text.text = textFre[idx];
        }
        else if ("Spanish" == lang)
        {
            if (textSpa.Length < (idx + 1))
            {
                return;
            }

            text.text = textSpa[idx];
        }
        else if ("Italian" == lang)
        {
            if (textIta.Length < (idx + 1))
            {
                return;
            }

            text.text = textIta[idx];
        }
        else if ("Japanese" == lang)
        {
            if (textJap.Length < (idx + 1))
            {
                return;
            }

            text.text = textJap[idx];
        }
        else if ("German" == lang)
        {
            if (textGer.Length < (idx + 1))
            {
                return;
            }

            text.text = textGer[idx];
        }
        else if ("Vietnamese" == lang)
        {
            if (textVie.Length < (idx + 1))
            {
                return;
            }

            text.text = textVie[idx];
        }
        else if ("Russian" == lang)
        {
            if (textRus.Length < (idx + 1))
            {
                return;
            }

            text.text = textRus[idx];
        }
        else if ("Thai" == lang)
        {
            if (textTha.Length < (idx + 1))
            {
                return;
            }

            text.text = textTha[idx];
        }
        else if ("Indonesian" == lang)
        {
            if (textInd.Length < (idx + 1))
            {
                return;
            }

            text.text = textInd[idx];
        }
        else if ("ChineseSimplified" == lang)
        {
            if (textChSim.Length < (idx + 1))
            {
                return;
            }

            text.text = textChSim[idx];
        }
        else if ("ChineseTraditional" == lang)
        {
            if (textChTra.Length < (idx + 1))
            {
                return;
            }

            text.text = textChTra[idx];
        }
        else
        {
            if (textEng.Length < (idx + 1))
            {
                return;
            }

            text.text = textEng[idx];
        }

        // Stored only after a string was actually set, so an out-of-range idx leaves both the text
        // and index unchanged, and a later OnEnable shows the last entry that succeeded.
        index = idx;
    }
}
