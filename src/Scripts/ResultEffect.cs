/*
 * Plays Spine result effects: a looping "results" animation on one object, and a looping
 * "result_new" animation on every child of another object, each at a random playback speed. Awake
 * caches and initializes the child skeletons into skaNew and hooks a completion handler to each of
 * the first four. Each time a "result_new" loop ends, its handler re-rolls that skeleton's speed
 * inside its own 0.1-wide band above result_new_effect_min, so after the first loop the four
 * skeletons run at staggered speeds. Hide deactivates both objects.
 */
using UnityEngine;
using Spine;
using Spine.Unity;

public class ResultEffect : MonoBehaviour {

    [SerializeField]
    private GameObject resultNew;
    [SerializeField]
    private GameObject resultRot;
    [SerializeField]
    private SkeletonAnimation[] skaNew;

    [SerializeField]
    private float result_new_effect_min = 0.8f;
    [SerializeField]
    private float result_new_effect_max = 1.3f;

    void Awake() {

        // skaNew must already have at least childCount slots, and the wiring below indexes 0 to 3,
        // so resultNew needs at least four children.
        int count = resultNew.transform.childCount;
        for (int i = 0; i < count; i++) {
            GameObject go = resultNew.transform.GetChild(i).gameObject;
            skaNew[i] = go.GetComponent<SkeletonAnimation>();
            skaNew[i].Initialize(true);
        }

        skaNew[0].state.Complete += OnNewComplete1;
        skaNew[1].state.Complete += OnNewComplete2;
        skaNew[2].state.Complete += OnNewComplete3;
        skaNew[3].state.Complete += OnNewComplete4;
    }

    public void PlayNewAnimation() {
        resultNew.SetActive(true);

        int count = resultNew.transform.childCount;
        for (int i = 0; i < count; i++) {

            GameObject go = resultNew.transform.GetChild(i).gameObject;
            SkeletonAnimation ska = go.GetComponent<SkeletonAnimation>();

            // The animation loops on track 0, so Complete fires at the end of every loop, which is
            // when the handlers change the speed.
            ska.state.SetAnimation(0, "result_new", true);
            // The first loop runs at a speed between min and max, 0.8 to 1.3 with the defaults.
            ska.state.TimeScale = Random.Range(result_new_effect_min, result_new_effect_max);
        }
    }

    private void OnNewComplete1(TrackEntry te) {
        // With min 0.8 the bands are 0.8–0.9 here, then 0.9–1.0, 1.0–1.1 and 1.1–1.2 for the next
        // three skeletons; result_new_effect_max no longer applies after the first loop.
        if ("result_new" == te.animation.name) { skaNew[0].state.TimeScale = Random.Range(result_new_effect_min, (result_new_effect_min + 0.1f)); }
    }
    private void OnNewComplete2(TrackEntry te) {
        if ("result_new" == te.animation.name) { skaNew[1].state.TimeScale = Random.Range((result_new_effect_min + 0.1f), ( result_new_effect_min + 0.2f)); }
    }
    private void OnNewComplete3(TrackEntry te) {
        if ("result_new" == te.animation.name) { skaNew[2].state.TimeScale = Random.Range((result_new_effect_min + 0.2f), (result_new_effect_min + 0.3f)); }
    }
    private void OnNewComplete4(TrackEntry te) {
        if ("result_new" == te.animation.name) { skaNew[3].state.TimeScale = Random.Range(result_new_effect_min + 0.3f, result_new_effect_min + 0.4f); }
    }


    public void PlayAnimation() {
        resultRot.SetActive(true);

        SkeletonAnimation ska = resultRot.GetComponent<SkeletonAnimation>();
        ska.state.SetAnimation(0, "results", true);
    }

    public void Hide() {
        resultRot.SetActive(false);
        resultNew.SetActive(false);
    }
}
