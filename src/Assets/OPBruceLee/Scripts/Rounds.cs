/*
 * Maps child round containers, keyed by their names parsed as integers, to their Trainers
 * components. Round numbers above 4 are clamped to 4, so round 7 uses child "4". Init hides every
 * round and, unlike FeverTrainers, rebuilds the dictionary on each call. Show activates the round
 * and returns its trainer, or null for an unknown round.
 */
using System;
using System.Collections.Generic;
using UnityEngine;



public class Rounds : MonoBehaviour {
	Dictionary<int, GameObject> rounds;

    public void Init()
    {
        rounds = new Dictionary<int, GameObject>();

        int childCount = transform.childCount;
        for (int i = 0; i < childCount; i++) {
            GameObject go = transform.GetChild(i).gameObject;
            // Int32.Parse throws for non-numeric child names, and Add throws for duplicate names.
            rounds.Add(Int32.Parse(go.name), go);
            go.SetActive(false);
		}
    }
	
	public GameObject Show(int round, int trainer) {
        if (round > 4) round = 4;
		if (rounds.ContainsKey(round)) {
            rounds[round].SetActive(true);
			return rounds[round].GetComponent<Trainers>().Show(trainer);
		}

		return null;
    }
	
	public void Hide(int round) {
		if (round > 4) round = 4;
		if (rounds.ContainsKey(round)) {
			rounds[round].SetActive(false);
		}
	}

	public void Hide(int round, int trainer) {
		if (round > 4) round = 4;
		if (rounds.ContainsKey(round)) {
			rounds[round].GetComponent<Trainers>().Hide(trainer);
		}
	}

	/// <summary>
	/// Each round's trainers are hidden before the round itself.
	/// </summary>
	public void HideAll() {
        foreach(KeyValuePair<int, GameObject> go in rounds)
        {
            go.Value.GetComponent<Trainers>().HideAll();
            go.Value.SetActive(false);
        }
	}
    
    public void PlayAllAnimaion(string aniName)
    {
        foreach(KeyValuePair<int, GameObject> go in rounds)
        {
            go.Value.GetComponent<Trainers>().PlayAllAnimaion(aniName);
        }
    }
}
