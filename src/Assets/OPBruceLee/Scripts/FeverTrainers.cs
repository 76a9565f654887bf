/*
 * Collects this object's child fever trainers into a dictionary keyed by each child's name parsed
 * as an integer. Each child's FeverNPC is initialized and the child is hidden. Both Init overloads
 * run only once, because later calls return as soon as the dictionary exists. Lookups by number
 * return null or do nothing for unknown keys, and PlayAllAnimaion reaches only active trainers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;



public class FeverTrainers : MonoBehaviour {
    Dictionary<int, GameObject> trainers;

    void Awake()
    {
        
    }

    public void Init()
    {
        if (null != trainers)
            return;
        
        trainers = new Dictionary<int, GameObject>();

        int childCount = transform.childCount;
        for (int i = 0; i < childCount; i++) {
            GameObject go = transform.GetChild(i).gameObject;
            go.GetComponent<FeverNPC>().Init();
            // Int32.Parse throws if a child's name is not a number, and Add throws on duplicates,
            // such as two children named "1".
            trainers.Add(Int32.Parse(go.name), go);
            go.SetActive(false);
		}
    }

    /// <summary>
    /// Same as Init, but passes the timings to each FeverNPC before it initializes.
    /// </summary>
    public void Init(float waitTime, float readyTime)
    {
        if (null != trainers)
            return;
        trainers = new Dictionary<int, GameObject>();

        int childCount = transform.childCount;
        for (int i = 0; i < childCount; i++) {
            GameObject go = transform.GetChild(i).gameObject;
            go.GetComponent<FeverNPC>().Init(waitTime, readyTime);
            trainers.Add(Int32.Parse(go.name), go);
            go.SetActive(false);
		}
    }

    public GameObject GetTrainerGo(int trainer)
    {
        if (trainers.ContainsKey(trainer))
        {
            return trainers[trainer];
        }
        
        return null;
    }

    public GameObject Show(int trainer)
    {
		if (trainers.ContainsKey(trainer)) {
            trainers[trainer].SetActive(true);
            return trainers[trainer];
		}
		
        return null;
    }

    public void Hide(int trainer)
    {
        if (trainers.ContainsKey(trainer))
        {
            trainers[trainer].SetActive(false);
        }
    }

    public void HideAll()
    {
        // Like every lookup here, this needs Init to have run first, or trainers is null.
        foreach(KeyValuePair<int, GameObject> go in trainers)
        {
            go.Value.SetActive(false);
        }
    }
    
    public void PlayAllAnimaion(string aniName)
    {
        foreach(KeyValuePair<int, GameObject> go in trainers)
        {
            if (go.Value.activeSelf)
                go.Value.GetComponent<FeverNPC>().PlayAnimation(aniName, false);
        }
    }
}
