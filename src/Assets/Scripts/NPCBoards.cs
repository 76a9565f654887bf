using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Indexes child board objects by name and lets callers show, hide, pick or animate them. Init must
/// run before any other member because it builds the dictionary. Duplicate child names make
/// Dictionary.Add throw.
/// </summary>
public class NPCBoards : MonoBehaviour {
    public Dictionary<string, GameObject> boards;
    
    [SerializeField] private string type = "gen";
    
    void Awake() {      
    }
    
    public void Init() {
        boards = new Dictionary<string, GameObject>();
        int count = transform.childCount;
        for(int i = 0; i < count; i++) {
            GameObject board = transform.GetChild(i).gameObject;
            boards.Add(board.name, board);
        }
    }
    
    public void SetActive(string name) {
        boards[name].SetActive(true);
    }
    public GameObject GetBoard(string name) {
        if(boards.ContainsKey(name)) {
            return boards[name];
        }
        return null;
    }
    /// <summary>
    /// Keys are expected to be the strings "1" up to Count; with three boards, Random.Range(1, 4)
    /// yields 1, 2 or 3. Any other child naming raises KeyNotFoundException.
    /// </summary>
    public GameObject GetRandomBoard() {        
        string key = Random.Range(1, boards.Count + 1).ToString();        
        return boards[key];
    }
    
    public void HideAll() {
        foreach(KeyValuePair<string, GameObject> board in boards) {
            board.Value.SetActive(false);
        }
    }
    
    /// <summary>
    /// Only active boards are animated, and each one needs a Board component.
    /// </summary>
    public void PlayAllAnimaion(string aniName, bool loop) {
        foreach(KeyValuePair<string, GameObject> board in boards) {
            if(board.Value.activeSelf) {
                board.Value.GetComponent<Board>().PlayAnimation(aniName, loop);
            }
        }
    }
}
