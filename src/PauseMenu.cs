using UnityEngine;
using DALVERO.Core;
using DALVERO.SharedCore.Attributes;
using DALVERO.SharedCore;

/// <summary>
/// Has no behaviour; Start and Update are empty.
/// </summary>
public class PauseMenu : MonoBehaviour
{
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	    
	}
}
