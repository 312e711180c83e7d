/*
 * Runs a brick-breaker round: a downward drag aims, release fires a volley, and once every ball
 * has returned the board gains a new top row and slides down one row; a brick reaching the bottom
 * row brings a continue offer and then game over. Update drives the State machine, collisions
 * report back through the public On... methods, and a chain of coroutines carries each turn from
 * shooting to ball return, item collection, the new row and CheckTarget. Bricks, items, stars and
 * balls come from PoolCtrl. PreCacheData snapshots the board so OnApplicationPause can save it and
 * Start can restore it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the whole round's state in instance fields; Instance is set in Awake so code elsewhere can
/// reach the active controller.
/// </summary>
public class BattleCtrl : MonoBehaviour
{
    /// <summary>
    /// Turn phases: a press in Idle enters Targeting, releasing a drawn arrow enters Shooting,
    /// CheckTarget returns to Idle or Targeting after the board moves, and GameOver stops all input
    /// handling in Update.
    /// </summary>
    private enum State
    {
        Idle,
        Targeting,
        Shooting,
        GameOver
    }
    /// <summary>
    /// Assigned in Awake; a BattleCtrl that awakes later replaces it.
    /// </summary>
    public static BattleCtrl Instance { get; private set; }

    public ArrowCtrl arrow;

    public EdgeCollider2D worldCollider; // 우, 좌, 상
    public EdgeCollider2D bottomCollider; // 하
    public GameObject bottomBounderSpriteObject;
    public GameObject touchDot;
    public GameObject lookBall;
    public GameObject shootBall;
    public MenuBattleCtrl menuBattleCtrl;
    public MenuGameOverCtrl menuGameOverCtrl;
    public GameObject particleBreakBottomBounder;
    public MenuContinueCtrl menuContinueCtrl;

    public GameObject touchLine;
    public GameObject checkpointClearTextObj;
    public GameObject checkPointSaveTextObj;
    public Sprite[] brickSprites;
    public Sprite[] bigBrickSprites;
    public Sprite[] specialBallSprites;

    /// <summary>
    /// Set false in Start and true at the end of GameOver; nothing else in this class reads it.
    /// </summary>
    public static bool testFirebase_IsGameOver { get; private set; }

    /// <summary>
    /// World-unit thresholds for aiming: a drag shorter than MinDragDistance draws no arrow, and a
    /// longer one starts the arrow at MinArrowLength.
    /// </summary>
    private const float MinDragDistance = 1.0f;
    private const float MinArrowLength = 3.0f;
    /// <summary>
    /// Board dimensions in world units, centred on the origin; BoardHeight equals nine brick sizes,
    /// so the board holds nine rows of seven columns.
    /// </summary>
    public const float BoardWidth = 11.25f;
    public const float BoardHeight = 14.464287f;
    private const int ColCount = 7;
    /// <summary>
    /// About 1.607 units (11.25 / 7); each column and row is one BrickSize wide and tall.
    /// </summary>
    public const float BrickSize = BoardWidth / ColCount;
    /// <summary>
    /// Ball diameter; a resting ball's centre sits BallSize / 2 above the floor at -BoardHeight /
    /// 2.
    /// </summary>
    private const float BallSize = 0.42f;
    /// <summary>
    /// Level from which the minimum-ball check is allowed; in AddPattern it also marks where the
    /// hard-row window grows from 3 to 5 rows and the per-row limit from 5 to 7.
    /// </summary>
    private const int MinBrickValueToCheckBall = 20;

    /// <summary>
    /// World position where the current press began; the aim is measured from here.
    /// </summary>
    private Vector3 beginTargetPos;
    private Camera mainCamera;
    /// <summary>
    /// Balls fired per volley; it also sets the launch force and the returned-ball count checked in
    /// CoroutineMoveToLookBall.
    /// </summary>
    private int ballAmount;
    /// <summary>
    /// Current level: AddPattern increments it once per new row, new single bricks take this value,
    /// double bricks twice it, and it is shown as the score.
    /// </summary>
    private int brickValue;
    /// <summary>
    /// Balls that have landed and reached lookBall in this volley; reset in StartTarget.
    /// </summary>
    private int finishBallCount;
    /// <summary>
    /// Falling ball pickups waiting to be flown to lookBall, each worth one extra ball.
    /// </summary>
    private List<CollectedItemCtrl> collectedItems;
    private State state;
    /// <summary>
    /// Set when a press arrives outside Idle; CheckTarget uses it to resume aiming after the board
    /// moves.
    /// </summary>
    private bool hasPreTarget;
    /// <summary>
    /// Every brick, item ball and star on the board, in the order added; snapshots and the
    /// move-down animation index into this list.
    /// </summary>
    private List<GameObject> targets;

    /// <summary>
    /// Balls in flight; each BallCtrl keeps its own node so RemoveBall can unlink it without a
    /// search.
    /// </summary>
    private LinkedList<BallCtrl> balls;
    /// <summary>
    /// Tick of the last brick contact sound, used to throttle it.
    /// </summary>
    long lastPlayTick;
    /// <summary>
    /// True once the player has used the continue; a later landing brick then ends the game at
    /// once.
    /// </summary>
    private bool isPlayWithContinue;
    /// <summary>
    /// A bag of twelve flags, three of them true, shuffled in AddPattern and drawn from the end,
    /// one per row, deciding whether that row gets a star.
    /// </summary>
    private List<bool> getStars;
    /// <summary>
    /// Best score when the round started, compared in GameOver to flag a new record.
    /// </summary>
    private int startBestScore;

    /// <summary>
    /// On screens taller than 16:9 the orthographic size makes the visible width equal BoardWidth:
    /// for 1080x2340, size = 11.25 * 2.1667 / 2 ≈ 12.19, and visible width = 2 * 12.19 * 1080 /
    /// 2340 ≈ 11.25. Wider screens get size 10, a visible height of 20.
    /// </summary>
    private void Awake()
    {
        Instance = this;

        if ((float)Screen.height / Screen.width > 16f / 9f)
        {
            float height = Screen.height;
            float width = Screen.width;
            Camera.main.orthographicSize = BoardWidth * (height / width / 2f);
        }
        else
        {
            Camera.main.orthographicSize = 10f;
        }
    }

    /// <summary>
    /// Resets per-round state, then either restores a saved board or builds the first row, and lays
    /// out colliders and UI from the board constants.
    /// </summary>
    private void Start()
    {
        mainCamera = Camera.main;
        touchDot.SetActive(false);
        touchLine.SetActive(false);
        arrow.gameObject.SetActive(false);
        finishBallCount = 0;
        hasPreTarget = false;
        state = State.Idle;
        balls = new LinkedList<BallCtrl>();
        isPlayWithContinue = false;
        getStars = new List<bool>();
        startBestScore = Setting.GetBestScore();
        ballScriptCacher = new Dictionary<GameObject, BallCtrl>();
        minBallTimeCounter = 0f;
        brickCount = 0;
        targets = new List<GameObject>();
        collectedItems = new List<CollectedItemCtrl>();
        hardCounters = new List<int>();

        // The launcher ball rests on the floor at the horizontal centre until LoadSaveData
        // replaces its x with the saved one.
        shootBall.transform.position = new Vector3(0, -BoardHeight / 2 + BallSize / 2, 0f);
        shootBall.transform.localScale = new Vector3(BallSize, BallSize, 1f);
        shootBall.SetActive(true);
        lookBall.transform.localScale = new Vector3(BallSize, BallSize, 1f);
        lookBall.SetActive(false);

        bool hasSaveData = false;
        // LoadSaveData clears the saved flag itself and returns false when the stored board is
        // empty or malformed, which falls through to a fresh start.
        if (PlayerPrefs.GetInt(KeyHasSaveData, 0) == 1)
        {
            hasSaveData = LoadSaveData();
        }
        if (hasSaveData)
        {
            PreCacheData();
            menuBattleCtrl.menuPrepare.SetActive(false);
        }
        else
        {
            // A checkpoint is consumed once, since it is reset to 0 here. brickValue starts one
            // below it because AddPattern increments first, so checkpoint 30 gives 30 balls and a
            // first row of level 30; without one, 1 ball and level 1.
            int checkpoint = Setting.GetCheckPoint();
            Setting.SetCheckPoint(0);
            ballAmount = checkpoint > 0 ? checkpoint : 1;
            brickValue = checkpoint > 0 ? checkpoint - 1 : 0;
            AddPattern(true);
            if (checkpoint > 0)
            {
                // A level-1 start skips the snapshot; OnApplicationPause never saves at brickValue
                // 1 anyway.
                PreCacheData();
            }
            menuBattleCtrl.menuPrepare.SetActive(true);
        }
        checkpointClearTextObj.SetActive(false);
        checkPointSaveTextObj.SetActive(false);
        menuBattleCtrl.gameObject.SetActive(true);
        menuGameOverCtrl.gameObject.SetActive(false);
        menuContinueCtrl.gameObject.SetActive(false);
        particleBreakBottomBounder.SetActive(false);
        menuBattleCtrl.starText.text = Setting.GetStarCount().ToString();

        // The walls run from two units below the floor up the left side, across the top and down
        // the right side, leaving the bottom open; bottomCollider spans the floor and reaches two
        // units past each wall.
        worldCollider.points = new Vector2[] {
            new Vector2(-BoardWidth / 2, -BoardHeight / 2 - 2),
            new Vector2(-BoardWidth / 2, BoardHeight / 2),
            new Vector2(BoardWidth / 2, BoardHeight / 2),
            new Vector2(BoardWidth / 2, -BoardHeight / 2 - 2)
        };
        bottomCollider.points = new Vector2[] {
            new Vector2(-BoardWidth / 2 - 2, -BoardHeight / 2),
            new Vector2(+BoardWidth / 2 + 2, -BoardHeight / 2)
        };
        ActiveBallAmountText();
        // World points go through viewport coordinates (0 to 1) scaled by menuBattleCtrl.Size to
        // place UI at the board's lower-left corner; ActiveBallAmountText does the same below the
        // launcher.
        Vector3 speedBtnPos = mainCamera.WorldToViewportPoint(new Vector3(-BoardWidth / 2 + 0.15f, -BoardHeight / 2 + 0.7f, 0f));
        menuBattleCtrl.speedBtn.GetComponent<RectTransform>().anchoredPosition = new Vector2(
            menuBattleCtrl.Size.x * speedBtnPos.x, menuBattleCtrl.Size.y * speedBtnPos.y);
        menuBattleCtrl.speedBtn.SetActive(false);

        testFirebase_IsGameOver = false;

        // minBallToCheck is set only here, from the starting level: below 200 it lerps from 1.1 to
        // 5.1 across levels 20 to 200 (clamped, so level 10 gives 1 and level 110 gives floor(3.1)
        // = 3), and from 200 it lerps from 5.1 to 10.1 across 200 to 1000 (level 600 gives 7).
        float whereMaxGap = 200;
        if (brickValue < whereMaxGap)
        {
            minBallToCheck = Mathf.FloorToInt(Mathf.Lerp(1.1f, 5.1f, (brickValue - MinBrickValueToCheckBall) / (whereMaxGap - MinBrickValueToCheckBall)));
        }
        else
        {
            minBallToCheck = Mathf.FloorToInt(Mathf.Lerp(5.1f, 10.1f, (brickValue - whereMaxGap) / (1000 - whereMaxGap)));
        }

        // The ball7 choice makes ShootBall pick sprites from specialBallSprites instead of the
        // shop sprite.
        isSpecialBall = Setting.GetSelectedBall().Equals("ball7");
        ballSprite = GameCtrl.Instance.menuShopCtrl.GetBallSprite(Setting.GetSelectedBall());
        shootBall.GetComponent<SpriteRenderer>().sprite = ballSprite;
        lookBall.GetComponent<SpriteRenderer>().sprite = ballSprite;

        // 실패한 경우도 이제는 비디오를 재시도 한다.
        if (!AdCtrl.Instance.IsRewardedVideoAvaiable())
        {
            AdCtrl.Instance.LoadAdmobRewarded();
        }
    }

    /// <summary>
    /// Started by name in CoroutineShootBalls so CoroutineMoveToLookBall can cancel it with
    /// StopCoroutine and the same string. After ten seconds it grows the speed button from zero to
    /// 1.2 scale over 0.2 s, then ActionUtil settles it to normal scale.
    /// </summary>
    IEnumerator CoroutineEnableSpeedBtn()
    {
        yield return new WaitForSeconds(10);
        menuBattleCtrl.speedBtn.SetActive(true);
        menuBattleCtrl.speedBtn.transform.localScale = Vector3.zero;
        float lerpT = 0f;
        float lerpDuration = 0.2f;
        while (lerpT < lerpDuration)
        {
            lerpT += Time.deltaTime;
            menuBattleCtrl.speedBtn.transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one * 1.2f, lerpT / lerpDuration);
            yield return null;
        }
        ActionUtil.ScaleUI(this, menuBattleCtrl.speedBtn, Vector3.one, 0.08f, 3);
    }

    void UpdateBallAmountText()
    {
        menuBattleCtrl.ballAmountText.text = "x" + ballAmount;
    }

    void ActiveBallAmountText()
    {
        menuBattleCtrl.ballAmountText.gameObject.SetActive(true);
        UpdateBallAmountText();
        // Places the ball count half a unit below the bottom edge of the launcher ball, converting
        // that world point through the viewport as in Start.
        Vector3 pos = mainCamera.WorldToViewportPoint(shootBall.transform.position + Vector3.down * BallSize / 2f + Vector3.down * 0.5f);
        menuBattleCtrl.ballAmountText.GetComponent<RectTransform>().anchoredPosition = new Vector2(
            menuBattleCtrl.Size.x * pos.x, menuBattleCtrl.Size.y * pos.y);
    }

    /// <summary>
    /// Enters Targeting from a fresh press or a resumed one; the arrow starts empty at the
    /// launcher, and the volley counter is reset here, before any ball of this volley can land.
    /// </summary>
    void StartTarget()
    {
        state = State.Targeting;
        menuBattleCtrl.menuPrepare.SetActive(false);
        arrow.gameObject.SetActive(true);
        arrow.transform.position = shootBall.transform.position;
        arrow.SetEmpty();
        finishBallCount = 0;
        touchDot.transform.localPosition = beginTargetPos;
        touchLine.SetActive(true);
        touchLine.transform.localScale = Vector3.zero;
    }

    private void Update()
    {
        // 게임오버에서 벽돌이 다 떨어지기 기다릴 때 
        if (state == State.GameOver)
        {
            return;
        }

        if (Input.GetMouseButtonDown(0) && !ActionUtil.IsPointerOverUIObject())
        {
            beginTargetPos = mainCamera.ScreenToWorldPoint(new Vector3(
                Input.mousePosition.x, Input.mousePosition.y, -mainCamera.transform.position.z));

            // A press during Shooting or Targeting is only remembered; CheckTarget acts on it when
            // the next turn begins.
            switch (state)
            {
                case State.Idle:
                    StartTarget();
                    break;
                default:
                    hasPreTarget = true;
                    break;
            }
        }


        if (state == State.Targeting)
        {
            UpdateTargeting();
        }

        // Escape resumes when the pause menu is open and otherwise pauses, unless the tutorial or
        // the continue offer is showing.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (menuBattleCtrl.menuPause.activeSelf)
            {
                menuBattleCtrl.Resume();
            }
            else if (!menuBattleCtrl.menuTutor.activeSelf && !menuContinueCtrl.gameObject.activeSelf)
            {
                menuBattleCtrl.Pause();
            }
        }
    }

    /// <summary>
    /// While held, the arrow appears only for a drag longer than MinDragDistance that ends below
    /// the start point, and it points from the current point back toward the start, so pulling down
    /// aims up.
    /// </summary>
    void UpdateTargeting()
    {
        if (Input.GetMouseButton(0))
        {
            Vector3 firstTargetPos = beginTargetPos;
            Vector3 curTargetPos = mainCamera.ScreenToWorldPoint(new Vector3(
                Input.mousePosition.x, Input.mousePosition.y, -mainCamera.transform.position.z));

            float targetDist = Vector3.Distance(firstTargetPos, curTargetPos);
            if (targetDist > MinDragDistance && firstTargetPos.y > curTargetPos.y)
            {
                // Length grows five units per unit of drag past the minimum: a 2-unit drag gives 3
                // + 1 * 5 = 8.
                arrow.SetLength(MinArrowLength + (targetDist - MinDragDistance) * 5);
                // Because the start is above the current point the angle lies between 0 and 180
                // degrees; clamping to 10..170 keeps every shot at least 10 degrees above
                // horizontal.
                float angle = Mathf.Atan2(firstTargetPos.y - curTargetPos.y, firstTargetPos.x - curTargetPos.x) * Mathf.Rad2Deg;
                if (angle > 170)
                {
                    angle = 170;
                }
                if (angle < 10)
                {
                    angle = 10;
                }
                arrow.transform.localRotation = Quaternion.Euler(0f, 0f, angle);
            }
            else
            {
                arrow.SetEmpty();
            }
            // The touch line is stretched to the drag length, turned to the drag angle and centred
            // at the midpoint between the press and the current point.
            Vector3 targetLen = curTargetPos - beginTargetPos;
            touchLine.transform.localScale = new Vector3(targetLen.magnitude, 0.1f, 1f);
            touchLine.transform.rotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(targetLen.y, targetLen.x) * Mathf.Rad2Deg);
            touchLine.transform.position = beginTargetPos + targetLen.normalized * targetLen.magnitude / 2f;
        }

        // On release an empty arrow returns to Idle without firing.
        if (Input.GetMouseButtonUp(0))
        {
            touchDot.SetActive(false);
            touchLine.SetActive(false);
            arrow.gameObject.SetActive(false);
            if (!arrow.IsEmpty())
            {
                StartCoroutine(CoroutineShootBalls(arrow.GetDirection()));
                state = State.Shooting;
            }
            else
            {
                state = State.Idle;
            }
        }
    }

    /// <summary>
    /// Fires ballAmount balls 0.04 s apart, counting the label down (3 balls show x2, x1, x0), with
    /// no wait after the last; the launcher and label stay hidden until CoroutineMoveItemToLookBall
    /// brings them back.
    /// </summary>
    IEnumerator CoroutineShootBalls(Vector3 direction)
    {
        menuBattleCtrl.speedBtn.SetActive(false);
        StartCoroutine("CoroutineEnableSpeedBtn");

        for (int i = 0; i < ballAmount; i++)
        {
            ShootBall(direction);
            menuBattleCtrl.ballAmountText.text = "x" + (ballAmount - i - 1);
            if (i < ballAmount - 1)
            {
                yield return new WaitForSeconds(0.04f);
            }
        }
        shootBall.SetActive(false);
        menuBattleCtrl.ballAmountText.gameObject.SetActive(false);
    }

    /// <summary>
    /// Each pooled ball spawns 0.2 units along the aim, switches to dynamic physics and gets one
    /// impulse that grows with the volley: 14 for one ball, 15.25 for 51, and 16.5 from 101 balls
    /// on, because Mathf.Lerp clamps.
    /// </summary>
    void ShootBall(Vector3 direction)
    {
        BallCtrl ball = PoolCtrl.Instance.GetObject(EntityType.Ball).GetComponent<BallCtrl>();
        ball.body.isKinematic = false;
        ball.transform.position = shootBall.transform.position + direction * 0.2f;
        ball.transform.localScale = new Vector3(BallSize, BallSize, 1);
        // With the special skin a lone ball always uses the first sprite; larger volleys pick one
        // at random per ball.
        if (isSpecialBall)
        {
            ball.theSpriteRenderer.sprite = ballAmount == 1 ?
                specialBallSprites[0] : specialBallSprites[UnityEngine.Random.Range(0, specialBallSprites.Length)];
        }
        else
        {
            ball.theSpriteRenderer.sprite = ballSprite;
        }
        float force = Mathf.Lerp(14f, 16.5f, (ballAmount - 1) / 100f);
        ball.body.AddForce(direction * force, ForceMode2D.Impulse);
        AddBall(ball);
    }

    /// <summary>
    /// Spawns a ball mirrored across the board's horizontal centre line: the launch point and the
    /// impulse both have their y negated, with a fixed force of 14.1.
    /// </summary>
    void ___FakeShootBall(Vector3 direction)
    {
        BallCtrl ball = PoolCtrl.Instance.GetObject(EntityType.Ball).GetComponent<BallCtrl>();
        ball.body.isKinematic = false;
        Vector3 pos = shootBall.transform.position + direction * 0.2f;
        pos.y = -pos.y;
        ball.transform.position = pos;
        ball.transform.localScale = new Vector3(BallSize, BallSize, 1);
        Vector3 ff = direction * 14.1f;
        ff.y = -ff.y;
        ball.body.AddForce(ff, ForceMode2D.Impulse);
        AddBall(ball);
    }

    // Brick
    int brickCount;

    /// <summary>
    /// Places a pooled brick scaled to one cell; TargetCtrl.pos records its logical cell, which
    /// PreCacheData saves and IsBrickGoingContactLand checks. brickCount counts bricks only, unlike
    /// targets.
    /// </summary>
    void AddBrick(int value, Vector3 pos)
    {
        GameObject brick = PoolCtrl.Instance.GetObject(EntityType.Brick);
        brick.transform.localScale = new Vector3(BrickSize, BrickSize, 1);
        brick.transform.position = pos;
        brick.GetComponent<BrickCtrl>().InitValue(value);
        brick.GetComponent<TargetCtrl>().pos = pos;
        targets.Add(brick);
        brickCount++;
    }

    /// <summary>
    /// When the last brick goes, the current level becomes the checkpoint Start resumes from, and
    /// the texts play on a timeline: pop to 1.1 scale over 0.2 s then settle, the save text fades
    /// in from 0.2 s, the clear text hides at 1.5 s and the save text at 3 s.
    /// </summary>
    private void RemoveBrick(BrickCtrl brick)
    {
        RemoveTargetObject(brick.gameObject);
        brickCount--;
        if (brickCount == 0)
        {
            AudioCtrl.Instance.Play(AudioCtrl.Instance.checkpoint);
            Setting.SetCheckPoint(brickValue);
            checkpointClearTextObj.SetActive(true);
            checkpointClearTextObj.transform.localScale = Vector3.zero;
            ActionUtil.ScaleUI(this, checkpointClearTextObj, Vector3.one * 1.1f, 0.2f, 1);
            ActionUtil.RunAction(this, 0.2f, () =>
            {
                ActionUtil.ScaleUI(this, checkpointClearTextObj, Vector3.one, 0.05f, 3);
            });
            checkPointSaveTextObj.SetActive(true);
            checkPointSaveTextObj.GetComponent<Text>().text = "checkpoint level " + brickValue;
            ActionUtil.SetUIOpacity(checkPointSaveTextObj, 0);
            ActionUtil.RunAction(this, 0.2f, () =>
            {
                ActionUtil.FadeUI(this, checkPointSaveTextObj, 0.2f, 1);
            });
            ActionUtil.RunAction(this, 1.5f, () =>
            {
                checkpointClearTextObj.SetActive(false);
            });

            ActionUtil.RunAction(this, 3.0f, () =>
            {
                checkPointSaveTextObj.SetActive(false);
            });
        }
    }

    /// <summary>
    /// Below 100 the sprite changes every 10 levels (57 gives index 5), from 100 to 399 every 50
    /// (250 gives index 3), both wrapping with modulo; 400 and above always use the last big
    /// sprite.
    /// </summary>
    public Sprite GetBrickSprite(int value)
    {
        if (value < 100)
        {
            return brickSprites[(value / 10) % brickSprites.Length];
        }

        if (value < 400)
        {
            return bigBrickSprites[((value - 100) / 50) % bigBrickSprites.Length];
        }

        return bigBrickSprites[bigBrickSprites.Length - 1];
    }

    /// <summary>
    /// Slides a brick from its current position to toPos over 0.2 s; Vector3.Lerp clamps, so the
    /// last frame lands exactly on toPos.
    /// </summary>
    private IEnumerator CoroutineMoveBrick(GameObject brick, Vector3 toPos)
    {
        float lerpT = 0f;
        float lerpDuration = 0.2f;
        Vector3 fromPos = brick.transform.position;
        while (lerpT < lerpDuration)
        {
            lerpT += Time.deltaTime;
            brick.transform.position = Vector3.Lerp(fromPos, toPos, lerpT / lerpDuration);
            yield return null;
        }
    }

    // Item Ball
    void AddItemBall(Vector3 pos)
    {
        // Item balls keep their pooled scale; only position and logical position are set, and they
        // join targets without touching brickCount.
        GameObject itemBall = PoolCtrl.Instance.GetObject(EntityType.ItemBall);
        itemBall.transform.position = pos;
        itemBall.GetComponent<TargetCtrl>().pos = pos;
        targets.Add(itemBall);
    }

    /// <summary>
    /// Builds one row at the top of the board, one level higher than before. Each of the seven
    /// cells gets a code: 0 empty, 1 brick of brickValue, 2 brick of twice brickValue, 3 item ball,
    /// 4 star; the codes are shuffled and turned into objects left to right.
    /// </summary>
    void AddPattern(bool isFirstPattern)
    {
        brickValue++;

        // When the star bag is empty it is refilled with nine false and three true and shuffled,
        // so three of every twelve drawn rows carry a star.
        if (getStars.Count == 0)
        {
            for (int i = 0; i < 9; i++)
            {
                getStars.Add(false);
            }
            getStars.Add(true);
            getStars.Add(true);
            getStars.Add(true);
            getStars = MathUtil.GetShuffle(getStars);
        }

        // rowType 1 has only single bricks, 2 adds one double brick and 3 adds two.
        int rowType = 1;
        float doubleRowChance = 1f;
        int requireScoreForDoubleRow = 25;
        // Rows with double bricks start appearing only after the best score reaches 25. Setting
        // doubleRowChance to -1 makes the Random.value test always fail.
        if (Setting.GetBestScore() < requireScoreForDoubleRow)
        {
            doubleRowChance = -1f;
        }
        else
        {
            // doubleRowChance is the chance of a row with double bricks (rowType of 2 or 3). It
            // rises from 0.5 at level 1 to 0.7 at level 201.
            doubleRowChance = Mathf.Lerp(0.5f, 0.7f, (brickValue - 1) / 200f);
        }
        if (UnityEngine.Random.value < doubleRowChance)
        {
            // Among double rows, two doubles (rowType 3) take a share that rises from 0.5 at level
            // 1 to 0.7 at level 251.
            float twoDoublesChance = Mathf.Lerp(0.5f, 0.7f, (brickValue - 1) / 250f);
            rowType = UnityEngine.Random.value < twoDoublesChance ? 3 : 2;
        }

        float easyRowChance = 1f;
        // Players with fewer than five plays keep guaranteed easy rows until level 9 instead of 6.
        int firstStageStart = Setting.GetPlayCount() < 5 ? 9 : 6;
        float firstStageEnd = 40f;
        float secondStageEnd = 100f;
        float thirdStageEnd = 200;
        // easyRowChance is the chance of an easy row (isEasyRow), which means fewer bricks. It is
        // 1.1, so always easy, for early levels, then falls in stages: 0.8 to 0.55 by level 40,
        // then 0.4 by level 100, then 0.35 from level 200 on.
        if (brickValue < firstStageStart)
        {
            easyRowChance = 1.1f;
        }
        else if (brickValue < firstStageEnd)
        {
            // Example: with the stage starting at 6, level 23 gives t = 17 / 33 ≈ 0.52 and a
            // chance of about 0.67.
            easyRowChance = Mathf.Lerp(0.8f, 0.55f, ((brickValue - firstStageStart) / (firstStageEnd - firstStageStart - 1)));
        }
        else if (brickValue < secondStageEnd)
        {
            easyRowChance = Mathf.Lerp(0.55f, 0.4f, ((brickValue - firstStageEnd) / (secondStageEnd - firstStageEnd - 1)));
        }
        else if (brickValue < thirdStageEnd)
        {
            easyRowChance = Mathf.Lerp(0.4f, 0.35f, ((brickValue - secondStageEnd) / (thirdStageEnd - secondStageEnd - 1)));
        }
        else
        {
            easyRowChance = 0.35f;
        }
        // Two-double rows are made easy more often, by 0.15, up to a cap of 0.8.
        if (rowType == 3)
        {
            easyRowChance = Mathf.Min(easyRowChance + 0.15f, 0.8f);
        }
        bool isEasyRow = UnityEngine.Random.value < easyRowChance;

        // hardAmount sums the weights of the rows already in the window, before this row is added.
        int hardAmount = 0;
        for (int i = 0; i < hardCounters.Count; i++)
        {
            hardAmount += hardCounters[i];
        }

        // Example: at level 10 the window is 3 rows with a limit of 5, so a forced easy row needs
        // at least 15 weight across those rows; at level 160 it is 6 rows and 42.
        int hardWindowSize = brickValue < MinBrickValueToCheckBall ? 3 : (brickValue < 150 ? 5 : 6);
        int hardRowLimit = brickValue < MinBrickValueToCheckBall ? 5 : 7;
        bool isEasyGap = false;

        // The pity rule applies only below level 20 or above 100. Once the window is full and the
        // mean weight per row reaches hardRowLimit, the next row is forced easy and the window is
        // reset.
        if (brickValue < MinBrickValueToCheckBall || brickValue > 100)
        {
            if (hardCounters.Count >= hardWindowSize)
            {
                if (hardAmount >= hardRowLimit * hardWindowSize)
                {
                    isEasyGap = true;
                    isEasyRow = true;
                    // A forced easy row is single-only with 40% chance, and always while the best
                    // score is below 25; otherwise it has one double brick.
                    rowType = UnityEngine.Random.value < 0.4f || Setting.GetBestScore() < requireScoreForDoubleRow ? 1 : 2;
                    hardCounters.Clear();
                }
            }
        }

        List<int> where = new List<int>();

        // Random.Range with int bounds excludes the top, so Range(1, 4) yields 1 to 3 bricks.
        // Players whose best score is below 19 get small counts regardless of isEasyRow.
        if (rowType == 1)
        {
            int count;
            if (Setting.GetBestScore() < 19)
            {
                count = brickValue < 7 ? UnityEngine.Random.Range(1, 4) : UnityEngine.Random.Range(1, 5);
            }
            else
            {
                count = isEasyRow ? UnityEngine.Random.Range(1, 4) : UnityEngine.Random.Range(4, 7);
            }

            for (int i = 0; i < count; i++)
            {
                where.Add(1);
            }
        }
        else if (rowType == 2)
        {
            int count;
            if (Setting.GetBestScore() < 19)
            {
                count = brickValue < 7 ? UnityEngine.Random.Range(1, 3) : UnityEngine.Random.Range(1, 4);
            }
            else
            {
                count = isEasyRow ? UnityEngine.Random.Range(1, 3) : UnityEngine.Random.Range(3, 6);
            }

            for (int i = 0; i < count; i++)
            {
                where.Add(1);
            }
            where.Add(2);
        }
        else if (rowType == 3)
        {
            // Range(1, 2) always returns 1, so an easy two-double row has exactly one single
            // brick.
            int count = isEasyRow ? UnityEngine.Random.Range(1, 2) : UnityEngine.Random.Range(2, 5);
            for (int i = 0; i < count; i++)
            {
                where.Add(1);
            }
            where.Add(2);
            where.Add(2);
        }

        // The new row's weight is pushed into the window and the oldest entry is dropped, so the
        // window holds at most hardWindowSize rows.
        hardCounters.Add(0);
        // Weight is 1 per single brick and 2 per double: three singles and two doubles add 7.
        for (int i = 0; i < where.Count; i++)
        {
            hardCounters[hardCounters.Count - 1] += where[i];
        }
        if (hardCounters.Count > hardWindowSize)
        {
            hardCounters.RemoveAt(0);
        }

        where.Add(3);

        // Every row gets exactly one item ball, added after the weight is counted so it adds
        // nothing to the window; empty cells then fill the row to seven.
        while (where.Count < ColCount)
        {
            where.Add(0);
        }

        // A scripted easy opening for levels 1 to 3, only on the fourth, seventh and tenth play
        // and while the stored maximum checkpoint passed is below 3; it neither draws from the
        // star bag nor places a star.
        bool isEasyPattern = brickValue < 4 && Setting.GetMaxCheckPointPassed() < 3 &&
            (Setting.GetPlayCount() == 4 || Setting.GetPlayCount() == 7 || Setting.GetPlayCount() == 10);
        bool createStar = false;
        if (!isEasyPattern)
        {
            createStar = getStars[getStars.Count - 1];
            getStars.RemoveAt(getStars.Count - 1);
        }
        if (createStar)
        {
            // A star takes the first empty cell, or failing that the first single brick; every row
            // built above has at least one single brick, so a place is always found.
            int starIndex = where.FindIndex(x => x == 0);
            if (starIndex == -1)
            {
                starIndex = where.FindIndex(x => x == 1);
            }
            if (starIndex >= 0)
            {
                where[starIndex] = 4;
            }
        }

        where = MathUtil.GetShuffle(where);

        // The easy opening replaces the row: one brick in column 0, 1, 5 or 6 and the item ball
        // beside it toward the centre, so index 1 puts the item in column 2 and index 5 puts it in
        // column 4.
        if (isEasyPattern)
        {
            where.Clear();
            int index = UnityEngine.Random.value < 0.5f ? UnityEngine.Random.Range(0, 2) : UnityEngine.Random.Range(5, 7);
            for (int i = 0; i < ColCount; i++)
            {
                if (i == index)
                {
                    where.Add(1);
                }
                else if (index < 3 && i == index + 1)
                {
                    where.Add(3);
                }
                else if (index > 3 && i == index - 1)
                {
                    where.Add(3);
                }
                else
                {
                    where.Add(0);
                }
            }
        }

        // Normal rows start in the top cell and CoroutineAddPatternWithMoveDown then shifts every
        // target down a row; the first row is never shifted, so it starts one row lower and ends
        // in the same place.
        float posY = isFirstPattern ? BoardHeight / 2 - BrickSize * 1.5f : BoardHeight / 2 - BrickSize / 2;
        for (int i = 0; i < where.Count; i++)
        {
            // Column centres run from about -4.82 for column 0 to +4.82 for column 6 in steps of
            // BrickSize.
            float posX = -BoardWidth / 2 + BrickSize / 2 + i * BrickSize;
            if (where[i] == 1)
            {
                AddBrick(brickValue, new Vector3(posX, posY, 0f));
            }
            else if (where[i] == 2)
            {
                AddBrick(brickValue * 2, new Vector3(posX, posY, 0f));
            }
            else if (where[i] == 3)
            {
                AddItemBall(new Vector3(posX, posY, 0f));
            }
            else if (where[i] == 4)
            {
                AddStar(new Vector3(posX, posY, 0f));
            }
        }
        // The score label and the stored best score follow brickValue after every new row.
        UpdateScore();
    }

    void UpdateScore()
    {
        menuBattleCtrl.scoreText.text = brickValue.ToString();
        Setting.UpdateBestScore(brickValue);
        menuBattleCtrl.bestScoreText.text = "BEST " + Setting.GetBestScore().ToString();
    }

    /// <summary>
    /// Stars, like item balls, keep their pooled scale and are tracked in targets only.
    /// </summary>
    void AddStar(Vector3 pos)
    {
        GameObject itemStar = PoolCtrl.Instance.GetObject(EntityType.Star);
        itemStar.transform.position = pos;
        itemStar.GetComponent<TargetCtrl>().pos = pos;
        targets.Add(itemStar);
    }

    // 벽돌이 깨진 파편
    private IEnumerator CoroutineParticleBrick(Vector3 pos, int value)
    {
        // The pooled particle system goes back to the pool only once IsAlive reports it finished,
        // polled once per frame.
        ParticleSystem particle = PoolCtrl.Instance.GetObject(EntityType.BrickParticle).GetComponent<ParticleSystem>();
        particle.transform.position = pos;
        while (particle.IsAlive())
        {
            yield return null;
        }
        PoolCtrl.Instance.ReleaseObject(particle.gameObject);
    }

    // 별이 없어진 파편
    IEnumerator CoroutineParticleStar(Vector3 pos)
    {
        // Same lifecycle as the brick particles, using the star effect.
        ParticleSystem particle = PoolCtrl.Instance.GetObject(EntityType.StarParticle).GetComponent<ParticleSystem>();
        particle.transform.position = pos;
        while (particle.IsAlive())
        {
            yield return null;
        }
        PoolCtrl.Instance.ReleaseObject(particle.gameObject);
    }

    /// <summary>
    /// Threshold of balls in flight for IsAllowCheckMinBall, computed once in Start.
    /// </summary>
    int minBallToCheck;
    float minBallTimeCounter;

    /// <summary>
    /// True only from level 20 on and while no more than minBallToCheck balls remain in flight; the
    /// result is handed to BallCtrl.OnContact on each contact.
    /// </summary>
    bool IsAllowCheckMinBall()
    {
        return brickValue >= MinBrickValueToCheckBall && balls.Count <= minBallToCheck;
    }

    public void OnBrickDie(BrickCtrl brick)
    {
        // Removing the brick triggers the checkpoint sequence when it was the last one.
        RemoveBrick(brick);
        StartCoroutine(CoroutineParticleBrick(brick.transform.position, brick.firstValue));
    }

    /// <summary>
    /// Picks a source by the brick's column and raises pitch from 1.0 at the left to 1.2 at the
    /// right; a brick at x = 0 falls in column floor(5.625 / 1.607) = 3 and gets pitch 1.1. Volume
    /// falls from 0.38 at level 1 to 0.26 at level 8 and stays there.
    /// </summary>
    void PlayBrickSound(BrickCtrl brick, List<AudioSource> sources, bool withSmaller)
    {
        int index = Mathf.FloorToInt((brick.transform.position.x + BoardWidth / 2) / BrickSize);
        index = Mathf.Clamp(index, 0, sources.Count - 1);
        sources[index].pitch = Mathf.Lerp(1f, 1.2f, index / (ColCount - 1.0f));
        sources[index].volume = Mathf.Lerp(0.38f, 0.26f, (brickValue - 1) / 7f);
        AudioCtrl.Instance.Play(sources[index]);
    }

    public void OnBallContactBrick(GameObject ballObj, BrickCtrl brick)
    {
        // Contact sounds are limited to one per 0.04 s by wall-clock ticks; volume drops from 0.38
        // to 0.26 across levels 1 to 9.
        long curTick = DateTime.Now.Ticks;
        if (TimeSpan.FromTicks(curTick - lastPlayTick).TotalSeconds > 0.04f)
        {
            AudioCtrl.Instance.contactBrick.volume = Mathf.Lerp(0.38f, 0.26f, (brickValue - 1) / 8.0f);
            AudioCtrl.Instance.Play(AudioCtrl.Instance.contactBrick);
            lastPlayTick = curTick;
        }
        // The dictionary indexer throws for a ball that never went through AddBall.
        ballScriptCacher[ballObj].OnContact(false, IsAllowCheckMinBall());
    }

    public void OnBallContactBounder(GameObject ballObj)
    {
        ballScriptCacher[ballObj].OnContact(true, IsAllowCheckMinBall());
    }

    /// <summary>
    /// Removes from targets before the object goes back to the pool; bricks go through RemoveBrick
    /// instead, because only it decrements brickCount.
    /// </summary>
    void RemoveTargetObject(GameObject targetObject)
    {
        targets.Remove(targetObject);
        PoolCtrl.Instance.ReleaseObject(targetObject);
    }

    public void OnBallContactItemStar(GameObject itemStar)
    {
        RemoveTargetObject(itemStar);
        // The star total is written through Setting immediately rather than at the end of the
        // round.
        int starCount = Setting.GetStarCount() + 1;
        Setting.SetStarCount(starCount);
        menuBattleCtrl.starText.text = starCount.ToString();
        StartCoroutine(CoroutineParticleStar(itemStar.transform.position));
        AudioCtrl.Instance.Play(AudioCtrl.Instance.collectStar);
    }

    public void OnBallContactItemBall(GameObject ballItem)
    {
        // A collected item ball becomes a falling pickup with physics enabled; it joins
        // collectedItems and turns into an extra ball only when CoroutineMoveItemToLookBall flies
        // it to lookBall.
        RemoveTargetObject(ballItem);
        GameObject fallObj = PoolCtrl.Instance.GetObject(EntityType.FallItemBall);
        fallObj.transform.localScale = new Vector3(BallSize, BallSize, 1f);
        fallObj.transform.position = ballItem.transform.position;
        fallObj.GetComponent<Rigidbody2D>().isKinematic = false;
        collectedItems.Add(fallObj.GetComponent<CollectedItemCtrl>());
        AudioCtrl.Instance.Play(AudioCtrl.Instance.collectBall);
    }

    public void OnBallContactBottomBounder(GameObject ball)
    {
        // A landing ball is frozen and snapped to floor height; the first ball to land in this
        // volley activates lookBall at its spot, which becomes the next launch point, and every
        // ball then glides there.
        ball.GetComponent<Rigidbody2D>().isKinematic = true;
        ball.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        Vector3 fixedEndPos = ball.transform.position;
        fixedEndPos.y = -BoardHeight / 2 + BallSize / 2f;
        ball.transform.position = fixedEndPos;
        if (!lookBall.activeSelf)
        {
            lookBall.SetActive(true);
            lookBall.transform.position = ball.transform.position;
        }
        StartCoroutine(CoroutineMoveToLookBall(ball));
    }

    private Dictionary<GameObject, BallCtrl> ballScriptCacher;

    /// <summary>
    /// Pooled balls come back as the same GameObjects, so the cache is filled once per object;
    /// Dictionary.Add would throw on a repeated key.
    /// </summary>
    void AddBall(BallCtrl ball)
    {
        var node = new LinkedListNode<BallCtrl>(ball);
        ball.node = node;
        balls.AddLast(node);
        if (!ballScriptCacher.ContainsKey(ball.gameObject))
        {
            ballScriptCacher.Add(ball.gameObject, ball);
        }
    }
    void RemoveBall(BallCtrl ball)
    {
        // Returns the ball to the pool and unlinks it through its stored node, keeping balls.Count
        // equal to the balls still in flight.
        PoolCtrl.Instance.ReleaseObject(ball.gameObject);
        balls.Remove(ball.node);
    }

    /// <summary>
    /// Moves at 23 units per second, so a ball landing 11.5 units away takes 0.5 s. Only when the
    /// last of ballAmount balls arrives does the turn continue: item collection starts, the speed
    /// button is released and hidden, and its pending pop-in coroutine is stopped.
    /// </summary>
    IEnumerator CoroutineMoveToLookBall(GameObject ballObj)
    {
        Vector3 fromPos = ballObj.transform.position;
        Vector3 toPos = lookBall.transform.position;
        float duration = (Vector3.Distance(fromPos, toPos)) / 23f;

        float lerpT = 0f;

        while (lerpT < duration)
        {
            lerpT += Time.deltaTime;
            ballObj.transform.position = Vector3.Lerp(fromPos, toPos, lerpT / duration);
            yield return null;
        }

        RemoveBall(ballScriptCacher[ballObj]);
        finishBallCount++;

        if (finishBallCount == ballAmount)
        {
            StartCoroutine(CoroutineMoveItemToLookBall());
            if (menuBattleCtrl.IsHoldingSpeedBtn)
            {
                menuBattleCtrl.OnReleaseBtn_Speed();
                // Drops a press remembered during the volley, so CheckTarget will not resume
                // aiming from it.
                hasPreTarget = false;
            }
            if (menuBattleCtrl.speedBtn.activeSelf)
            {
                menuBattleCtrl.speedBtn.SetActive(false);
            }
            StopCoroutine("CoroutineEnableSpeedBtn");
        }
    }

    /// <summary>
    /// Adds one ball for the next volley; callers update the label themselves when needed.
    /// </summary>
    void BonusBallAmount()
    {
        ballAmount += 1;
    }

    /// <summary>
    /// Waits until every pickup reports Falled, then flies all of them to lookBall together, each
    /// at 23 units per second from a shared timer. Finished items are released and each adds a
    /// ball; the three parallel lists are trimmed at the same index to stay aligned. The launcher
    /// then reappears at lookBall and the next row is added.
    /// </summary>
    IEnumerator CoroutineMoveItemToLookBall()
    {
        while (collectedItems.Find(x => !x.Falled) != null)
        {
            yield return null;
        }

        List<Vector3> fromPositions = new List<Vector3>();
        for (int i = 0; i < collectedItems.Count; i++)
        {
            fromPositions.Add(collectedItems[i].transform.position);
        }

        List<float> durations = new List<float>();
        for (int i = 0; i < collectedItems.Count; i++)
        {
            durations.Add(Vector3.Distance(collectedItems[i].transform.position, lookBall.transform.position) / 23f);
        }

        List<CollectedItemCtrl> finishes = new List<CollectedItemCtrl>();
        float lerpT = 0f;
        while (true)
        {
            lerpT += Time.deltaTime;
            for (int i = 0; i < collectedItems.Count; i++)
            {
                collectedItems[i].transform.position = Vector3.Lerp(fromPositions[i], lookBall.transform.position, lerpT / durations[i]);
                // Items finish on different frames, so several may be removed in one pass while
                // the rest keep moving.
                if (lerpT > durations[i])
                {
                    finishes.Add(collectedItems[i]);
                }
            }
            for (int i = 0; i < finishes.Count; i++)
            {
                PoolCtrl.Instance.ReleaseObject(finishes[i].gameObject);
                int index = collectedItems.IndexOf(finishes[i]);
                fromPositions.RemoveAt(index);
                durations.RemoveAt(index);
                collectedItems.RemoveAt(index);
                BonusBallAmount();
            }
            finishes.Clear();
            if (collectedItems.Count == 0)
            {
                break;
            }
            yield return null;
        }
        lookBall.SetActive(false);
        shootBall.SetActive(true);
        shootBall.transform.position = lookBall.transform.position;
        ActiveBallAmountText();
        // 벽돌팩이랑 함께 움직이게 한다 - 아래로 애니메이션
        StartCoroutine(CoroutineAddPatternWithMoveDown());
    }

    /// <summary>
    /// True when any brick's current centre is below the floor plus one BrickSize, that is in the
    /// lowest of the nine rows: its centre is about -6.43, under the -5.63 threshold, while the row
    /// above sits at -4.82.
    /// </summary>
    bool IsBrickContactLand()
    {
        for (int i = 0; i < targets.Count; i++)
        {
            if (targets[i].transform.position.y < -BoardHeight / 2 + BrickSize && targets[i].CompareTag("brick"))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Adds the new top row, gives every target (the new row included) a logical position one row
    /// lower and snapshots it with PreCacheData before animating, so a pause during the slide saves
    /// the settled board. The slide takes 0.6 / 4.48 ≈ 0.134 s.
    /// </summary>
    IEnumerator CoroutineAddPatternWithMoveDown()
    {
        AddPattern(false);

        List<Vector3> prev = new List<Vector3>();
        for (int i = 0; i < targets.Count; i++)
        {
            prev.Add(targets[i].transform.position);
            targets[i].GetComponent<TargetCtrl>().pos = targets[i].transform.position + Vector3.down * BrickSize;
        }

        PreCacheData();

        float duration = 0.6f / 4.48f;
        float lerpT = 0f;
        List<GameObject> freedItems = new List<GameObject>();
        while (lerpT < duration)
        {
            lerpT += Time.deltaTime;
            for (int i = 0; i < targets.Count; i++)
            {
                // prev lines up with targets by index, as it was filled in the same order.
                targets[i].transform.position = Vector3.Lerp(prev[i], prev[i] + Vector3.down * BrickSize, lerpT / duration);
            }
            yield return null;
        }

        // 먹지 못한 아이템 소멸
        for (int i = 0; i < targets.Count; i++)
        {
            // Items that reached the bottom row are collected or discarded: an item ball there
            // still pays one ball, with a yellow dot flown to lookBall, while a star there gives
            // nothing.
            bool itemFreed = targets[i].transform.position.y < -BoardHeight / 2 + BrickSize && !targets[i].CompareTag("brick");
            if (itemFreed)
            {
                freedItems.Add(targets[i]);
            }
        }

        // 벽돌 땅에 닿을시 게임 오버
        if (IsBrickContactLand())
        {
            // The first landing brick brings the continue offer; once a continue has been used the
            // game ends.
            if (!isPlayWithContinue)
            {
                menuContinueCtrl.gameObject.SetActive(true);
            }
            else
            {
                GameOver();
            }
        }
        else
        {
            for (int i = 0; i < freedItems.Count; i++)
            {
                if (freedItems[i].CompareTag("item ball"))
                {
                    BonusBallAmount();
                    UpdateBallAmountText();

                    GameObject dot = PoolCtrl.Instance.GetObject(EntityType.Dot);
                    dot.transform.localScale = new Vector3(.5f, .5f, 1f);
                    dot.transform.position = new Vector3(freedItems[i].transform.position.x, -BoardHeight / 2 + BallSize / 2f, 0f);
                    dot.GetComponent<SpriteRenderer>().color = Color.yellow;

                    // The dot moves at 17 units per second but takes at least 0.2 s.
                    var d = Mathf.Max(Vector3.Distance(dot.transform.position, lookBall.transform.position) / 17f, 0.2f);
                    StartCoroutine(CoroutineMoveDot(
                        dot,
                        lookBall.transform.position,
                        d));

                    AudioCtrl.Instance.Play(AudioCtrl.Instance.collectBall);
                }
                RemoveTargetObject(freedItems[i]);
            }
            // Snapshots again after the freed items are gone, so a save does not restore them.
            PreCacheData();

            CheckTarget();
        }
    }

    IEnumerator CoroutineMoveDot(GameObject dot, Vector3 toPos, float duration)
    {
        float lerpT = 0f;

        Vector3 fromPos = dot.transform.position;

        while (lerpT < duration)
        {
            lerpT += Time.deltaTime;
            dot.transform.position = Vector3.Lerp(fromPos, toPos, lerpT / duration);
            yield return null;
        }
        PoolCtrl.Instance.ReleaseObject(dot);
    }

    /// <summary>
    /// Starts aiming at once if a press was remembered and the button is still down; the flag is
    /// cleared either way.
    /// </summary>
    void CheckTarget()
    {
        if (hasPreTarget && Input.GetMouseButton(0))
        {
            StartTarget();
        }
        else
        {
            state = State.Idle;
        }
        hasPreTarget = false;
    }

    /// <summary>
    /// Input stops at once. The top menu and ball count are hidden for the screenshot, and the menu
    /// returns in its callback with the broken-floor effect; the fader starts at 1.5 s and the
    /// game-over menu opens at 1.65 s with a new-best flag from startBestScore.
    /// </summary>
    public void GameOver()
    {
        state = State.GameOver;

        AudioCtrl.Instance.Play(AudioCtrl.Instance.gameover);
        menuBattleCtrl.menuTop.SetActive(false);
        menuBattleCtrl.ballAmountText.gameObject.SetActive(false);
        ScreenCapture.Take(this, () =>
        {
            menuBattleCtrl.menuTop.SetActive(true);
            bottomBounderSpriteObject.SetActive(false);
            particleBreakBottomBounder.SetActive(true);
        });
        float gameOverQuitTime = 1.5f;
        ActionUtil.RunAction(this, gameOverQuitTime, () =>
        {
            GameCtrl.Instance.fader.FadeIn();
        });
        ActionUtil.RunAction(this, gameOverQuitTime + 0.15f, () =>
        {
            menuGameOverCtrl.gameObject.SetActive(true);
            menuGameOverCtrl.OnGameOver(brickValue, startBestScore < Setting.GetBestScore(), isPlayWithContinue);
            GameCtrl.Instance.fader.FadeOut();
            SocialUtil.PostScore(brickValue);
        });
        testFirebase_IsGameOver = true;
    }

    public void Continue()
    {
        StartCoroutine(CoroutineContinue());
    }

    /// <summary>
    /// After one frame, marks the continue as used and clears every target whose centre lies in the
    /// three lowest rows (below about -2.41): bricks burst and go through RemoveBrick so brickCount
    /// stays right, item balls pay one ball each, and stars are removed without reward. It then
    /// resumes through CheckTarget and takes a fresh snapshot.
    /// </summary>
    IEnumerator CoroutineContinue()
    {
        yield return null;
        isPlayWithContinue = true;
        List<GameObject> removes = new List<GameObject>();
        for (int i = 0; i < targets.Count; i++)
        {
            if (targets[i].transform.position.y < -BoardHeight / 2 + BrickSize * 3f)
            {
                removes.Add(targets[i]);
            }
        }
        for (int i = 0; i < removes.Count; i++)
        {
            if (removes[i].CompareTag("brick"))
            {
                StartCoroutine(CoroutineParticleBrick(removes[i].transform.position, removes[i].GetComponent<BrickCtrl>().firstValue));
            }
            else if (removes[i].CompareTag("item ball"))
            {
                BonusBallAmount();
                UpdateBallAmountText();
            }
            if (removes[i].CompareTag("brick"))
            {
                RemoveBrick(removes[i].GetComponent<BrickCtrl>());
            }
            else
            {
                RemoveTargetObject(removes[i]);
            }
        }
        CheckTarget();

        // Re-reads the stored star total into the label.
        menuBattleCtrl.starText.text = Setting.GetStarCount().ToString();

        PreCacheData();
    }

    public int GetBrickValue()
    {
        return brickValue;
    }

    /// <summary>
    /// Saves only while play is live, no brick is headed for the bottom row, the level is above 1
    /// and the continue offer is hidden. Resuming clears the flag, so the save is loaded only when
    /// the app restarts without resuming first.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        // 게임이 도중에 뒤집어진 상황을 대비한다
        if (pauseStatus)
        {
            if (state == State.Idle || state == State.Targeting || state == State.Shooting)
            {
                // 벽돌에 부딪히기 직전 상황이면 저장하지 않는다
                if (!IsBrickGoingContactLand() && brickValue > 1 && !menuContinueCtrl.gameObject.activeSelf)
                {
                    SaveGameData();
                }
            }
        }
        else
        {
            if (PlayerPrefs.GetInt(KeyHasSaveData, 0) == 1)
            {
                ClearSaveData();
            }
        }
    }

    /// <summary>
    /// Like IsBrickContactLand but reads TargetCtrl.pos, the logical cell, which is already one row
    /// lower while the move-down slide is running.
    /// </summary>
    bool IsBrickGoingContactLand()
    {
        for (int i = 0; i < targets.Count; i++)
        {
            if (targets[i].GetComponent<TargetCtrl>().pos.y < -BoardHeight / 2 + BrickSize && targets[i].CompareTag("brick"))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Records what SaveGameData writes: the launcher's x and each target's type, logical position
    /// and value (0 for item balls and stars). A save taken mid-volley holds the values from the
    /// last snapshot, not live ones.
    /// </summary>
    void PreCacheData()
    {
        saveShootBallPosX = shootBall.transform.position.x;
        if (saveTargetDatas == null)
        {
            saveTargetDatas = new List<TargetData>();
        }
        saveTargetDatas.Clear();
        for (int i = 0; i < targets.Count; i++)
        {
            TargetCtrl targetCtrl = targets[i].GetComponent<TargetCtrl>();
            saveTargetDatas.Add(new TargetData(targetCtrl.type, targetCtrl.pos, targetCtrl.type == TargetCtrl.TargetType.Brick ? targetCtrl.GetComponent<BrickCtrl>().value : 0));
        }
    }

    /// <summary>
    /// Snapshot built by PreCacheData; null until its first call.
    /// </summary>
    List<TargetData> saveTargetDatas;
    /// <summary>
    /// Weights of the most recent rows, at most hardWindowSize long, summed by AddPattern to force
    /// easy rows and kept in the save.
    /// </summary>
    List<int> hardCounters;
    /// <summary>
    /// PlayerPrefs keys; hard counters are stored one key per entry, numbered from 0 after
    /// KeySaveHardPrefix.
    /// </summary>
    const string KeySaveDataStr = "BattleCtrl_KeySaveDataStr";
    const string KeySaveBrickValue = "BattleCtrl_KeySaveBrickValue";
    const string KeySaveBallAmount = "BattleCtrl_KeySaveBallAmount";
    const string KeySaveShootBallPosX = "BattleCtrl_KeySaveShootBallPosX";
    const string KeySavePlayWithContinue = "BattleCtrl_KeySavePlayWithContinue";
    public const string KeyHasSaveData = "BattleCtrl_KeyHasSaveData";
    const string KeySaveHardCount = "BattleCtrl_KeySaveHardCount";
    const string KeySaveHardPrefix = "BattleCtrl_KeySaveHardPrefix_";
    /// <summary>
    /// Launcher x captured by PreCacheData.
    /// </summary>
    private float saveShootBallPosX;
    private Sprite ballSprite;
    private bool isSpecialBall;

    /// <summary>
    /// Each target is written as type number, x, y and value joined by commas and closed by an
    /// underscore, so a value-12 brick at (-4.82, 6.43) writes its type then ,-4.82,6.43,12_.
    /// Floats use the invariant culture so the decimal point never clashes with the comma.
    /// KeyHasSaveData is set last.
    /// </summary>
    private void SaveGameData()
    {
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < saveTargetDatas.Count; i++)
        {
            sb.Append((int)saveTargetDatas[i].type);
            sb.Append(",");
            sb.Append(saveTargetDatas[i].pos.x.ToString(CultureInfo.InvariantCulture));
            sb.Append(",");
            sb.Append(saveTargetDatas[i].pos.y.ToString(CultureInfo.InvariantCulture));
            sb.Append(",");
            sb.Append(saveTargetDatas[i].value);
            sb.Append("_");
        }
        PlayerPrefs.SetString(KeySaveDataStr, sb.ToString());
        PlayerPrefs.SetInt(KeySaveBallAmount, ballAmount);
        PlayerPrefs.SetInt(KeySaveBrickValue, brickValue);
        PlayerPrefs.SetFloat(KeySaveShootBallPosX, saveShootBallPosX);
        PlayerPrefs.SetInt(KeySavePlayWithContinue, isPlayWithContinue ? 1 : 0);
        PlayerPrefs.SetInt(KeySaveHardCount, hardCounters.Count);
        for (int i = 0; i < hardCounters.Count; i++)
        {
            PlayerPrefs.SetInt(KeySaveHardPrefix + i, hardCounters[i]);
        }
        PlayerPrefs.SetInt(KeyHasSaveData, 1);
    }
    /// <summary>
    /// Rebuilds the board from PlayerPrefs; one bad entry discards all entries, and an empty list
    /// clears the flag and returns false so Start builds a fresh round. On success it restores
    /// counts, launcher x and the continue flag, recreates targets through the same Add methods
    /// (rebuilding brickCount), appends the hard window, and clears the flag so the save is used
    /// once.
    /// </summary>
    bool LoadSaveData()
    {
        List<TargetData> list = new List<TargetData>();
        string saveDataStr = PlayerPrefs.GetString(KeySaveDataStr);
        string[] entries = saveDataStr.Split(new string[] { "_" }, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < entries.Length; i++)
        {
            string[] fields = entries[i].Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

            int typeInt;
            float posX, posY;
            int value;
            if (fields.Length == 4 && int.TryParse(fields[0], out typeInt) &&
                float.TryParse(fields[1], NumberStyles.Float, CultureInfo.InvariantCulture, out posX) &&
                float.TryParse(fields[2], NumberStyles.Float, CultureInfo.InvariantCulture, out posY) &&
                int.TryParse(fields[3], out value))
            {
                list.Add(new TargetData((TargetCtrl.TargetType)typeInt, new Vector3(posX, posY, 0f), value));
            }
            else
            {
                list.Clear();
                break;
            }
        }
        if (list.Count == 0)
        {
            ClearSaveData();
            return false;
        }

        ballAmount = PlayerPrefs.GetInt(KeySaveBallAmount, 1);
        brickValue = PlayerPrefs.GetInt(KeySaveBrickValue, 1);
        shootBall.transform.position = new Vector3(PlayerPrefs.GetFloat(KeySaveShootBallPosX, 0), -BoardHeight / 2 + BallSize / 2, 0f);
        isPlayWithContinue = PlayerPrefs.GetInt(KeySavePlayWithContinue, 0) == 1;
        UpdateScore();

        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].type == TargetCtrl.TargetType.Brick)
            {
                AddBrick(list[i].value, list[i].pos);
            }
            else if (list[i].type == TargetCtrl.TargetType.ItemBall)
            {
                AddItemBall(list[i].pos);
            }
            else if (list[i].type == TargetCtrl.TargetType.Star)
            {
                AddStar(list[i].pos);
            }
        }

        int hardCount = PlayerPrefs.GetInt(KeySaveHardCount, 0);
        for (int i = 0; i < hardCount; i++)
        {
            hardCounters.Add(PlayerPrefs.GetInt(KeySaveHardPrefix + i, 0));
        }

        ClearSaveData();
        return true;
    }

    private void ClearSaveData()
    {
        // Only the flag is reset; the stored values stay in PlayerPrefs until overwritten.
        PlayerPrefs.SetInt(KeyHasSaveData, 0);
    }

    /// <summary>
    /// Record of one target for saving and loading; value defaults to 0, as item balls and stars
    /// carry none.
    /// </summary>
    class TargetData
    {
        public TargetCtrl.TargetType type;
        public Vector3 pos;
        public int value;
        public TargetData(TargetCtrl.TargetType type, Vector3 pos, int value = 0)
        {
            this.type = type;
            this.pos = pos;
            this.value = value;
        }
    }
}
