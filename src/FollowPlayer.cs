/*
 * Makes this object trail the target horizontally, easing its x toward the target's x plus a fixed
 * offset while the game runs.
 */
using UnityEngine;

public class FollowPlayer : MonoBehaviour {

	public Transform target;
	private Transform thisTransform;
	
	private Vector2 velocity;
	public float smoothTime = 0.1f;
	
	private GameManager gameManager;
	
	private float xDiff;
	
	void Awake()
	{
		// The offset is taken once, e.g. 3 if this starts 3 units right of the target, and kept
		// for the whole follow.
		xDiff = transform.localPosition.x - target.localPosition.x;
	}
	
	// Use this for initialization
	void Start () 
	{
		thisTransform = transform;
		gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(!gameManager.gameRunning) return;
		Vector3 temp = thisTransform.position;
		temp.x = Mathf.SmoothDamp(thisTransform.position.x, target.position.x+xDiff, ref velocity.x, smoothTime);
		
		thisTransform.position = temp;
	}
}
