/*
 * Component whose Start and Update methods are empty, so it does nothing at runtime.
 */
using UnityEngine;

public class UIHelp : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}
