/*
 * Sets the attached Image's sprite to kor when the language is "Korean" and to eng otherwise,
 * applying DataManager.Lang on enable only while disableCount is zero at that moment.
 */
using UnityEngine.UI;

public class LocalImage: UnityEngine.MonoBehaviour
{
	public UnityEngine.Sprite eng;
    public UnityEngine.Sprite kor;

    public int disableCount;

    void OnEnable()
	{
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

    public void ChangeLang(string lang)
	{
		Image image = GetComponent<Image>();
		if( null == image)
		{
			return;
		}

		if ("Korean" == lang)
		{
			image.sprite = kor;
		}
		else
		{
			image.sprite = eng;
		}
	}
}
