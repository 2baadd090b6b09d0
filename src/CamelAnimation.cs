/*
 * Animates a 2D character by swapping its SpriteRenderer sprite on a timer. Start picks one skin's
 * run, death and jump sprites from the Inspector-assigned sets, using
 * Player.Instance.CURRENTCHARACTER, and shows that skin's idle sprite. Update then plays the death
 * frames once after PlayDead, or, while playing is set, cycles run frames near zero vertical speed
 * and shows jump sprites when rising or falling. The run and death sequences share index and time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CamelAnimation : MonoBehaviour
{
	/// <summary>
	/// These four fields hold the chosen skin's frames; only Start assigns them.
	/// </summary>
	private List<Sprite> sprites;
	private List<Sprite> dieSprites;
	private Sprite jumpUpSprite;
	private Sprite jumpDownSprite;
	public List<Sprite> originalRunSprites;
	public List<Sprite> originalDieSprites;
	public Sprite originalJumpUpSprite;
	public Sprite originalJumpDownSprite;
	public Sprite originalIdleSprite;
	public List<Sprite> blinkRunSprites;
	public List<Sprite> blinkDieSprites;
	public Sprite blinkJumpUpSprite;
	public Sprite blinkJumpDownSprite;
	public Sprite blinkIdleSprite;
	public List<Sprite> cowboyRunSprites;
	public List<Sprite> cowboyDieSprites;
	public Sprite cowboyJumpUpSprite;
	public Sprite cowboyJumpDownSprite;
	public Sprite cowboyIdleSprite;
	public List<Sprite> discoRunSprites;
	public List<Sprite> discoDieSprites;
	public Sprite discoJumpUpSprite;
	public Sprite discoJumpDownSprite;
	public Sprite discoIdleSprite;
	public List<Sprite> heroRunSprites;
	public List<Sprite> heroDieSprites;
	public Sprite heroJumpUpSprite;
	public Sprite heroJumpDownSprite;
	public Sprite heroIdleSprite;
	public List<Sprite> shirtlessRunSprites;
	public List<Sprite> shirtlessDieSprites;
	public Sprite shirtlessJumpUpSprite;
	public Sprite shirtlessJumpDownSprite;
	public Sprite shirtlessIdleSprite;
	public List<Sprite> soldierRunSprites;
	public List<Sprite> soldierDieSprites;
	public Sprite soldierJumpUpSprite;
	public Sprite soldierJumpDownSprite;
	public Sprite soldierIdleSprite;
	public List<Sprite> bossRunSprites;
	public List<Sprite> bossDieSprites;
	public Sprite bossJumpUpSprite;
	public Sprite bossJumpDownSprite;
	public Sprite bossIdleSprite;
	public List<Sprite> astronautRunSprites;
	public List<Sprite> astronautDieSprites;
	public Sprite astronautJumpUpSprite;
	public Sprite astronautJumpDownSprite;
	public Sprite astronautIdleSprite;
	/// <summary>
	/// Start clears this flag, so run and jump frames wait until other code sets it.
	/// </summary>
	public bool playing;
	/// <summary>
	/// Update checks this before playing, so the death frames play even when playing is false.
	/// </summary>
	public bool dead;
	/// <summary>
	/// Once set, Update returns at once and the last death frame stays on screen.
	/// </summary>
	private bool finished = false;
	private int index = 0;
	private SpriteRenderer renderer;
	private Rigidbody2D rigidBody2dVar;
	private float time = 0;
	/// <summary>
	/// Seconds each frame is held.
	/// </summary>
	public float changeTime;

	void Start () {
		index = 0;
		renderer = this.GetComponent<SpriteRenderer>();
		rigidBody2dVar = this.GetComponent<Rigidbody2D>();
		finished = false;
		playing = false;
		time = 0f;
		// The skin name picks matching run, death and jump sprites and the idle sprite; "rennovia"
		// uses the original set.
		string character = Player.Instance.CURRENTCHARACTER;
		if (character == "rennovia") {
			sprites = originalRunSprites;
			dieSprites = originalDieSprites;
			jumpUpSprite = originalJumpUpSprite;
			jumpDownSprite = originalJumpDownSprite;
			renderer.sprite = originalIdleSprite;
		}
		
		if (character == "blink") {
			sprites = blinkRunSprites;
			dieSprites = blinkDieSprites;
			jumpUpSprite = blinkJumpUpSprite;
			jumpDownSprite = blinkJumpDownSprite;
			renderer.sprite = blinkIdleSprite;
		}
		
		if (character == "cowboy") {
			sprites = cowboyRunSprites;
			dieSprites = cowboyDieSprites;
			jumpUpSprite = cowboyJumpUpSprite;
			jumpDownSprite = cowboyJumpDownSprite;
			renderer.sprite = cowboyIdleSprite;
		}
		
		if (character == "disco") {
			sprites = discoRunSprites;
			dieSprites = discoDieSprites;
			jumpUpSprite = discoJumpUpSprite;
			jumpDownSprite = discoJumpDownSprite;
			renderer.sprite = discoIdleSprite;
		}

		if (character == "hero") {
			sprites = heroRunSprites;
			dieSprites = heroDieSprites;
			jumpUpSprite = heroJumpUpSprite;
			jumpDownSprite = heroJumpDownSprite;
			renderer.sprite = heroIdleSprite;
		}
		
		if (character == "shirtless") {
			sprites = shirtlessRunSprites;
			dieSprites = shirtlessDieSprites;
			jumpUpSprite = shirtlessJumpUpSprite;
			jumpDownSprite = shirtlessJumpDownSprite;
			renderer.sprite = shirtlessIdleSprite;
		}
		
		if (character == "soldier") {
			sprites = soldierRunSprites;
			dieSprites = soldierDieSprites;
			jumpUpSprite = soldierJumpUpSprite;
			jumpDownSprite = soldierJumpDownSprite;
			renderer.sprite = soldierIdleSprite;
		}

		if (character == "astronaut") {
			sprites = astronautRunSprites;
			dieSprites = astronautDieSprites;
			jumpUpSprite = astronautJumpUpSprite;
			jumpDownSprite = astronautJumpDownSprite;
			renderer.sprite = astronautIdleSprite;
		}
		if (character == "boss") {
			sprites = bossRunSprites;
			dieSprites = bossDieSprites;
			jumpUpSprite = bossJumpUpSprite;
			jumpDownSprite = bossJumpDownSprite;
			renderer.sprite = bossIdleSprite;
		}
	}

	/// <summary>
	/// Restarting index and time makes the death sequence begin at its first frame, wherever the
	/// run cycle had reached.
	/// </summary>
	public void PlayDead() {
		index = 0;
		dead = true;
		time = 0f;
	}

	void Update () {
		if (finished) {
			return;
		}
		time = time + 1f * Time.deltaTime;
		if (dead) {
			// With changeTime 0.1 and four death frames, a frame is shown every 0.1 s; after the
			// fourth, index is 4, so finished is set and the timer is no longer reset.
			if (time >= changeTime) {
				renderer.sprite = dieSprites[index];
				index = index + 1;
			
				if (index >= dieSprites.Count) {
					finished = true;
				}
				else {
					time = 0f;
				}
			}
			return;
		}
		if (!playing) {
			return;
		}
		// The bounds are strict, so a vertical speed of exactly 1 or -1 matches no branch and the
		// current sprite stays.
		if (rigidBody2dVar.velocity.y < 1f && rigidBody2dVar.velocity.y > -1f) {
			if (time >= changeTime) {
				renderer.sprite = sprites[index];
				index = index + 1;
			
				if (index >= sprites.Count) {
					// With six run frames, index runs 0 to 5 and then wraps to 0.
					index = 0;
				}
				time = 0f;
			}
		} else if (rigidBody2dVar.velocity.y > 1f) {
			renderer.sprite = jumpUpSprite;
			// While airborne, time keeps growing, so on landing the first run frame can appear on
			// the very next Update.
			index = 0;
			
		} else if (rigidBody2dVar.velocity.y < -1f) {
			renderer.sprite = jumpDownSprite;
			index = 0;
			
		}
	}
}
