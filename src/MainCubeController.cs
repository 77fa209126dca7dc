/*
 * Drives the player's ship along a spline track and manages the cubes stuck to its sides. Each
 * frame Update works out a speed from distance, headstart, powerup and death state, advances
 * tposition, and MoveToPosition places the ship and every stuck cube there. HandleCollission
 * queues cubes that line up with the edge of the group, and CheckPosibleSticks later attaches them
 * into stickeds, a 20-slot array indexed by lane offset + 10. UpdateCollider then resizes the
 * ship's box to cover the group. Touches shift lanes, and a blocked move hits a wall that can
 * knock off a cube of matching color. Head-on hits go through HandleFrontCollission and Kill,
 * which spend a shield, offer a video continue, or end the run with a slow-motion ramp.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Awake and Start read GameManager.instance, UpgradesManager.instance and MusicManager.instance
/// directly, so those singletons must exist before this component wakes. The inspector links used
/// without null checks (ship, spline, lightfx, hudManager, powerupEffect, gemFxGO and the
/// renderers) must also be assigned.
/// </summary>
public class MainCubeController : MonoBehaviour
{
    /// <summary>
    /// This is the ship's parameter along the spline, not a world coordinate. Kill's continue
    /// threshold (5) and the dontMove pin (5.05) are measured in these units, and queued cubes are
    /// compared against it.
    /// </summary>
    public float tposition = 2f;
    /// <summary>
    /// Update overwrites this every frame from startSpeed, so an inspector value here only seeds
    /// startSpeed in Start. In easy games speedEasy seeds it instead.
    /// </summary>
    public float speed = 0.35f;
    public float speedEasy = 0.25f;
    public float acceleration = 0.1f;
    public float accelerationEasy = 0.1f;
    private List<CubeController> checkSticks;
    /// <summary>
    /// Slot index = lane offset from the ship + 10, so offsets -10..9 fit. Only GetStick/SetStick
    /// and the unstick loops should touch it directly.
    /// </summary>
    CubeController[] stickeds = new CubeController[20];

    /// <summary>
    /// Each gem adds this many points. It starts at multiplierLevel + 1 and grows by one for every
    /// cube knocked off by a front hit or a wall, and for every hit a shield absorbs during a
    /// powerup.
    /// </summary>
    public int multiplier = 1;

    public TrackManager trackManager;
    public int lane = 0;
    public SplineManager spline;
    public Transform ship;

    public bool neverDie = false;

    public bool dontMove = false;
    public int gemsTaken = 0;
    public ShipLightFXController lightfx;
    bool exploded = false;
    bool died = false;

    public Transform[] fireFx;

    public bool upgradeHasShield = false;

    /// <summary>
    /// A countdown in seconds. While it is &gt;= 0, Update flickers the ship's renderer. While it
    /// is &gt; 0, hits on the main cube are ignored, and front hits on stuck cubes of a different
    /// color are ignored.
    /// </summary>
    public float temporaryUnvencible = 0f;
    /// <summary>
    /// A speed factor, set from the shield upgrade table once a shield is spent.
    /// </summary>
    public float upgradeShieldSpeedIncr = 1f;
    public Transform mainShipRender;
    public Transform shieldShipRender;

    public GameObject gemFxGO;
	public float upgradeGemsQ = 1f;
    public AudioClip[] gemSound;
    public AudioClip loseFx;
    public AudioClip unstickFx;

    /// <summary>
    /// A flash intensity from 1 down to 0. Update fades it at 5 per second, so a gem flash lasts
    /// about 0.2 s.
    /// </summary>
    float gemFx = 0f;
    Color gemFxColor;

    public HudManager hudManager;
    /// <summary>
    /// A countdown in seconds to the next automatic hi-res shot. Start resets it to 1–3 s, and each
    /// shot rearms it to 3–30 s.
    /// </summary>
    float timeToScreenshot = 10f;
    int screenshotsTaken = 0;

    FyberController fyberController;

    /// <summary>
    /// Cleared on the first Kill that gets past the shield. After that, a video continue is offered
    /// only half the time.
    /// </summary>
    bool firstDeath = true;

    public bool isTutorial = false;

    public Transform powerupEffect = null;


    public bool powerupActive = false;
    /// <summary>
    /// Headstart length, measured in hundredths of tposition, because Update subtracts deltaTime *
    /// speed * 100 each frame.
    /// </summary>
    public float headstartRemaining = 0f;

    /// <summary>
    /// The base speed after the easy-mode swap. Update rebuilds speed from it each frame, so
    /// changes to speed alone do not last.
    /// </summary>
    float startSpeed;
    private void Awake()
    {
        // HWInfo.score clamped to 0..10 and scaled by 1000 gives a shader LOD cap from 0 to 10000.
        // For example, a score of 3.5 caps shaders at LOD 3500.
        Shader.globalMaximumLOD = (int)(Mathf.Clamp(HWInfo.score, 0f, 10f) * 1000);

        // This runs in Awake, so the starting position is in place before Start and the first
        // Update. Values of 2 or less keep the default of 2.
        if (GameManager.instance.startAtPosition > 2f)
        {
            tposition = GameManager.instance.startAtPosition;
        }
	}

	void Start()
    {
        fyberController = FindObjectOfType(typeof(FyberController)) as FyberController;

        // The swap must happen before startSpeed is captured below, or easy games would keep the
        // normal base speed.
        if (GameManager.instance.currentGameIsEasy)
        {
            speed = speedEasy;
            acceleration = accelerationEasy;
        }

        startSpeed = speed;

        // A shield level of 1 or more grants one shield hit.
        upgradeHasShield = (UpgradesManager.instance.shieldLevel > 0);
        if (UpgradesManager.instance.gemLevel > 0)
		{
            // Upgrade levels are 1-based and the table is 0-based, so level 1 reads entry 0.
            upgradeGemsQ = UpgradesManager.instance.gemUpgrades[UpgradesManager.instance.gemLevel-1].value;
		}

        // The tutorial always grants a shield, even with no shield upgrade. UseShield returns
        // before indexing the shield table in tutorial mode, which keeps a level of 0 from being
        // used there.
        if(isTutorial)
        {
            upgradeHasShield = true;

            if (MusicManager.sfxEnabled)
                GetComponent<AudioSource>().Play();
        }

        // During a powerup, powerupEffect is the visible shell, so the shield mesh stays hidden.
        if (powerupActive)
            shieldShipRender.GetComponent<Renderer>().enabled = false;
        else
            shieldShipRender.GetComponent<Renderer>().enabled = upgradeHasShield;

        // The base color is cached so the gem flash can scale it each frame without compounding.
        gemFxColor = gemFxGO.GetComponent<Renderer>().material.color;

        multiplier = UpgradesManager.instance.multiplierLevel+1;

        // The first automatic shot comes 1–3 s into the run.
        timeToScreenshot = UnityEngine.Random.Range(1f, 3f);

        checkSticks = new List<CubeController>();

        // headstartUpgrades is 1-based by level, like gemUpgrades. Level 0 means no headstart.
        if (UpgradesManager.instance.headstartLevel > 0)
        {
            headstartRemaining = UpgradesManager.instance.headstartUpgrades[UpgradesManager.instance.headstartLevel-1].value;
        }
        else
            headstartRemaining = 0f;

        if (headstartRemaining>0f)
        {
            // The powerup effect takes the shield material's color while the headstart runs. The
            // red color is used only for picked-up powerups.
            Color color = shieldShipRender.GetComponent<Renderer>().sharedMaterial.color;
            powerupEffect.gameObject.SetActive(true);
            powerupEffect.GetComponent<Renderer>().material.color = color;

        }
    }

    void Update()
    {
        if (!dontMove)
        {
            // Speed grows linearly with distance. For example, startSpeed 0.35, tposition 10,
            // acceleration 0.1 gives 0.35 + 0.35*10*0.1*0.1 = 0.385, before the shield factor.
            this.speed = (this.startSpeed + this.startSpeed * this.tposition * 0.1f * this.acceleration) * this.upgradeShieldSpeedIncr;
            
            if(this.powerupActive)
                this.speed *= 1.5f;

            if (this.headstartRemaining > 0f)
            {
                // A headstart triples the distance term and then the whole result. With the
                // numbers above: (0.35 + 0.105) * 3 = 1.365. This replaces the powerup's 1.5x
                // rather than stacking with it.
                this.speed = (this.startSpeed + this.startSpeed * this.tposition * 0.1f * 3f * this.acceleration) * this.upgradeShieldSpeedIncr;
                this.speed *= 3f;
            }
            
            // After death the ship keeps drifting at a fixed 0.3 so the camera and wreck still
            // move.
            if (this.died)
            {
                this.speed = 0.3f;
            }
            
            this.tposition += Time.deltaTime * this.speed;
        }
        else
        {
            // A frozen ship is pinned at 5.05 every frame, so any earlier progress is discarded.
            this.tposition = 5.05f;
        }

        MoveToPosition(tposition);

        // The >= 0 test lets the frame that crosses below zero run the restore branch once. After
        // that the value stays negative and the block is skipped.
        if (temporaryUnvencible >= 0f)
        {
            temporaryUnvencible -= Time.deltaTime;
            // The renderer toggles every frame, so the blink rate follows the frame rate.
            mainShipRender.gameObject.GetComponent<Renderer>().enabled = !mainShipRender.gameObject.GetComponent<Renderer>().enabled;
            if (temporaryUnvencible < 0f)
            {
                // Clearing the light target here ends the crash link set by the hit that caused
                // the invincibility.
                lightfx.collidingWith = null;
                mainShipRender.gameObject.GetComponent<Renderer>().enabled = true;
            }
        }

        if (headstartRemaining > 0f)
        {
            // Uses the speed just computed, so a headstart lasts a fixed track distance rather
            // than a fixed time.
            headstartRemaining -= Time.deltaTime * speed * 100f;
            // If a powerup is active when the headstart runs out, the effect is left on for the
            // powerup coroutine to switch off. The headstart closing sequence is then skipped
            // entirely.
            if (headstartRemaining <= 0f && !powerupActive)
            {
                powerupEffect.gameObject.SetActive(false);

                FinalizeHeadstart();
            }
        }

        //GROW AND SHRINK GEM GREEN FX
        if (gemFx > 0f) {
			gemFx -= Time.deltaTime * 5f;
			if(!gemFxGO.activeSelf)
				gemFxGO.SetActive(true);

			// Scaling the cached color by gemFx fades it toward black as the flash decays.
			Color c = gemFxColor * gemFx;
			gemFxGO.GetComponent<Renderer>().material.color = c;
            
        }
		
		// Clamps the overshoot to 0 and hides the flash object until the next gem.
		if (gemFx < 0f) {
			gemFx = 0f;
			gemFxGO.SetActive (false);
		}

		// Movement and effects above keep running after an explosion, but sticking, input,
		// screenshots and the powerup flicker below stop.
		if (exploded)
			return;

        CheckPosibleSticks();

        CheckInput();


        // At most two automatic shots per run, none in the tutorial.
        if(screenshotsTaken<2 && !isTutorial)
        {
            timeToScreenshot -= Time.deltaTime;
            // The timer keeps counting through invincibility or death, so the shot fires on the
            // first eligible frame afterwards.
            if (timeToScreenshot <= 0f && temporaryUnvencible <= 0 && !died)
            {
                screenshotsTaken++;
                ScreenshotCamera.instance.TakeHiResShot();
                timeToScreenshot = UnityEngine.Random.Range(3f, 30f);
            }
        }


        if (powerupActive || headstartRemaining > 0f)
        {
            // A new random extrusion each frame makes the powerup shell shimmer.
            powerupEffect.GetComponent<Renderer>().material.SetFloat("_Extrussion", UnityEngine.Random.Range(0.1f, 0.2f));
        }
    }



    private void FixedUpdate()
    {
        
    }

    bool gamePaused { get { return hudManager.gamePaused; } }

    /// <summary>
    /// Snaps the root to the spline and eases only the ship's x toward its lane. Stuck cubes copy
    /// the same pose.
    /// </summary>
    void MoveToPosition(float position)
    {
        Vector3 pos = spline.GetPositionAtTime(position);
        Quaternion rot = spline.GetRotationAtTime(position);

        // The first call records 1 instead of the distance from the object's pre-spline position,
        // which keeps that jump out of the meter count.
        if (metersRan == 0f)
        {
            metersRan = 1f;
        }
        else
        {
            metersRan += Vector3.Distance(pos, transform.position);
        }

        transform.position = pos;
        transform.rotation = rot;

        Vector3 vetNew = ship.localPosition;
        // The lerp factor is deltaTime * 20, so at 60 fps the ship covers about a third of the
        // remaining lane gap each frame.
        vetNew.x = Mathf.Lerp(vetNew.x, this.lane, Time.deltaTime * 20f);
        ship.localPosition = vetNew;

        for (int i = 0; i < stickeds.Length; i++)
        {
            CubeController o = stickeds[i];
            if (o != null)
            {
                o.transform.position = pos;
                o.transform.rotation = rot;

                Vector3 cubeOffset = new Vector3(0f, 0f, 0f);
                // Slot i sits at offset i - 10, so its x is the cube's absolute lane. It uses lane
                // directly and snaps to the target, while the ship eases toward it. For example,
                // slot 12 with lane -1 gives x = 1.
                cubeOffset.x = (i - 10) + this.lane;
                o.cubeMesh.localPosition = cubeOffset;
            }
        }
    }

    private float metersRan = 0f;
    /// <summary>
    /// These are world-space units accumulated along the spline. Kill stores them as the best
    /// score.
    /// </summary>
    public float GetMetersRan()
    {
        return metersRan;
    }

    #region compresion psski

    /// <summary>
    /// Takes a lane offset from the ship. Valid offsets are -10..9, and anything else is outside
    /// the array.
    /// </summary>
    CubeController GetStick(int i)
    {
        return stickeds[i + 10];
    }

    [HideInInspector]
    public bool everMovedLeft = false;
    [HideInInspector]
    public bool everMovedRight = false;
    [HideInInspector]
    public bool everGotAEvdetraStuck = false;

    /// <summary>
    /// everGotAEvdetraStuck is set on every call, including the null writes made by the wall hits.
    /// </summary>
    void SetStick(int i, CubeController st)
    {
        stickeds[i + 10] = st;
        everGotAEvdetraStuck = true;
    }

    float prevdpad=0;
    float prevdpad2 = 0;

    /// <summary>
    /// Handles at most one lane step per frame, taken from a new touch only.
    /// </summary>
    void CheckInput()
    {
        if (exploded) return;

        if (gamePaused) return;      

        bool left = false;
        bool right = false;


        // Only the first touch in its Began phase counts, so holding a finger does not repeat
        // moves.
        if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)
        {
            var touch = Input.touches[0];
            // Touch y is measured from the bottom of the screen, so touches in the top quarter are
            // ignored.
            if (touch.position.y < Screen.height * 0.75f)
            {
                // Screen.width / 2 is integer division. A touch exactly on that x moves neither
                // way.
                if (touch.position.x < Screen.width / 2)
                {
                    left = true;
                }
                else if (touch.position.x > Screen.width / 2)
                {
                    right = true;
                }
            }


        }


        if (left)
        {
            if (CanMoveLeft())
            {
                lane--;
                everMovedLeft = true;
            }
            else
            {
                // The blocked move is not lost. It becomes a wall hit, which may knock the
                // wall-side cube off and then shift the ship.
                HitLeftWall();
            }
        }

        if (right)
        {
            if (CanMoveRight())
            {
                lane++;
                everMovedRight = true;
            }
            else
            {
                HitRightWall();
            }
        }
    }

    /// <summary>
    /// Lanes run from -3 to 3. A cube already stuck at absolute lane -3 (offset -3 - lane) would be
    /// pushed into the wall, so it blocks the move. For example, lane 1 checks offset -4.
    /// </summary>
    bool CanMoveLeft()
    {
        if (lane == -3)
            return false;

        return (GetStick(-3 - lane) == null);
    }

    /// <summary>
    /// Mirrors CanMoveLeft. For example, lane -1 checks offset 4, which is absolute lane 3.
    /// </summary>
    bool CanMoveRight()
    {
        if (lane == 3)
            return false;

        return (GetStick(3 - lane) == null);
    }

    #endregion


    [HideInInspector]
    public bool everCollectedAGem = false;

    /// <summary>
    /// Cube and gem colliders sit on child objects, so their controllers are looked up on the
    /// parent. Colliders without a parent are ignored.
    /// </summary>
    public void OnTriggerEnter(Collider other)
    {
        if (other == null)
            return;

        if (other.transform.parent == null)
            return;

        GameObject otherObj = other.transform.parent.gameObject;

        CubeController withCube = otherObj.GetComponent<CubeController>();

        if (withCube != null)
        {
            HandleCollission(withCube);
        }

        GemController gem = otherObj.GetComponent<GemController>();
        if (gem != null)
        {
            // diff 0 means the ship itself caught the gem. Any other diff can only be collected by
            // a cube stuck in that lane.
            int diff = gem.lane - lane;
            if (diff == 0)
            {
                gem.Taken();
                gemFx = 1f;
                // Each gem is worth the current multiplier.
                gemsTaken += 1 * multiplier;
                if (MusicManager.sfxEnabled)
                    GetComponent<AudioSource>().PlayOneShot(gemSound[UnityEngine.Random.Range(0, gemSound.Length)]);

                everCollectedAGem = true;
            }
            else
            {
                // Reads slot diff + 10, so gems more than 10 lanes to the left would fall outside
                // the array. Lanes -3..3 keep diff within -6..6.
                CubeController cc = GetStick(diff);

                if (cc != null)
                {
                    gem.Taken();
                    cc.GemTaken();

                    gemsTaken += 1 * multiplier;
                    if (MusicManager.sfxEnabled)
                        GetComponent<AudioSource>().PlayOneShot(gemSound[UnityEngine.Random.Range(0, gemSound.Length)]);
                    everCollectedAGem = true;
                }

            }
        }
    }

    #region collissionHandling

    /// <summary>
    /// Routes a touching cube by its lane offset: same lane is a head-on crash, an occupied offset
    /// is a front hit on a stuck cube, and an edge-adjacent offset is a sticking candidate.
    /// </summary>
    void HandleCollission(CubeController withCube)
    {
        if (neverDie)
            return;

        int diff = withCube.lane - lane;

        if (diff == 0)
        {
            // Invincibility blocks only same-lane crashes here. Front hits check it themselves.
            if (temporaryUnvencible > 0f)
                return;
            HandleFrontCollissionWithMainCube(withCube);
        }
        else
        {
            CubeController cc = GetStick(diff);

            if (cc != null)
            {
                HandleFrontCollission(withCube);
            }
            else
            {
                // A cube qualifies when it sits right next to the ship or next to the outermost
                // stuck cube on its side. For example, with offsets 1 and 2 filled, a cube at
                // offset 3 qualifies but one at 4 does not.
                if (diff == 1 || (diff > 0 && GetStick(diff - 1) != null))
                {
                    // Only cubes level with or ahead of the ship are queued. They stick later,
                    // once the ship catches up.
                    if (withCube.tposition >= this.tposition)
                    {
                        checkSticks.Add(withCube);
                    }

                }
                else if (diff == -1 || (diff < 0 && GetStick(diff + 1) != null))
                {
                    if (withCube.tposition >= this.tposition)
                    {
                        checkSticks.Add(withCube);
                    }
                }

            }
        }
    }

    /// <summary>
    /// Processes at most one queued cube per frame.
    /// </summary>
    void CheckPosibleSticks()
    {
        foreach (CubeController cc in checkSticks)
        {
            // A cube is due once the ship is within 0.014 of its position.
            if ((cc.tposition - 0.014f) <= this.tposition)
            {
                //fem-ho a comprovar
                int diff = cc.lane - lane;

                CubeController ccs = GetStick(diff);
                // The lane is already taken, so the cube is dropped without sticking.
                if (ccs != null)
                {
                    //no s'ha de sticker, perque ja existeix un
                }
                else if (diff == 1 || (diff > 0 && GetStick(diff - 1) != null))
                {
                    // The tutorial allows only one stuck cube at a time.
                    if (isTutorial && CountStickedShips()>0)
                    {

                    }
                    else
                        Stick(cc);
                }
                else if (diff == -1 || (diff < 0 && GetStick(diff + 1) != null))
                {
                    if (isTutorial && CountStickedShips() > 0)
                    {

                    }
                    else
                        Stick(cc);
                }


                // Removing during foreach is only possible because the method returns right after.
                // Continuing the loop would make the enumerator throw.
                checkSticks.Remove(cc);
                return;
            }

        }
    }

    /// <summary>
    /// Counts all 20 slots, offsets -10..9.
    /// </summary>
    int CountStickedShips()
    {
        int t = 0;
        for(int i = -10; i < 10; i++)
        {
            if (GetStick(i) != null)
            {
                t++;
            }
        }
        return t;
    }

    /// <summary>
    /// Puts the cube in its offset slot, turns off its own collider so the ship's box covers it,
    /// and widens that box.
    /// </summary>
    public void Stick(CubeController otherCube)
    {
        if (this.powerupActive)
            return;

        // Only tutorial levels 1 and 5 allow sticking.
        if (isTutorial)
        {
            int lvl = TutorialManager.currentLevel;
            if (lvl != 1 && lvl != 5)
                return;
        }

        // Cubes already set to explode never attach.
        if (otherCube.setToExplode)
            return;

        int diff = otherCube.lane - lane;

        SetStick(diff, otherCube);
        otherCube.DisableCollider();
        otherCube.isSticked = true;

        UpdateCollider();
    }

    /// <summary>
    /// Links both light effects to each other for the crash glow, explodes the other cube, and
    /// starts Kill, which may still be absorbed by a shield.
    /// </summary>
    void HandleFrontCollissionWithMainCube(CubeController otherCube)
    {
        lightfx.collidingWith = otherCube.cubeMesh.transform;
        otherCube.lightfx.collidingWith = ship.transform;
        otherCube.lightfx.backCollide = true;
        StartCoroutine(Kill());
        otherCube.Explode();

    }

    /// <summary>
    /// otherCube is the incoming cube, and withCube is the stuck cube in its lane. The stuck cube
    /// and every cube beyond it are knocked off.
    /// </summary>
    void HandleFrontCollission(CubeController otherCube)
    {
        if (otherCube.isSticked)
            return;

        if (otherCube.setToExplode)
            return;

        int diff = otherCube.lane - lane;
        CubeController withCube = GetStick(diff);

        // While invincible, only same-color hits go through, and those still knock cubes off.
        if (temporaryUnvencible > 0 && otherCube.colorIndex != withCube.colorIndex)
        {
            return;
        }

        otherCube.lightfx.collidingWith = withCube.cubeMesh.transform;
        otherCube.lightfx.backCollide = true;

        // In the tutorial or a powerup, a different-color hit kills the ship (or spends a shield)
        // without knocking any cubes off. The return skips the unstick block.
        if (isTutorial || powerupActive)
        {
            if(otherCube.colorIndex == withCube.colorIndex)
            {
                withCube.lightfx.collidingWith = otherCube.cubeMesh.transform;
                withCube.Explode();
                otherCube.Explode();
            }
            else
            {
                lightfx.collidingWith = otherCube.cubeMesh.transform;
                StartCoroutine(Kill());
                otherCube.Explode();
                return;
            }

        }
        else
        {
            // In normal play, both cubes explode whatever their colors. A color mismatch costs the
            // ship only after the unstick below.
            withCube.lightfx.collidingWith = otherCube.cubeMesh.transform;
            withCube.Explode();
            otherCube.Explode();
        }

        {
            bool differentColor = (otherCube.colorIndex != withCube.colorIndex);
            // Array index of the hit slot. Adding diff again only tells which side it is on: a
            // negative diff walks toward index 0, a positive one toward 19. diff is never 0 here.
            int stickerToUnstick = diff + 10;
            int afterdiff = stickerToUnstick + diff;
            int offset = 1;

            if (afterdiff < stickerToUnstick)
                offset = -1;

            // The released cube keeps the ship's speed and position, so it falls away from where
            // it was.
            withCube.speed = this.speed;
            withCube.isSticked = false;
            withCube.tposition = this.tposition;

            // Walks outward from the hit slot to the end of the array. For example, diff 2 clears
            // indexes 12..19. The hit cube itself is included, so knocking off two cubes adds 2 to
            // the multiplier.
            while (stickerToUnstick >= 0 && stickerToUnstick < stickeds.Length)
            {
                if (stickeds[stickerToUnstick] != null)
                {
                    multiplier += 1;
                    hudManager.MultiplierIncreased();
                    // Knocked-off capsules fall away from the ship's position.
                    stickeds[stickerToUnstick].isSticked = false;
                    stickeds[stickerToUnstick].tposition = this.tposition;
                }
                stickeds[stickerToUnstick] = null;
                stickerToUnstick += offset;
                everUnstickWithEvdetra = true;
            }


            // The box shrinks to the remaining cubes.
            UpdateCollider();
            withCube.PlayUnstickSnd();

            if (differentColor)
            {
                lightfx.collidingWith = otherCube.cubeMesh.transform;
                // The ship is hit after its cubes have been released.
                StartCoroutine(Kill());
            }
        }

    }
    #endregion



    #region power

    public void PowerPickedUp()
    {
        StartCoroutine(PowerPickedUp_cr());
    }

    public void FinalizeHeadstart()
    {
        StartCoroutine(FinalizeHeadstart_cr());
    }

    /// <summary>
    /// Plays the closing effects when a headstart ends: camera widen and shake, power music
    /// fade-out, two knock sounds two frames apart, and a screen fade.
    /// </summary>
    IEnumerator FinalizeHeadstart_cr()
    {
        CameraFollower mCam = Camera.main.GetComponent<CameraFollower>();
        mCam.Widen();

        mCam.Shake(0.2f);
        mCam.Shake(0.2f);
        MusicManager.instance.powerMusic.FadeOutSlowDown(0.1f);

        if (MusicManager.sfxEnabled)
            GetComponent<AudioSource>().PlayOneShot(unstickFx);

        yield return 0;
        yield return 0;

        if (MusicManager.sfxEnabled)
            GetComponent<AudioSource>().PlayOneShot(unstickFx);

        lightfx.AnimateSmallExplossion();

        ScreenFxAdd.FadeOut();
        yield return new WaitForSeconds(0.05f);

        mCam.UnWiden();
    }

    

    /// <summary>
    /// Runs a powerup for 10 seconds of scaled time: red shell, 1.5x speed, every stuck cube
    /// released, and each hit absorbed by the shield path.
    /// </summary>
    IEnumerator PowerPickedUp_cr()
    {
        // A dead ship cannot take a powerup.
        if (died)
            yield break;

        CameraFollower mCam = Camera.main.GetComponent<CameraFollower>();
        mCam.Widen();

        mCam.Shake(0.2f);
        mCam.Shake(0.2f);

        if (MusicManager.sfxEnabled)
            GetComponent<AudioSource>().PlayOneShot(unstickFx);

        yield return 0;
        yield return 0;

        if (MusicManager.sfxEnabled)
            GetComponent<AudioSource>().PlayOneShot(unstickFx);

        // Power music starts at the main track's sample position modulo its own length, so it
        // joins in time with the main music.
        int powerMusicPos = MusicManager.instance.mainMusic.GetComponent<AudioSource>().timeSamples;
        powerMusicPos = powerMusicPos % MusicManager.instance.powerMusic.GetComponent<AudioSource>().clip.samples;
        MusicManager.instance.powerMusic.GetComponent<AudioSource>().timeSamples = powerMusicPos;

        MusicManager.instance.powerMusic.FadeInContinue(0.1f);

        lightfx.AnimateSmallExplossion();

        Color color = new Color(1f, 0f, 0f);
        ScreenFxAdd.FadeIn(color);


        // The shield flag is forced on so Kill goes to UseShield during the powerup. The previous
        // value is restored at the end.
        bool hadShield = upgradeHasShield;

        // Zero rather than negative, so Update's restore branch runs on the next frame and shows
        // the ship.
        temporaryUnvencible = 0f;
        upgradeHasShield = true;
        
        powerupEffect.gameObject.SetActive(true);
        powerupEffect.GetComponent<Renderer>().material.color = color;

        this.powerupActive = true;

        // The released cubes stop dead and are left at the ship's position. The ship's box is not
        // resized here.
        for (int i = 0; i < stickeds.Length; i++)
        {
            CubeController cc = stickeds[i];
            if (cc != null)
            {
                cc.speed = 0f;
                stickeds[i]= null;
                cc.isSticked = false;
                cc.tposition = this.tposition;
            }
        }

        yield return new WaitForSeconds(0.05f);

        mCam.UnWiden();

        // WaitForSeconds uses scaled time, so slow motion stretches the powerup.
        yield return new WaitForSeconds(10f);

        mCam = Camera.main.GetComponent<CameraFollower>();
        mCam.Widen();

        mCam.Shake(0.2f);
        mCam.Shake(0.2f);
        MusicManager.instance.powerMusic.FadeOutSlowDown(0.1f);

        if (MusicManager.sfxEnabled)
            GetComponent<AudioSource>().PlayOneShot(unstickFx);

        yield return 0;
        yield return 0;

        if (MusicManager.sfxEnabled)
            GetComponent<AudioSource>().PlayOneShot(unstickFx);

        lightfx.AnimateSmallExplossion();

        powerupEffect.gameObject.SetActive(false);

        this.powerupActive = false;
        // Two seconds of invincibility cover the switch back to normal collisions.
        temporaryUnvencible = 2f;
        upgradeHasShield = hadShield;
        ScreenFxAdd.FadeOut();

        yield return new WaitForSeconds(0.05f);

        mCam.UnWiden();
    }
    #endregion

    #region gameover

    /// <summary>
    /// Ends the run unless a shield or a video continue takes over. Every crash path starts it as a
    /// coroutine. Passing noContinue true skips the continue offer.
    /// </summary>
    public IEnumerator Kill(bool noContinue = false)
    {
        if (upgradeHasShield)
        {
            StartCoroutine(UseShield());
            yield break;
        }

        // A continue is offered only past tposition 5, and after the first death only half the
        // time.
        bool isVideoLoaded = fyberController.IsVideoAvailable();
        if (isVideoLoaded)
        {
            if (this.tposition < 5f)
                isVideoLoaded = false;

            else if (!firstDeath && UnityEngine.Random.value < 0.5f)
                isVideoLoaded = false;
        }


        // Cleared here even when no video is available, so the 50% rule applies from the second
        // death on.
        firstDeath = false;

        if (isVideoLoaded && !powerupActive && !isTutorial && !noContinue)//OFFER CONTINUE
        {
            StartCoroutine(OfferContinue());
            yield break;
        }


        // Kill can be started more than once in a crash, and only the first one past this point
        // runs the death sequence.
        if (died)
            yield break;

        for (int i = 0; i < stickeds.Length; i++)
        {
            CubeController cc = stickeds[i];
            if (cc != null)
            {
                cc.speed = 0.5f * cc.speed;
                // Cubes that crashed, meaning their light effect has a target, stay attached to
                // the wreck. All others are released at half their speed.
                bool thisCrashed = (cc.lightfx.collidingWith != null);
                if (!thisCrashed)
                {
                    stickeds[i] = null;
                    cc.isSticked = false;
                    cc.tposition = this.tposition;
                }
                
            }
        }

        everCrashedAEvdetra = true;

        // Update switches to the fixed 0.3 drift speed from the next frame on.
        died = true;


        // The best score is meters run, truncated to an int and stored only when it is higher.
        if (PlayerPrefs.GetInt("BEST-SCORE", 0) < (int)GetMetersRan())
        {
            PlayerPrefs.SetInt("BEST-SCORE", (int)GetMetersRan());
        }
            
            

        CameraFollower mCam = Camera.main.GetComponent<CameraFollower>();
        mCam.Widen();

        mCam.Shake(0.2f);
        if (!isTutorial)
        {
            CityMapManager cmm = FindObjectOfType(typeof(CityMapManager)) as CityMapManager;
            cmm.DestroyOnDie();
        }

        Explode();

        // One frame passes before saving progress and showing the lose screen.
        yield return 0;

        // Daily games save how far the run got, keyed by the current seed id.
        if (GameManager.instance.currentGameIsDaily)
            GameManager.instance.SaveProgress(PRandom.GetCurrentSeedId(), tposition);

        hudManager.Lose();

        yield return new WaitForSeconds(0.02f);

        // Slow motion eases from 0.07 up to 0.2. The waits are in scaled time, so 0.05 s at scale
        // 0.07 lasts about 0.7 s of real time. The run ends with the time scale left at 0.2.
        Time.timeScale = 0.07f;

        yield return new WaitForSeconds(0.05f);

        foreach (Transform tr in fireFx)
            Destroy(tr.gameObject);

        Time.timeScale = 0.1f;

        yield return new WaitForSeconds(0.02f);

        Time.timeScale = 0.15f;

        yield return new WaitForSeconds(0.02f);

        Time.timeScale = 0.2f;

        yield return new WaitForSeconds(0.1f);
    }



    /// <summary>
    /// Spends or applies a shield hit. During a powerup it only shakes the camera and adds to the
    /// multiplier. The tutorial gives 1 s of invincibility and keeps the shield. Otherwise the
    /// shield is used up for 2 s of invincibility.
    /// </summary>
    IEnumerator UseShield()
    {
        if (this.powerupActive)
        {
            CameraFollower cam = Camera.main.GetComponent<CameraFollower>();
            cam.Shake(0.3f);
            multiplier += 1;
            hudManager.MultiplierIncreased();
        }
        else if (isTutorial)
        {
            temporaryUnvencible = 1f;
        }
        else
        {
            temporaryUnvencible = 2f;
            upgradeHasShield = false;
            shieldShipRender.GetComponent<Renderer>().enabled = false;
        }
       

        CameraFollower mCam = null;
        // The camera is widened only outside the tutorial and powerup. Those modes return before
        // UnWiden, so mCam is never used while null.
        if (!isTutorial && !powerupActive)
        {
            mCam = Camera.main.GetComponent<CameraFollower>();
            mCam.Widen();

            mCam.Shake(0.2f);
        }

        
        if (MusicManager.sfxEnabled)
            GetComponent<AudioSource>().PlayOneShot(unstickFx);

        // During a powerup only a single knock sound plays.
        if (!powerupActive)
        {
            yield return 0;
            yield return 0;

            if (MusicManager.sfxEnabled)
                GetComponent<AudioSource>().PlayOneShot(unstickFx);

            yield return 0;
            yield return 0;

            if (MusicManager.sfxEnabled)
                GetComponent<AudioSource>().PlayOneShot(unstickFx);
        }

        if (isTutorial || powerupActive)
            yield break;
        yield return new WaitForSeconds(0.05f);

        mCam.UnWiden();

        // Reached only outside the tutorial and powerup, where the shield flag comes from an owned
        // shield level of at least 1. This keeps the index from being -1.
        upgradeShieldSpeedIncr = UpgradesManager.instance.shieldUpgrades[UpgradesManager.instance.shieldLevel - 1].value;

        // Drops to slow motion after the shield hit and ramps back in the loop below.
        Time.timeScale = 0.1f;

        while (Time.timeScale < 1f)
        {
            // deltaTime is already scaled, so dividing by timeScale approximates real time. Scale
            // climbs about 0.25 per real second, from 0.1 to 1 in roughly 3.6 s; paused (0), it waits.
            if (Time.timeScale > 0f)
                Time.timeScale += Time.deltaTime / Time.timeScale * 0.25f;
            yield return 0;
        }
        Time.timeScale = 1f;

        yield return 0;
    }
    /// <summary>
    /// Plays the crash feedback without dying, then shows the continue menu. Kill starts it only
    /// outside the tutorial and powerup, so mCam is always set when UnWiden runs.
    /// </summary>
    IEnumerator OfferContinue()
    {
        CameraFollower mCam = null;
        if (!isTutorial && !powerupActive)
        {
            mCam = Camera.main.GetComponent<CameraFollower>();
            mCam.Widen();

            mCam.Shake(0.2f);
        }

        if (MusicManager.sfxEnabled)
            GetComponent<AudioSource>().PlayOneShot(unstickFx);

        yield return 0;
        yield return 0;

        if (MusicManager.sfxEnabled)
            GetComponent<AudioSource>().PlayOneShot(unstickFx);


        yield return 0;
        yield return 0;

        if (MusicManager.sfxEnabled)
            GetComponent<AudioSource>().PlayOneShot(unstickFx);

        // The pause gets shorter as the ship speeds up. For example, speed 0.5 with speedEasy 0.25
        // waits 0.025 s.
        yield return new WaitForSeconds(0.05f / (speed / speedEasy));


        mCam.UnWiden();

        hudManager.ShowContinueMenu();
        yield return 0;
    }


    public void VideoWatched()
    {
        StartCoroutine(VideoWatched_cr());
    }

    /// <summary>
    /// After a watched video, gives 2 s of invincibility, removes any shield, and ramps time back
    /// from 0.1 to 1 like UseShield, but without the speed increase.
    /// </summary>
    IEnumerator VideoWatched_cr()
    {
        temporaryUnvencible = 2f;
        upgradeHasShield = false;
        shieldShipRender.GetComponent<Renderer>().enabled = false;

        CameraFollower mCam = null;
        if (!isTutorial && !powerupActive)
        {
            mCam = Camera.main.GetComponent<CameraFollower>();
            mCam.Widen();

            mCam.Shake(0.2f);
        }

        yield return new WaitForSeconds(0.05f);

        mCam.UnWiden();

        Time.timeScale = 0.1f;

        while (Time.timeScale < 1f)
        {
            if (Time.timeScale > 0f)
                Time.timeScale += Time.deltaTime / Time.timeScale * 0.25f;
            yield return 0;
        }
        Time.timeScale = 1f;

        yield return 0;
    }

    #endregion

    #region things


    /// <summary>
    /// Marks the ship exploded, which stops input and sticking in Update. It also removes the
    /// ship's box so no further triggers arrive, and plays the lose sound.
    /// </summary>
    public void Explode()
    {
        exploded = true;
        BoxCollider coll = ship.GetComponent<BoxCollider>();
        if (coll != null)
            GameObject.Destroy(coll);

        if (MusicManager.sfxEnabled)
            GetComponent<AudioSource>().PlayOneShot(loseFx);
    }

    /// <summary>
    /// Adds a mesh collider to every RailShaper found in the scene.
    /// </summary>
    void MakeTrackCollider()
    {
        RailShaper[] shapers = FindObjectsOfType(typeof(RailShaper)) as RailShaper[];
        foreach (RailShaper rs in shapers)
        {
            rs.gameObject.AddComponent<MeshCollider>();
        }


    }

    /// <summary>
    /// Fits the ship's box over the ship and its stuck cubes. mostLeft and mostRight start at 0, so
    /// the ship's own lane is always covered.
    /// </summary>
    public void UpdateCollider()
    {
        BoxCollider bc = ship.GetComponent<BoxCollider>();

        int mostLeft = 0;
        int mostRight = 0;
        // Scans offsets -9..9. Slot offset -10 is not included.
        for (int i = -9; i < 10; i++)
        {
            if (GetStick(i) != null)
            {
                if (i < mostLeft)
                    mostLeft = i;

                if (i > mostRight)
                    mostRight = i;
            }
        }

        // Lane span plus 2. For example, cubes at offsets -1 and 2 give width 5 and center 0.5,
        // and with no cubes the box is 2 wide and centered.
        float width = mostRight - mostLeft + 2;
        float c = (mostRight + mostLeft) * 0.5f;

        bc.size = new Vector3(width, 0.5f, 1.6f);
        bc.center = new Vector3(c, 0f, 0.35f);
    }

    #endregion

    #region wallhits

    /// <summary>
    /// Runs when a left move is blocked. If the wall-side cube matches the wall's color, it is
    /// knocked off into lane -4 and the whole group shifts left one lane.
    /// </summary>
    void HitLeftWall()
    {
        // diff 0 means the ship itself is at the wall, and nothing happens.
        int diff = -3 - lane;

        if (diff == 0)
            return;

        int wallColor = GetLeftWallColor(tposition);
        // CanMoveLeft returned false with lane not -3, so this slot holds a cube.
        CubeController withCube = GetStick(-3 - lane);


        // A color mismatch leaves the move blocked and the cube in place.
        if (withCube.colorIndex == wallColor)
        {

            SetStick(diff, null);
            UpdateCollider();
            withCube.isSticked = false;
            withCube.tposition = this.tposition;
            withCube.speed = this.speed;
            withCube.lane = -4;
            withCube.Explode();
            withCube.CollideWithWall();

            // With the wall-side slot cleared, the ship can now take the step the player asked
            // for.
            lane -= 1;

            withCube.PlayUnstickSnd();
            multiplier++;
            hudManager.MultiplierIncreased();
            everUnstickWithWall = true;
        }
    }

    /// <summary>
    /// The right-hand mirror of HitLeftWall. A knocked-off cube goes to lane 4 and the group shifts
    /// right.
    /// </summary>
    void HitRightWall()
    {
        int diff = 3 - lane;

        if (diff == 0)
            return;

        int wallColor = GetRightWallColor(tposition);
        CubeController withCube = GetStick(3 - lane);

        if (withCube.colorIndex == wallColor)
        {

            SetStick(diff, null);
            UpdateCollider();
            withCube.isSticked = false;
            withCube.tposition = this.tposition;
            withCube.speed = this.speed;
            withCube.lane = 4;
            withCube.Explode();
            withCube.CollideWithWall();

            lane += 1;

            withCube.PlayUnstickSnd();

            multiplier++;
            hudManager.MultiplierIncreased();
            everUnstickWithWall = true;
        }
    }
    [HideInInspector]
    public bool everUnstickWithEvdetra = false;
    [HideInInspector]
    public bool everUnstickWithWall = false;
    [HideInInspector]
    public bool everCrashedAEvdetra = false;
    /// <summary>
    /// Searches every SideLeftWall in the scene on each call. It returns the color of the first one
    /// whose RailShaper range includes the position, with both ends inclusive.
    /// </summary>
    int GetLeftWallColor(float atPosition)
    {
        SideLeftWall[] shapers = FindObjectsOfType(typeof(SideLeftWall)) as SideLeftWall[];

        foreach (SideLeftWall rs in shapers)
        {
            RailShaper rss = rs.GetComponent<RailShaper>();
            if (rss.fromTPos <= atPosition && rss.toTPos >= atPosition)
            {
                return rss.colorIndex;
            }
        }
        // -1 means no wall covers this position, so a cube detaches only if its colorIndex is also
        // -1.
        return -1;
    }

    int GetRightWallColor(float atPosition)
    {
        SideRightWall[] shapers = FindObjectsOfType(typeof(SideRightWall)) as SideRightWall[];

        foreach (SideRightWall rs in shapers)
        {
            RailShaper rss = rs.GetComponent<RailShaper>();
            if (rss.fromTPos <= atPosition && rss.toTPos >= atPosition)
            {
                return rss.colorIndex;
            }
        }
        return -1;
    }
    #endregion
}
