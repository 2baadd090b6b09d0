/*
 * Controls the player of a one-touch runner while the GameManager reports the game running. It
 * keeps horizontal speed constant and turns a held press into a variable-height jump. The game
 * ends on falling too low or touching a hurdle, and tutorial trigger zones are passed on to the
 * GameManager.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Charachter : MonoBehaviour, IEventSystemHandler {
	
	private GameManager gameManager;
	
	public GameObject startingTopPlatform;
	public GameObject tapToStart;
	private bool firstClickDone;
	
	private Rigidbody2D rigidBody2dVar;
	private Transform transform;
	
	public Transform groundCheck;
    private float groundRadius = 0.1f;
    public LayerMask ground;
    
    public bool grounded;
    private bool canJump;
	private Animator animator;
	private Vector2 vector2;
	
	
     
     private bool jumping;
     private bool canSpecialJump;
     
    public float minJumpHeight;
    public float jumpTime;
    private float jumpCounter;
    
    public float playerSpeed;
    
	private bool isPressing;
    
	
	// Use this for initialization
	void Start () 
	{
		canSpecialJump = false;
		gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
		firstClickDone = false;
		tapToStart.SetActive(true);
		rigidBody2dVar = GetComponent<Rigidbody2D>();
		transform = GetComponent<Transform>();
		audio = transform.FindChild("PlayerJumpSound").audio;
		vector2 = new Vector2(1,1);
	}
	
    private AudioSource audio;
	// Update is called once per frame
	void Update () 
	{
		if(!gameManager.gameRunning) return;
		if(transform.position.y <= -3.2f)
        {
			gameManager.GameOver("Below Deck");
			transform.FindChild("PlayerDieSound").audio.Play();
			return;
		}
		 
		if(Input.GetMouseButtonDown(0))
		{
			isPressing = true;
			audio.Play();
		}
		else if(Input.GetMouseButtonUp(0))
		{
			isPressing = false;
		}
		vector2.x = 1 * playerSpeed;
		vector2.y = rigidBody2dVar.velocity.y;
        rigidBody2dVar.velocity = vector2;
        // canJump uses grounded from the previous frame, since the overlap test runs below. While
        // the press is held on the ground the counter is reset each frame, so the jumpTime window
        // only starts counting once the ground check clears; holding through a landing starts the
        // next jump at once.
        canJump = grounded;
        if(isPressing && canJump)
        {
            jumpCounter = 0;
            jumping = true;
        }
        else if(!isPressing)
        {
             jumping = false;
        }
        grounded = Physics2D.OverlapCircle(groundCheck.position, groundRadius, ground);
        
        // Vertical speed is held at minJumpHeight for up to jumpTime seconds of the hold. With
        // jumpTime 0.25, a quick tap rises briefly, while a long hold rises at that speed for a
        // quarter second.
        if(jumping && jumpCounter < jumpTime)
        {
            jumpCounter = jumpCounter + 1 * Time.deltaTime;
            vector2.x = rigidBody2dVar.velocity.x;
            vector2.y = minJumpHeight;
            rigidBody2dVar.velocity = vector2;
		}
		if(grounded)
		{	
			jumping = false;
		}	
	}
	
	void OnTriggerEnter2D (Collider2D other)
    {
		// The gameRunning check stops a second hurdle hit after game over from ending the game
		// again. Contains matches any tag with hurdle anywhere in it.
		if(other.gameObject.tag.Contains("hurdle"))
        {
			if(gameManager.gameRunning)
			{
				gameManager.GameOver("Hit Hurdle");
				transform.FindChild("PlayerDieSound").audio.Play();	
			}
			
		}
		else if(other.gameObject.tag == "tutorial1trigger")
		{
			gameManager.Tutorial1Triggered();
		}
		else if(other.gameObject.tag == "tutorial2trigger")
		{
			gameManager.Tutorial2Triggered();
		}
	}
}
