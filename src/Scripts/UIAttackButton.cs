/*
 * Drives the DOTweenAnimation components on this object in component order: PlayEffect restarts
 * the first and third, OnComplete the second and fourth, so at least four are needed.
 */
using DG.Tweening;
using UnityEngine;

public class UIAttackButton : MonoBehaviour
{
    private DOTweenAnimation[] ta1;

	void Awake () {

        ta1 = GetComponents<DOTweenAnimation>();
	}

    public void PlayEffect() {
 
        ta1[0].DORestart(false);
        ta1[2].DORestart(false);
    }

    public void OnComplete() {

        ta1[1].DORestart(false);
        ta1[3].DORestart(false);
    }
}
