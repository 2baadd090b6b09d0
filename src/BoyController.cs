/*
 * Drives a runner that moves right by a fixed step each frame and jumps in stages while a press is
 * held. Update handles vertical motion from the isPressing flag, which the pressing and
 * notpressing event callbacks set, and LateUpdate handles horizontal motion.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class BoyController : MonoBehaviour, IEventSystemHandler {

	public float speed = 0.1f;
	bool isPressing = false;
	public float jumpForce = 500;
	float pressTime = 0;
	
	bool inJump = false;
	bool one = false;
	bool two = false;
	bool three = false;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown("space"))
        {
			// The space key pushes with jumpForce at any height, without the ground check below.
			this.rigidbody2D.AddForce(new Vector2(0, jumpForce));
		}
        if(isPressing)
        {
			// A jump can only begin at or below y -1.6, but once inJump is set the held press
			// keeps this branch active in the air.
			if(transform.position.y <= -1.6 || inJump)
			{
				pressTime += Time.deltaTime;
				inJump = true;
				// Three impulses fire once each per press, timed by pressTime. The first adds 300
				// at once; at 0.08 s and 0.12 s the velocity is zeroed and 300 and then 500 are
				// added, so only a hold past 0.12 s gets the full sequence.
				if(!one)
				{
					this.rigidbody2D.AddForce(new Vector2(0, 300));
					one = true;
					Debug.Log("applied one");
				}
				if(pressTime >=0.08f && !two)
				{
					this.rigidbody2D.velocity= Vector3.zero;
					this.rigidbody2D.AddForce(new Vector2(0, 300));
					two = true;
					Debug.Log("applied two");
				}
				if(pressTime >=0.12f && !three)
				{
					this.rigidbody2D.velocity= Vector3.zero;
					this.rigidbody2D.AddForce(new Vector2(0, 500));
					three = true;
					Debug.Log("applied three");
				}
				Debug.Log("Press Time : "+pressTime);
			}
        }
        else
        {
			pressTime=0;
			inJump = false;
			// On release the body is pushed down at 7 units per second on top of physics, and its
			// y is held between -1.66 and 0.
			transform.Translate(new Vector2(0,-7)*Time.deltaTime);
			float clampY = Mathf.Clamp(transform.position.y, -1.66f, 0);
			Vector2 pos = new Vector2(transform.position.x,clampY);
			transform.position = pos;
			one = false;
			two = false;
			three = false;
        }
	}
    
    void LateUpdate()
    {
        Vector2 pos = transform.localPosition;
        // Uses timeScale rather than deltaTime, so the step is speed per frame and drops to zero
        // when time is paused.
        pos.x += Time.timeScale * speed;
        transform.position = pos;
    }
	
	public void pressing(BaseEventData eventData)
	{
        isPressing = true;
	}
	
	public void notpressing(BaseEventData eventData)
	{
        isPressing = false;
	}
	
	void OnTriggerEnter2D (Collider2D other)
    {
		if(other.gameObject.tag.Contains("hurdle"))
        {
			Debug.Log("Dead");
		}
	}
}
