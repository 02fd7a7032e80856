/*
 * The Awake callback is empty, so this component adds no behavior.
 */
using UnityEngine;

public class FullScreen : MonoBehaviour
{


    void Awake()
    {
    }
}
