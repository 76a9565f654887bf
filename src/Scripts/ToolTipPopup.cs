/*
 * Shows a random tooltip in the player's language each time the popup is enabled, and replays its
 * DOTween animation with a button sound when Play is called. OnEnable picks one of the
 * per-language string arrays from DataManager.Lang, falling back to the English array for any
 * value not listed. It then sets the scale to one and writes a randomly chosen entry into
 * tooltipText.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToolTipPopup : MonoBehaviour
{
    [SerializeField]
    private GameController gameCtrl;

    [SerializeField]
    private Text tooltipText;

    [SerializeField]
    private int tooltipIndexMin = 0;

    [SerializeField]
    private int tooltipIndexMax = 5;

    [SerializeField]
    private string[] tooltips;

    [SerializeField]
    private string[] tooltipsKor;

    [SerializeField]
    private string[] tooltipsPor;

    [SerializeField]
    private string[] tooltipsFre;

    [SerializeField]
    private string[] tooltipsSpa;

    [SerializeField]
    private string[] tooltipsIta;

    [SerializeField]
    private string[] tooltipsJap;

    [SerializeField]
    private string[] tooltipsGer;

    [SerializeField]
    private string[] tooltipsVie;

    [SerializeField]
    private string[] tooltipsRus;

    [SerializeField]
    private string[] tooltipsTha;

    [SerializeField]
    private string[] tooltipsInd;

    [SerializeField]
    private string[] tooltipsChSim;

    [SerializeField]
    private string[] tooltipsChTra;

    [SerializeField]
    private string[] tooltipsEng;

    void Awake() {}
    void OnEnable() {

        // The language names are matched exactly, so spelling and case must agree with these
        // strings.
        string lang = DataManager.Lang;

        if ("Korean" == lang) {
            tooltips = tooltipsKor;
        } else if ("Portuguese" == lang) {
            tooltips = tooltipsPor;
        } else if ("French" == lang) {
            tooltips = tooltipsFre;
        } else if ("Spanish" == lang) {
            tooltips = tooltipsSpa;
        } else if ("Italian" == lang) {
            tooltips = tooltipsIta;
        } else if ("Japanese" == lang) {
            tooltips = tooltipsJap;
        } else if ("German" == lang) {
            tooltips = tooltipsGer;
        } else if ("Vietnamese" == lang) {
            tooltips = tooltipsVie;
        } else if ("Russian" == lang) {
            tooltips = tooltipsRus;
        } else if ("Thai" == lang) {
            tooltips = tooltipsTha;
        } else if ("Indonesian" == lang) {
            tooltips = tooltipsInd;
        } else if ("ChineseSimplified" == lang) {
            tooltips = tooltipsChSim;
        } else if ("ChineseTraditional" == lang) {
            tooltips = tooltipsChTra;
        } else {
            tooltips = tooltipsEng;
        }

        this.gameObject.GetComponent<RectTransform>().localScale = Vector3.one;

        // Integer Random.Range excludes the maximum, so with the defaults 0 and 5 the index is 0
        // to 4; every language array needs at least tooltipIndexMax entries.
        int index = UnityEngine.Random.Range(tooltipIndexMin, tooltipIndexMax);
        tooltipText.text = tooltips[index];
    }

    public void Play() {

        // The sound plays only when the game controller's playSound flag is set.
        if (gameCtrl.playSound)
            AudioManager.Main.PlayNewSound("Button_2");

        GetComponent<DG.Tweening.DOTweenAnimation>().DORestart(false);
    }
}
