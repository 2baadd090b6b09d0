using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// Only holds a list set in the Inspector; the class has no behaviour of its own.
/// </summary>
public class Component : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	
	public List<GameObject> compatibleComponents;
}
