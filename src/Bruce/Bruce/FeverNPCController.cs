/*
 * Drives the two enemy lanes of the fever round. SetupFever picks one round layout, takes its six
 * trainer groups by child order and fills a left queue and a right queue with trainer objects.
 * FirstDash brings in the first NPC of each lane, and NextLeftDash and NextRightDash bring in the
 * next. leftFeverNpc and rightFeverNpc hold each lane's current NPC, and attack, pair and end
 * calls are passed on to them. ActionStart waits until both lanes report ready, then picks which
 * side acts, or both as a pair.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class FeverNPCController : MonoBehaviour {

	[SerializeField] BruceLeeFever bruceLeeFever;

	[SerializeField] FeverNPC leftFeverNpc;
	[SerializeField] FeverNPC rightFeverNpc;


	Queue<GameObject> leftNpcQueue;
	Queue<GameObject> rightNpcQueue;

	[SerializeField] GameObject[] rounds;
	[SerializeField] FeverTrainers startLeftTrainer;
	[SerializeField] FeverTrainers startRightTrainer;
	[SerializeField] FeverTrainers leftTrainer1;
	[SerializeField] FeverTrainers leftTrainer2;
	[SerializeField] FeverTrainers rightTrainer1;
	[SerializeField] FeverTrainers rightTrainer2;
	[SerializeField] NPCBoards leftBoard;
	[SerializeField] NPCBoards rightBoard;

	[SerializeField] int queNpc = 20;
	[SerializeField] int pairRate = 20;

	[SerializeField] bool leftReady;
	[SerializeField] bool rightReady;

	[SerializeField] float waitTime = 0.45f;
	[SerializeField] float readyTime = 0.30f;

	void Awake() {

		leftNpcQueue = new Queue<GameObject> ();
		rightNpcQueue = new Queue<GameObject> ();

		// 1 라운드의 NPC들도 Init 해준다.
		GameObject round = rounds [0];
		// Only the first three round layouts get Init, so rounds needs at least three entries and
		// any layout beyond them is never initialised.
		int childCount = round.transform.childCount;
		for (int child = 0; child < childCount; child++) {

			round.transform.GetChild (child).GetComponent<FeverTrainers> ().Init (waitTime, readyTime);
		}

		round = rounds [1];
		childCount = round.transform.childCount;
		for (int child = 0; child < childCount; child++) {

			round.transform.GetChild (child).GetComponent<FeverTrainers> ().Init (waitTime, readyTime);
		}

		round = rounds [2];
		childCount = round.transform.childCount;
		for (int child = 0; child < childCount; child++) {

			round.transform.GetChild (child).GetComponent<FeverTrainers> ().Init (waitTime, readyTime);
		}
	}

	// 현재 InGame에서 넘어온 데이터를 기준으로 Fever 게임을 Setup 해준다.
	public void SetupFever(int round, int trainer) {

		if (round > 3)
			round = 3;

		// This turns the capped 1-based round into an index, so round 4 gives index 2, the last
		// initialised layout. round must be at least 1.
		round--;

		leftNpcQueue.Clear ();
		rightNpcQueue.Clear ();

		// 시작은 1,2 고정이고
		int rCount = rounds.Length;
		for (int r = 0; r < rCount; r++) {
			rounds [r].SetActive (false);
		}

		GameObject go = rounds [round];
		int childCount = go.transform.childCount;
		for (int child = 0; child < childCount; child++) {
			go.transform.GetChild (child).GetComponent<FeverTrainers> ().HideAll ();
		}

		go.SetActive (true);

		// Children 0 to 5 of the layout must be, in this order, the left start group, the right
		// start group, two left groups and two right groups.
		startLeftTrainer = go.transform.GetChild (0).GetComponent<FeverTrainers> ();
		startRightTrainer = go.transform.GetChild (1).GetComponent<FeverTrainers> ();
		leftTrainer1 = go.transform.GetChild (2).GetComponent<FeverTrainers> ();
		leftTrainer2 = go.transform.GetChild (3).GetComponent<FeverTrainers> ();
		rightTrainer1 = go.transform.GetChild (4).GetComponent<FeverTrainers> ();
		rightTrainer2 = go.transform.GetChild (5).GetComponent<FeverTrainers> ();

		leftBoard.HideAll ();
		rightBoard.HideAll ();

		// 시작 적군 트레이너를 Enqueue 해 준다.
		leftNpcQueue.Enqueue (startLeftTrainer.GetTrainerGo (trainer));
		rightNpcQueue.Enqueue (startRightTrainer.GetTrainerGo (trainer));

		// Each lane gets one start trainer, then queNpc pairs alternating between its two groups.
		// With queNpc at 20 that makes 41 entries per lane.
		for (int npc = 0; npc < queNpc; npc++) {
			
			leftNpcQueue.Enqueue (leftTrainer1.GetTrainerGo (trainer));
			leftNpcQueue.Enqueue (leftTrainer2.GetTrainerGo (trainer));

			rightNpcQueue.Enqueue (rightTrainer1.GetTrainerGo (trainer));
			rightNpcQueue.Enqueue (rightTrainer2.GetTrainerGo (trainer));
		}

		FirstDash ();
	}

	public void FirstDash() {

		GameObject dashGo = null;

		// This relies on SetupFever having just filled both queues, because Dequeue throws on an
		// empty queue.
		dashGo = leftNpcQueue.Dequeue ();
		dashGo.SetActive (true);
		leftFeverNpc = dashGo.GetComponent<FeverNPC> ();
		leftFeverNpc.PlayAnimation ("enter", false);

		dashGo = rightNpcQueue.Dequeue ();
		dashGo.SetActive (true);
		rightFeverNpc = dashGo.GetComponent<FeverNPC> ();
		rightFeverNpc.PlayAnimation ("enter", false);
	}

	public void NextLeftDash() {
		
		GameObject dashGo = null;

		// An empty lane is ignored, and the previous NPC stays the current one.
		if (leftNpcQueue.Count < 1) {

			return;
		}
		dashGo = leftNpcQueue.Dequeue ();
		dashGo.SetActive (true);
		leftFeverNpc = dashGo.GetComponent<FeverNPC> ();
		leftFeverNpc.StartFever ();
		leftFeverNpc.PlayAnimation ("ready", false);

		DOTweenAnimation dotweenAnim = dashGo.GetComponent<DOTweenAnimation> ();
		dotweenAnim.DORestart (false);
	}

	public void NextRightDash() {

		GameObject dashGo = null;

		if (rightNpcQueue.Count < 1) {

			return;
		}
		dashGo = rightNpcQueue.Dequeue ();
		dashGo.SetActive (true);

		rightFeverNpc = dashGo.GetComponent<FeverNPC> ();
		rightFeverNpc.StartFever ();
		rightFeverNpc.PlayAnimation ("ready", false);

		DOTweenAnimation dotweenAnim = dashGo.GetComponent<DOTweenAnimation> ();
		dotweenAnim.DORestart (false);
	}

	public void PairWaitTimeOut() {

		leftFeverNpc.PairWaitTimeOut ();
		rightFeverNpc.PairWaitTimeOut ();
	}

	// 1 player 플레이어가 공격 할 때만 
	public void LeftAttack() {

		leftFeverNpc.Attacked ();
	}

	// 2 player
	public void RightAttack() {

		rightFeverNpc.Attacked ();
	}

	public void FairAttackStarted() {
		leftFeverNpc.PairAttackStarted ();
		rightFeverNpc.PairAttackStarted ();
	}

	// 1, 2 player
	public void FairAttack() {

		leftFeverNpc.Attacked ();
		rightFeverNpc.Attacked ();
	}

	public void ActionStart(bool left) {

		if (left) {
			leftReady = true;
		} else {
			rightReady = true;
		}

		// Both flags must be set. They are not cleared here, so another call while both remain set
		// rolls again.
		if (leftReady && rightReady) {

			// Both rolls run from 1 to 100. side 1 to 50 picks left and 51 to 100 picks right, and
			// a pair roll at or under pairRate (20%) makes both act. Example: side 73 with pair
			// roll 12 makes both sides act.
			int side = Random.Range (1, 101);
			bool pair = Random.Range (1, 101) <= pairRate;

			bruceLeeFever.SetChancePairAttack (pair);

			if (side < 51 || pair) {
				leftFeverNpc.ActionStart ();
			}
			if (side > 50 || pair) {
				rightFeverNpc.ActionStart ();
			}
		}
	}

	public void SetDieStart(bool left) {

		if (left) {

			leftReady = false;
		} else {
			rightReady = false;
		}
	}

	public void ResetReady(string type) {

		// type is ignored, and both flags are cleared.
		leftReady = false;
		rightReady = false;
	}

	public void EndFever() {

		leftFeverNpc.EndFever ();
		rightFeverNpc.EndFever ();
	}

	public void EndFeverTime() {

		leftFeverNpc.EndFeverTime ();
		rightFeverNpc.EndFeverTime ();
	}
}
