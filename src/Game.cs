/*
 * Runs one round of an endless hopping game: it builds a scrolling staircase of staggered cube
 * layers, moves a ball down it by diagonal jumps, and drives scrolling, scoring, power-ups and
 * effects each frame. All cubes sit in a fixed grid where row 0 is always the newest, lowest
 * layer, and each new layer shifts every older row up one index. The constructor runs once,
 * StartNewGame clears and pre-builds a round, and Intro switches to the Playing state. After that,
 * input calls JumpLeft, JumpRight or Switch, and Update makes layers, recycles rows, scrolls the
 * stage and fires each jump.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class Game : FContainer {
    /// <summary>
    /// Passed to Application.CaptureScreenshot after a game over, and deleted from
    /// Application.persistentDataPath at construction and at every new game, so an image from an
    /// earlier round is not kept.
    /// </summary>
    public const string screenshotName = "qubes.png";

    private GameStates _state;
    private float _progress;

    private FContainer _cubesLayer;
    private FContainer _decorationLayer;
    private FContainer _ballLayer;

    /// <summary>
    /// Indexed [column, row]. Layers alternate between even and odd columns, so a cube's diagonal
    /// neighbours are at column ±1 and row ±1, and the next layer the ball jumps to is row - 1.
    /// </summary>
    private Cube[,] _cubeGrid;
    private int _nrOfCubesCreated;
    private int _nrOfLayersCreated;
    /// <summary>
    /// Vertical distance in stage units between two layers. It also sets score marker heights and
    /// the margins used to show and hide rows.
    /// </summary>
    private static float LAYER_OFFSET = 59;
    private Cube _lastCubeCreated;
    private Cube _lastCubeAdded;
    /// <summary>
    /// Nine columns give layers that alternate between five cubes (9 / 2 + 1) and four cubes (9 /
    /// 2).
    /// </summary>
    private static int MAX_CUBES_WIDE = 9;
    private static int MAX_CUBES_HIGH = 100;

    /// <summary>
    /// Percent chance, from 0 to 100, that a cube off the path is visible in the next created
    /// layer.
    /// </summary>
    private float _cubeChance;
    /// <summary>
    /// Column step (+1 or -1) the guaranteed path takes per layer. _pathDirCount is the number of
    /// layers left before it turns, and _pathX is its current column.
    /// </summary>
    private int _pathDir;
    private int _pathDirCount;
    private int _pathX;
    /// <summary>
    /// A layer is created fully visible when this is exactly 0.
    /// </summary>
    private int _fullLayerCount;
    /// <summary>
    /// Decremented once per layer; while it is still above 0 after that, every cube of the new
    /// layer is hidden, which makes a gap.
    /// </summary>
    private int _nrOfEmptyRowsAllowed;
    /// <summary>
    /// Layers left until the next path cube gets a power-up.
    /// </summary>
    private int _powerupCount;
    /// <summary>
    /// _revealPathCount, _revealDeadendCount, _fillCount and _noDecorationCount are effect
    /// countdowns measured in created layers; the code only tests them for being above 0, so going
    /// negative is harmless.
    /// </summary>
    private int _revealPathCount;
    private int _revealDeadendCount;
    private int _fillCount;
    private int _noDecorationCount;
    /// <summary>
    /// After layer 100, layers left until _cubeChance is rolled again for a new section.
    /// </summary>
    private int _nextSectionCount;

    /// <summary>
    /// Both recomputed on every new layer by UpdateDeadendInfo.
    /// </summary>
    private int _deadendCount;
    private int _maxDeadendHeight;

    /// <summary>
    /// Added to a cube's layer id to form the score, and subtracted again when score markers are
    /// placed.
    /// </summary>
    private int _bonusPoints;
    /// <summary>
    /// _comboCount counts consecutive jumps in the same direction; _powerupComboCount counts
    /// pick-ups since the last missed one; _scorePowerUpCount is the number of extra score pick-ups
    /// still owed to the following path cubes.
    /// </summary>
    private int _comboCount;
    private int _powerupComboCount;
    private int _scorePowerUpCount;

    /// <summary>
    /// Blink phase that _bounceColor is derived from; that colour is pushed to every cube each
    /// frame.
    /// </summary>
    private float _bounceProgress;
    private UnityEngine.Color _bounceWarningColor = RXColor.GetColorFromHex(0xD10724);
    private UnityEngine.Color _bounceColor;
    /// <summary>
    /// Bounce cubes may appear only once _noBounceCount reaches 0. _bounceCount is the length of
    /// the current bounce phase, and _bounceChance is the percent chance per eligible cube.
    /// </summary>
    private int _noBounceCount;
    private int _bounceCount;
    private int _bounceChance;

    private bool _screenshotMade;

    private Ball _ball;

    /// <summary>
    /// Queue of at most two pending horizontal directions. When it is empty, _lastJumpDirX is the
    /// direction the ball keeps using.
    /// </summary>
    private List<int> _jumpDirX = new List<int>();

    private int _lastJumpDirX;
    private int _jumpDirY;

    /// <summary>
    /// In every pool, objects lists the instances currently handed out, and PutObject takes one
    /// back off that list.
    /// </summary>
    private ObjectPool<CubeRow> _cubeRows = new ObjectPool<CubeRow>(() => { return new CubeRow(); }, 50);
    private ObjectPool<Cube> _cubes = new ObjectPool<Cube>(() => { return new Cube(); }, 150);
    private ObjectPool<Floater> _floaters = new ObjectPool<Floater>(() => { return new Floater(); }, 0);
    private ObjectPool<ScoreMarker> _scoreMarkers = new ObjectPool<ScoreMarker>(() => { return new ScoreMarker(); }, 0);

    private ObjectPool<Blast> _blasts = new ObjectPool<Blast>(() => { return new Blast(); }, 0);
    private ObjectPool<Flash> _flashes = new ObjectPool<Flash>(() => { return new Flash(); }, 0);
    private Spikes _spikes;

    /// <summary>
    /// _offsetX and _offsetY are the cube stage position. _startOffsetY is the reference Update
    /// uses to work out how far into a layer spacing the scroll is.
    /// </summary>
    private float _offsetX;
    private float _offsetY;
    private float _startOffsetY;
    private float _currentSpeedX;
    private float _currentSpeedY;
    private float _currentSpeedYModifier = 1.04f;
    private float _currentSpeedBaseY;

    private bool _touched;
    private float _touchedTime;
    private Vector2 _touchOffset;

    private bool _shaking;
    private float _shakeTime;
    private float _shakeAmount = 5;

    /// <summary>
    /// Cubes, decorations, ball and effects all live on this stage, so its scale and position move
    /// them together.
    /// </summary>
    private FStage _cubeStage = QubesMain.stageGame;

    /// <summary>
    /// Weighted bags: power-ups are score 46, path 2, dead-ends 2 and fill 3 out of 53. Extra score
    /// rows are 0 with weight 50, 2 with weight 10 and 4 with weight 5.
    /// </summary>
    private ShuffleBag<PowerupTypes> _shuffleBagPowerups = new ShuffleBag<PowerupTypes>();
    private ShuffleBag<int> _shuffleBagScoreRows = new ShuffleBag<int>();

    private Tutorial _tutorial;
    private bool _showTutorial;
    private float _tutorialDelay;
    private float _tutorialProgress;

    private GSpineSprite _spineTest;

    public Game() : base() {
        _cubeGrid = new Cube[MAX_CUBES_WIDE, MAX_CUBES_HIGH];

        // Children added later draw on top, so this order puts cubes under decorations,
        // decorations under the ball, and spikes (added below) above all of them.
        _cubesLayer = new FContainer();
        _cubeStage.AddChild(_cubesLayer);

        _decorationLayer = new FContainer();
        _cubeStage.AddChild(_decorationLayer);
        // Cubes find the decoration container through this static field.
        Cube.decorationLayer = _decorationLayer;

        _ballLayer = new FContainer();
        _cubeStage.AddChild(_ballLayer);

        _ball = new Ball();
        _ball.powerupCollected += PowerupCollected;

        _shuffleBagPowerups.Add(PowerupTypes.Score, 46);
        _shuffleBagPowerups.Add(PowerupTypes.Path, 2);
        _shuffleBagPowerups.Add(PowerupTypes.Deadends, 2);
        _shuffleBagPowerups.Add(PowerupTypes.Fill, 3);

        _shuffleBagScoreRows.Add(0, 50);
        _shuffleBagScoreRows.Add(2, 10);
        _shuffleBagScoreRows.Add(4, 5);

        // scale cube stage to fit width
        FAtlasElement cubeAtlasElement = Futile.atlasManager.GetElementWithName("Cube");
        // A full layer of five cubes is offset by half a cube, so the stage needs 4.5 + 1 cube
        // widths plus spacing. For example, with a 100-unit cube that is 550 + GUI_SPACING, and
        // the stage scales down only when the screen is narrower.
        float cubeStageWidth = (MAX_CUBES_WIDE * 0.5f + 1) * cubeAtlasElement.sourceRect.width + Defines.GUI_SPACING;
        if (cubeStageWidth > Futile.screen.width) {
            _cubeStage.scale = Futile.screen.width / cubeStageWidth;
        }
        
        // scale cube stage to fit height
        float maxHeight = Futile.screen.height * (1 / _cubeStage.scale);
        float maxCubes = maxHeight / LAYER_OFFSET;
        if (maxCubes < 10) {
            _cubeStage.scale = Futile.screen.height / (LAYER_OFFSET * 10);
        }
        
        _spikes = new Spikes();
        _cubeStage.AddChild(_spikes);

        // remove screenshot
        string screenshotFilePath = Path.Combine(Application.persistentDataPath, screenshotName);
        if (File.Exists(screenshotFilePath)) {
            File.Delete(screenshotFilePath);
        }
    }

    /// <summary>
    /// Must run before Intro and Update, because Update reads _lastCubeCreated and the ball's cube,
    /// which are set up here.
    /// </summary>
    public void StartNewGame() {
        Stats.instance.ResetForNewGame();

        // The ball is moved to the ball layer so it draws above the cubes. It goes to the cubes
        // layer only if that leaves it without a stage.
        _ball.RemoveFromContainer();
        _ballLayer.AddChild(_ball);
        if (_ball.stage == null) {
            _cubesLayer.AddChild(_ball); // show ball below cubes
        }
        // Counts one more use of the active ball and saves it before resetting the ball with that
        // info.
        BallInfo ballInfo = BallData.instance.GetBallInfo(BallData.instance.GetActiveBall());
        ballInfo.used++;
        BallData.instance.Save();
        _ball.Reset(ballInfo);

        // Returns every row and cube to their pools. PutObject shrinks objects, so each loop ends
        // once the in-use list is empty.
        while (_cubeRows.objects.Count > 0) {
            CubeRow row = _cubeRows.objects[0];
            row.RemovedFromStage();
            row.RemoveCubes();
            row.RemoveFromContainer();
            _cubeRows.PutObject(row);
        }
        while (_cubes.objects.Count > 0) {
            Cube cube = _cubes.objects.GetLastItem();
            cube.Destroy();
            _cubes.PutObject(cube);
        }
        // The grid still holds references to the pooled cubes, so it is cleared before the first
        // cube is placed.
        ClearCubeGrid();

        while (_floaters.objects.Count != 0) {
            Floater floater = _floaters.objects[0];
            floater.RemoveFromContainer();
            _floaters.PutObject(floater);
        }

        while (_scoreMarkers.objects.Count != 0) {
            ScoreMarker scoreMarker = _scoreMarkers.objects[0];
            scoreMarker.RemoveFromContainer();
            _scoreMarkers.PutObject(scoreMarker);
        }

        _offsetX = 0;
        // Puts the first layer three scaled spacings below the top edge. For example, halfHeight
        // 240 at scale 1 gives 240 - 177 = 63.
        _offsetY = Futile.screen.halfHeight - LAYER_OFFSET * _cubeStage.scale * 3;
        _startOffsetY = _offsetY;
        _currentSpeedX = 0;
        _currentSpeedY = 0;
        _currentSpeedBaseY = 225;

        _jumpDirX.Clear();
        // A starting direction of -1 makes the first Switch call JumpRight, while a first JumpLeft
        // queues nothing and just reuses -1.
        _lastJumpDirX = -1;
        _jumpDirY = 0;

        x = 0;
        y = 0;

        _shaking = false;
        _shakeTime = 0;
        _shakeAmount = 4;
        _cubeStage.x = 0;
        _cubeStage.y = 0;

        _touched = false;

        // Layer 0 holds a single cube in the middle column (9 / 2 = 4) of row 0.
        CubeRow firstRow = _cubeRows.GetObject();
        Cube firstCube = _cubes.GetObject();
        firstCube.Reset();
        firstCube.cubeId = 0;
        firstCube.layerId = 0;
        firstCube.x = _offsetX;
        firstCube.y = 0;
        AddCube(firstCube, MAX_CUBES_WIDE / 2, 0, firstRow);

        _nrOfCubesCreated = 1;
        _nrOfLayersCreated = 1;
        _lastCubeCreated = firstCube;
        _lastCubeAdded = firstCube;

        _revealPathCount = 0;
        _revealDeadendCount = 0;
        _fillCount = 0;
        _noDecorationCount = 0;
        _nextSectionCount = 10;

        _nrOfEmptyRowsAllowed = 0;
        _comboCount = 0;
        _powerupComboCount = 0;
        _scorePowerUpCount = 0;

        _noBounceCount = 50;
        _bounceCount = 10;
        _bounceChance = 10;

        // The path starts on the first cube's column and heads right for two layers before its
        // first turn.
        _pathDir = 1;
        _pathDirCount = 2;
        _pathX = firstCube.cubeX;

        _fullLayerCount = 0;
        // The first power-up arrives after 15 more layers.
        _powerupCount = 15;

        _bonusPoints = 0;

        _ball.MoveToCube(firstCube);
        firstCube.SetColor(RXColor.GetColorFromHex(0xBDF42B), true);

        // add score markers
        if (Stats.instance.scoreRecord > 12) {
            ScoreMarker scoreMarker = _scoreMarkers.GetObject();
            scoreMarker.Reset(TextManager.GetInstance().GetText("CUBES_OVERALL_RECORD"), Stats.instance.scoreRecord);
            scoreMarker.yBase = -(scoreMarker.score - _bonusPoints) * LAYER_OFFSET * _cubeStage.scale + _offsetY;
            QubesMain.stageGui.AddChild(scoreMarker);
        }
        if (Stats.instance.scoreDailyRecord > 12 && Stats.instance.scoreDailyRecord != Stats.instance.scoreRecord) {
            ScoreMarker scoreMarker = _scoreMarkers.GetObject();
            scoreMarker.Reset(TextManager.GetInstance().GetText("CUBES_DAILY_RECORD"), Stats.instance.scoreDailyRecord);
            scoreMarker.yBase = -(scoreMarker.score - _bonusPoints) * LAYER_OFFSET * _cubeStage.scale + _offsetY;
            QubesMain.stageGui.AddChild(scoreMarker);
        }
        if (Stats.instance.scorePrevious > 12 && Stats.instance.scorePrevious != Stats.instance.scoreRecord && Stats.instance.scorePrevious != Stats.instance.scoreDailyRecord) {
            ScoreMarker scoreMarker = _scoreMarkers.GetObject();
            scoreMarker.Reset(TextManager.GetInstance().GetText("CUBES_PREVIOUS_SCORE"), Stats.instance.scorePrevious);
            scoreMarker.yBase = -(scoreMarker.score - _bonusPoints) * LAYER_OFFSET * _cubeStage.scale + _offsetY;
            QubesMain.stageGui.AddChild(scoreMarker);
        }
        // The average is truncated so it can be compared to the integer scores, but the threshold
        // test uses the unrounded value.
        int scoreAverage = (int)Stats.instance.scoreAverage;
        if (Stats.instance.scoreAverage > 12 && scoreAverage != Stats.instance.scoreRecord && scoreAverage != Stats.instance.scoreDailyRecord && scoreAverage != Stats.instance.scorePrevious) {
            ScoreMarker scoreMarker = _scoreMarkers.GetObject();
            scoreMarker.Reset(TextManager.GetInstance().GetText("CUBES_AVERAGE_SCORE"), scoreAverage);
            scoreMarker.yBase = -(scoreMarker.score - _bonusPoints) * LAYER_OFFSET * _cubeStage.scale + _offsetY;
            QubesMain.stageGui.AddChild(scoreMarker);
        }
        
        // remove screenshot
        string screenshotFilePath = Path.Combine(Application.persistentDataPath, screenshotName);
        if (File.Exists(screenshotFilePath)) {
            File.Delete(screenshotFilePath);
        }
        _screenshotMade = false;

        // Pre-builds layers until the newest cube is two screen heights below the centre, so the
        // view starts full.
        while (_lastCubeCreated.y * _cubeStage.scale + _offsetY > -Futile.screen.height * 2) {
            CreateNewLayer();
        }
    }

    /// <summary>
    /// Setting Playing is what lets Update scroll the stage and fire jumps. The tutorial is created
    /// once and reused, and players whose record is above 25 get a two-second delay before it
    /// grows.
    /// </summary>
    public void Intro() {
        if (_tutorial == null) {
            _tutorial = new Tutorial(-Futile.screen.halfHeight + 75);
        }
        _tutorial.scale = 0;
        _showTutorial = true;
        _tutorialDelay = Stats.instance.scoreRecord > 25 ? 2 : 0;
        _tutorialProgress = 0;

        QubesMain.stageGui.AddChild(_tutorial);

        _state = GameStates.Playing;
    }

    public Ball ball {
        get { return _ball; }
    }

    public bool touched {
        get { return _touched; }
    }

    public GameStates state {
        get { return _state; }
        set { _state = value; }
    }

    public float offsetX {
        get { return _offsetX; }
    }

    public float offsetY {
        get { return _offsetY; }
    }

    /// <summary>
    /// Returns the newest queued direction, or the current direction when nothing is queued.
    /// </summary>
    public int GetLastJumpDirX() {
        if (_jumpDirX.Count > 0) {
            return _jumpDirX[_jumpDirX.Count - 1];
        }
        return _lastJumpDirX;
    }

    /// <summary>
    /// A direction is queued only if it differs from the last effective one and fewer than two are
    /// pending, so the queue holds at most an alternating pair. The jump runs now only if the ball
    /// is resting; otherwise Update consumes the queue at the next layer crossing.
    /// </summary>
    public void JumpLeft() {
        if (_jumpDirX.Count < 2 && GetLastJumpDirX() != -1) {
            _jumpDirX.Add(-1);
        }
        _jumpDirY = -1;
        if (_ball.state == BallStates.OnCube) {
            Jump();
        }
    }
    public void JumpRight() {
        if (_jumpDirX.Count < 2 && GetLastJumpDirX() != 1) {
            _jumpDirX.Add(1);
        }
        _jumpDirY = -1;
        if (_ball.state == BallStates.OnCube) {
            Jump();
        }
    }
    /// <summary>
    /// Flips to the opposite of the most recent effective direction.
    /// </summary>
    public void Switch() {
        if (GetLastJumpDirX() == 1) {
            JumpLeft();
        } else {
            JumpRight();
        }
    }
    /// <summary>
    /// Moves the ball one step to the next-newer row, taking one queued direction if there is one.
    /// Both input handlers and Update call it.
    /// </summary>
    private void Jump() {
        // reset ball and cube colors
        if (_currentSpeedY == 0) {
            _ball.cube.SetColor(_ball.GetCubeColor(), true);
        }

        // get next cube, else jump off
        int prevDirX = _lastJumpDirX;
        int dirX = 0;
        if (_jumpDirX.Count > 0) {
            dirX = _jumpDirX[0];
            _lastJumpDirX = dirX;
            _jumpDirX.RemoveAt(0);
        } else {
            dirX = _lastJumpDirX;
        }
        // Normal target: one column over, one row newer. A bounce cube doubles both, so from (4,
        // 10) going right the ball lands on (6, 8).
        Cube nextCube = GetCube(_ball.cube.cubeX + dirX, _ball.cube.cubeY + _jumpDirY);

        if (_ball.cube.isBounce) {
            nextCube = GetCube(_ball.cube.cubeX + dirX * 2, _ball.cube.cubeY + _jumpDirY * 2);
        }

        if (nextCube != null) {
            if (_ball.cube.isBounce) {
                // Counted as a gap hop when the bounce skips over an empty or hidden diagonal
                // cell.
                Cube nextCubeRegular = GetCube(_ball.cube.cubeX + dirX, _ball.cube.cubeY + _jumpDirY);
                if (nextCubeRegular == null) {
                    Stats.instance.gapHopsGame++;
                    Stats.instance.gapHopsTotal++;
                }
            }

            _ball.JumpToCube(nextCube);

            // Score is layer id - 1 + bonus, and it only rises; landing on layer 11 with no bonus
            // gives 10. The perfect record moves only while no pick-up has been missed.
            if (nextCube.layerId - 1 + _bonusPoints > Stats.instance.scoreGame) {
                Stats.instance.scoreGame = nextCube.layerId - 1 + _bonusPoints;

                if (Stats.instance.pickUpsMissedGame <= 0 && Stats.instance.scoreGame > Stats.instance.scoreGamePerfectRecord) {
                    Stats.instance.scoreGamePerfectRecord = Stats.instance.scoreGame;
                }
            }
        } else {
            // No target means the ball falls. It moves under the cubes layer and is placed in
            // front of the row it passes, so later rows can cover it.
            _ball.RemoveFromContainer();
            _cubesLayer.AddChild(_ball); // show ball below cubes

            _ball.JumpOff(dirX, _jumpDirY);

            if (_ball.cube.isBounce) {
                Cube lastCubeInRow = GetLastCubeInRow(_ball.cube.cubeY - 1);
                if (lastCubeInRow != null) {
                    _ball.MoveInFrontOfOtherNode(lastCubeInRow.cubeRow);
                }
            } else {
                _ball.MoveInFrontOfOtherNode(ball.cube.cubeRow);
            }
        }

        // prevDirX is the direction before this jump's queue entry was taken, so the combo grows
        // only while the direction stays the same.
        if (dirX != prevDirX) {
            _comboCount = 0;
        } else {
            _comboCount++;
        }
    }

    private void PowerupCollectedScore(Powerup powerup) {
        AddFloater(_ball.x, _ball.y + _ball.height * 0.5f, 1);

        Stats.instance.coinsBalance++;
        Stats.instance.coinsCollectedGame++;
        Stats.instance.coinsCollectedTotal++;
    }

    /// <summary>
    /// The next 20 created layers colour their path cube. Existing visible cubes change colour
    /// after a delay of distance / 750, so a cube 375 units away reacts after 0.5 seconds and the
    /// effect spreads out from the pick-up.
    /// </summary>
    private void PowerupCollectedPath(Powerup powerup) {
        _revealPathCount = 20;

        _shaking = true;
        _shakeTime = 0.35f;
        _shakeAmount = 4;

        Cube cube = powerup.cube;
        for (int i = 0; i < MAX_CUBES_WIDE; i++) {
            for (int j = 0; j < MAX_CUBES_HIGH; j++) {
                Cube c = GetCube(i, j);
                if (c != null) {
                    float distance = NMMath.calcDistance(c.x, c.y, cube.x, cube.y);
                    float delay = distance / 750;
                    if (c.path) {
                        c.SetColor(Defines.COLOR_PATH, false, delay);
                    } else {
                        c.BlinkColor(Defines.COLOR_PATH, delay);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same ripple as the path reveal, but for dead-ends. Row 0 is skipped because
    /// UpdateDeadendInfo never checks it.
    /// </summary>
    private void PowerupCollectedDeadends(Powerup powerup) {
        _revealDeadendCount = 20;

        _shaking = true;
        _shakeTime = 0.35f;
        _shakeAmount = 4;

        Cube cube = powerup.cube;
        for (int i = 0; i < MAX_CUBES_WIDE; i++) {
            for (int j = 1; j < MAX_CUBES_HIGH; j++) {
                Cube c = GetCube(i, j);
                if (c != null) {
                    float distance = NMMath.calcDistance(c.x, c.y, cube.x, cube.y);
                    float delay = distance / 750;
                    if (c.deadend) {
                        c.SetColor(Defines.COLOR_DEADEND, false, delay);
                    } else {
                        c.BlinkColor(Defines.COLOR_DEADEND, delay);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Scans from 20 rows behind the pick-up (negative rows just return null). Hidden cubes appear
    /// with the ripple, and decorations are removed only on rows newer than the pick-up, which are
    /// the ones still ahead of the ball.
    /// </summary>
    private void PowerupCollectedFill(Powerup powerup) {
        _fillCount = 20;

        _shaking = true;
        _shakeTime = 0.35f;
        _shakeAmount = 4;

        Cube cube = powerup.cube;
        for (int i = 0; i < MAX_CUBES_WIDE; i++) {
            for (int j = cube.cubeY - 20; j < MAX_CUBES_HIGH; j++) {
                Cube c = GetCube(i, j);
                if (c != null) {
                    float distance = NMMath.calcDistance(c.x, c.y, cube.x, cube.y);
                    float delay = distance / 750;
                    c.BlinkColor(Defines.COLOR_FILL, delay);

                    if (c.hasDecoration && c.cubeY < cube.cubeY) {
                        c.RemoveDecoration();
                    }
                } else {
                    Cube c2 = GetInvisibleCube(i, j);
                    if (c2 != null) {
                        float distance = NMMath.calcDistance(c2.x, c2.y, cube.x, cube.y);
                        float delay = distance / 750;
                        c2.BlinkColor(Defines.COLOR_FILL, delay);
                        c2.Appear(delay);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Subscribed to the ball's powerupCollected event. It dispatches by type, then shows 15 spikes
    /// in random directions reaching 140 units, plus a flash. Score pick-ups get no blast.
    /// </summary>
    private void PowerupCollected(Powerup powerup) {
        UnityEngine.Color color = UnityEngine.Color.yellow;
        bool addBlast = true;

        switch (powerup.powerupType) {
        case PowerupTypes.Score:
            PowerupCollectedScore(powerup);
            color = Defines.COLOR_SCORE_POWERUP;
            addBlast = false;
            break;
        case PowerupTypes.Path:
            PowerupCollectedPath(powerup);
            color = Defines.COLOR_PATH_POWERUP;
            break;
        case PowerupTypes.Deadends:
            PowerupCollectedDeadends(powerup);
            color = Defines.COLOR_DEADEND_POWERUP;
            break;
        case PowerupTypes.Fill:
            PowerupCollectedFill(powerup);
            color = Defines.COLOR_FILL_POWERUP;
            break;
        }

        float x = _ball.x;
        float y = _ball.y + _ball.height * 0.5f;
        for (int i = 0; i < 15; i++) {
            float angle = NMRandom.Float(Mathf.PI * 2);
            _spikes.AddSpikeOn(x, y, x + Mathf.Cos(angle) * 140, y + Mathf.Sin(angle) * 140, 1, color);
        }

        if (addBlast) {
            AddBlast(x, y, color, LAYER_OFFSET * 15, 0.6f);
        }
        AddFlash(x, y, color, 0.7f, false);

        // Pitch rises with consecutive pick-ups, from 1 up to 1.5 at 20; for example, the 10th in
        // a row plays at 1.25.
        float pitch = NMMath.Lerp_clamp_ease(1, 1.5f, _powerupComboCount / 20f, EaseMethods.easeMethodLinear);
        SoundPlayer.instance.PlaySound("Collect", pitch, 1);
        if (addBlast) {
            SoundPlayer.instance.PlaySound("Blast", 1, 0.7f);
        }

        _powerupComboCount++;
    }

    /// <summary>
    /// Blasts and flashes are pooled and taken back by UpdateBlastsAndFlashes once they report
    /// obsolete.
    /// </summary>
    private void AddBlast(float x, float y, UnityEngine.Color color, float radiusEnd, float speed) {
        Blast blast = _blasts.GetObject();
        blast.x = x;
        blast.y = y;
        blast.color = color;
        blast.speed = speed;
        blast.radiusEnd = radiusEnd;
        _cubeStage.AddChild(blast);
    }

    private void AddFlash(float x, float y, UnityEngine.Color color, float size, bool showHalo) {
        Flash flash = _flashes.GetObject();
        flash.x = x;
        flash.y = y;
        flash.color = color;
        flash.size = size;
        flash.showHalo = showHalo;
        _cubeStage.AddChild(flash);
    }

    private void AddFloater(float x, float y, int value) {
        Floater floater = _floaters.GetObject();
        floater.Reset();
        floater.x = x;
        floater.y = y;
        floater.text = "+" + value;
        floater.Update(0);
        _cubesLayer.AddChild(floater);
    }

    /// <summary>
    /// Keeps the grid cell, the cube's own coordinates and its row in step; callers pass row 0 for
    /// new layers.
    /// </summary>
    private void AddCube(Cube cube, int cubeX, int cubeY, CubeRow row) {
        cube.cubeX = cubeX;
        cube.cubeY = cubeY;
        _cubeGrid[cubeX, cubeY] = cube;
        cube.Update(0);

        cube.cubeRow = row;
        row.AddCube(cube);
    }

    /// <summary>
    /// Returns null for out-of-range cells, empty cells and hidden cubes, so hidden cubes count as
    /// gaps for jumping and dead-end checks.
    /// </summary>
    private Cube GetCube(int cubeX, int cubeY) {
        if (cubeX < 0 || cubeX >= MAX_CUBES_WIDE) {
            return null;
        }
        if (cubeY < 0 || cubeY >= MAX_CUBES_HIGH) {
            return null;
        }
        if (_cubeGrid[cubeX, cubeY] != null && !_cubeGrid[cubeX, cubeY].isVisible) {
            return null;
        }
        return _cubeGrid[cubeX, cubeY];
    }

    /// <summary>
    /// Like GetCube but also returns hidden cubes, for code that needs to reveal or locate them.
    /// </summary>
    private Cube GetInvisibleCube(int cubeX, int cubeY) {
        if (cubeX < 0 || cubeX >= MAX_CUBES_WIDE) {
            return null;
        }
        if (cubeY < 0 || cubeY >= MAX_CUBES_HIGH) {
            return null;
        }

        return _cubeGrid[cubeX, cubeY];
    }

    /// <summary>
    /// Scans from the right, so it returns the rightmost cube, hidden or not, or null for an empty
    /// row.
    /// </summary>
    private Cube GetLastCubeInRow(int cubeY) {
        for (int cubeX = MAX_CUBES_WIDE - 1; cubeX >= 0; cubeX--) {
            Cube cube = GetInvisibleCube(cubeX, cubeY);
            if (cube != null) {
                return cube;
            }
        }
        return null;
    }

    private void RemoveCube(Cube cube) {
        _cubeGrid[cube.cubeX, cube.cubeY] = null;
        cube.RemoveFromContainer();
    }

    private void ClearCubeGrid() {
        for (int i = 0; i < MAX_CUBES_WIDE; i++) {
            for (int j = 0; j < MAX_CUBES_HIGH; j++) {
                _cubeGrid[i, j] = null;
            }
        }
    }

    /// <summary>
    /// Walks each column from the top down so every cell copies its lower neighbour before that
    /// neighbour is overwritten. The cube's cubeY is bumped to match its new cell, row 0 is cleared
    /// for the new layer, and the old top row is discarded.
    /// </summary>
    private void ShiftCubeGridUp() {
        for (int i = 0; i < MAX_CUBES_WIDE; i++) {
            for (int j = MAX_CUBES_HIGH - 1; j >= 0; j--) {
                if (j == 0) {
                    _cubeGrid[i, j] = null;
                } else {
                    _cubeGrid[i, j] = _cubeGrid[i, j - 1];
                    if (_cubeGrid[i, j] != null) {
                        _cubeGrid[i, j].cubeY++;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Hidden cubes count as empty because GetCube filters them out.
    /// </summary>
    private bool IsRowEmpty(int cubeY) {
        for (int i = 0; i < MAX_CUBES_WIDE; i++) {
            Cube c = GetCube(i, cubeY);
            if (c != null) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// A cube is a dead-end when both forward diagonals (row y - 1) are missing or already
    /// dead-ends, unless that forward row is entirely empty. Rows are walked from newest to oldest,
    /// so dead-ends spread backwards in a single pass.
    /// </summary>
    private void UpdateDeadendInfo() {
        _deadendCount = 0;
        _maxDeadendHeight = 0;
        for (int y = 1; y < MAX_CUBES_HIGH; y++) {
            bool rowAboveEmpty = IsRowEmpty(y - 1);
            for (int x = 0; x < MAX_CUBES_WIDE; x++) {
                Cube cube = GetCube(x, y);
                if (cube != null) {
                    cube.deadendHeight = 0;

                    Cube cubeL = GetCube(x - 1, y - 1);
                    Cube cubeR = GetCube(x + 1, y - 1);

                    // simple shadow
                    if (((cubeR != null) != cube.shadowOn) && Settings.instance.qualityLevel == QualityLevel.High) {
                        cube.SetShadow(cubeR != null);
                    }

                    // A bounce cube lands two rows ahead, so its dead-end test looks at those
                    // cells instead.
                    if (cube.isBounce) {
                        cubeL = GetCube(x - 2, y - 2);
                        cubeR = GetCube(x + 2, y - 2);
                    }

                    if (cubeL == null || cubeL.deadend) {
                        if (cubeR == null || cubeR.deadend) {
                            if (!rowAboveEmpty) {
                                if (!cube.deadend && _revealDeadendCount > 0) {
                                    cube.SetColor(Defines.COLOR_DEADEND, true);
                                }
                                cube.deadend = true;

                                if (cubeL != null && cubeR != null) {
                                    // deadendHeight counts how many dead-end steps lead into the
                                    // trap. For example, a cube whose only forward neighbour is a
                                    // dead-end of height 0 gets height 1.
                                    cube.deadendHeight = System.Math.Max(cubeL.deadendHeight, cubeR.deadendHeight) + 1;
                                } else if (cubeL != null) {
                                    cube.deadendHeight = cubeL.deadendHeight + 1;
                                } else if (cubeR != null) {
                                    cube.deadendHeight = cubeR.deadendHeight + 1;
                                }
                                _maxDeadendHeight = System.Math.Max(_maxDeadendHeight, cube.deadendHeight);

                                _deadendCount++;
                                continue;
                            }
                        }
                    }
                    // A cube that no longer qualifies loses its dead-end flag and gets its default
                    // colour back.
                    if (cube.deadend) {
                        cube.SetColor(cube.defaultColor, false);
                        cube.deadend = false;
                    }
                }
            }
        }

        // find unreachable cubes
        for (int y = MAX_CUBES_HIGH - 3; y >= 0; y--) {
            for (int x = 0; x < MAX_CUBES_WIDE; x++) {
                Cube cube = GetCube(x, y);
                if (cube != null) {
                    Cube cubeL = GetCube(x - 1, y + 1);
                    Cube cubeR = GetCube(x + 1, y + 1);
                    if (cubeL == null && cubeR == null) {
                        cube.unreachable = true;
                    } else {
                        cube.unreachable = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Column distance from the middle column 4; for example, column 6 gives 2.
    /// </summary>
    private int CalcDistToCenter(int cubeX) {
        return System.Math.Abs(MAX_CUBES_WIDE / 2 - cubeX);
    }

    /// <summary>
    /// Builds one layer at row 0. It moves the path, picks visibility and power-ups, updates
    /// dead-ends, adds decorations and bounce cubes, and advances all the per-layer countdowns.
    /// </summary>
    private void CreateNewLayer() {
        // shift existing grid up
        ShiftCubeGridUp();

        // Even layers place five cubes in columns 0, 2, …, 8; odd layers place four in columns 1,
        // 3, 5, 7.
        bool even = (_nrOfLayersCreated % 2 == 0);
        int nrOfCubesThisLayer = even ? MAX_CUBES_WIDE / 2 + 1 : MAX_CUBES_WIDE / 2;
        
        float cubeY = _lastCubeCreated.y - LAYER_OFFSET;
        // Centres the row on x = 0. Five cubes of width w start at -5w/2 + w/2 = -2w and end at
        // +2w.
        float cubeX = -nrOfCubesThisLayer * _lastCubeCreated.width * 0.5f + _lastCubeCreated.width * 0.5f;

        // The path shifts one column per layer, so it always lands on a column this layer uses. At
        // an edge it is clamped (0 or 1 at the low end, 8 or 7 at the high end) and turns around.
        _pathX += _pathDir;
        int maxX = (nrOfCubesThisLayer - 1) * 2 + (even ? 0 : 1);
        if (_pathX < (even ? 0 : 1)) {
            _pathX = even ? 0 : 1;
            _pathDir = 1;
        } else if (_pathX > maxX) {
            _pathX = maxX;
            _pathDir = -1;
        } else {
            _pathDirCount--;
            if (_pathDirCount <= 0) {
                _pathDir *= -1;
                _pathDirCount = NMRandom.Int(7);
            }
        }

        // set cube chance
        if (_nrOfLayersCreated < 100) {
            // Chance falls with the total number of cubes made and wobbles with a cosine, with a
            // floor of 50. For example, layer 0 after one cube gives 85 + 10 - 0.075 = 94.9.
            _cubeChance = 85 + Mathf.Cos(_nrOfLayersCreated * 0.07f) * 10 - _nrOfCubesCreated * 0.075f;
            _cubeChance = System.Math.Max(50, _cubeChance);
        } else {
            // After 100 layers the density runs in sections with a random chance between 25 and
            // 85.
            if (_nextSectionCount-- <= 0) {
                _cubeChance = NMRandom.Range(25, 85);
                _nextSectionCount = NMRandom.Range(3, 12);
            }
        }

        // override
        if (_nrOfLayersCreated < 2) {
            _cubeChance = 100;
        }
        if (_nrOfLayersCreated < 10 && Stats.instance.scoreRecord < 50) {
            _cubeChance = 100;
        }

        CubeRow row = _cubeRows.GetObject();

        // Setting this to 5 yields four hidden layers: it decrements to 4, 3, 2 and 1 (each
        // hidden) and then to 0.
        _nrOfEmptyRowsAllowed--;

        bool noBounceForOneRow = false;
        int noBounceForOneRowX = 0;
        for (int i = 0; i < nrOfCubesThisLayer; i++) {
            int x = i * 2 + (even ? 0 : 1);

            // A cube is visible on a random roll, on the path, or when this is a full layer. A
            // pending gap hides even the path cube.
            bool isVisible = (NMRandom.Int(100) < _cubeChance || x == _pathX || _fullLayerCount == 0);
            if (_nrOfEmptyRowsAllowed > 0) {
                isVisible = false;
            }

            Cube cube = _cubes.GetObject();
            cube.Reset();
            cube.cubeId = _nrOfCubesCreated;
            cube.layerId = _nrOfLayersCreated;
            cube.x = cubeX + i * _lastCubeCreated.width;
            cube.y = cubeY;
            // CalcDefaultColor is called after position and layer are set.
            cube.cubeRowStartX = cubeX;
            cube.CalcDefaultColor();
            cube.SetColor(cube.defaultColor, true);
            cube.isVisible = isVisible;
            AddCube(cube, x, 0, row);

            // path
            if (x == _pathX) {
                cube.path = true;
                if (_revealPathCount > 0) {
                    // During the last four reveal layers the colour fades back toward default; for
                    // example, a count of 4 gives a 0.8 blend.
                    if (_revealPathCount < 5) {
                        float revealColorTime = _revealPathCount / 5f;
                        cube.SetColor(UnityEngine.Color.Lerp(cube.defaultColor, Defines.COLOR_PATH, revealColorTime), true); // transition
                    } else {
                        cube.SetColor(Defines.COLOR_PATH, true);
                    }
                    _revealPathCount--;
                }
            }

            // powerups
            if (x == _pathX) {
                if (_powerupCount == 0) {
                    PowerupTypes powerupType = _shuffleBagPowerups.Next();
                    if (powerupType == PowerupTypes.Deadends) {
                        if (_deadendCount < 2 || _nrOfEmptyRowsAllowed > 0) {
                            powerupType = PowerupTypes.Score;
                        }
                    }
                    if (powerupType == PowerupTypes.Fill) {
                        _noDecorationCount = 25;
                        noBounceForOneRow = true;
                        noBounceForOneRowX = x;
                    }
                    cube.AddPowerUp(powerupType);
                    // After layer 100, a score pick can start a run of 0, 2 or 4 extra score
                    // pick-ups on the following path cubes, capped at 2 before layer 200.
                    if (powerupType == PowerupTypes.Score && _nrOfLayersCreated > 100) {
                        _scorePowerUpCount = _shuffleBagScoreRows.Next();
                        if (_nrOfLayersCreated < 200) {
                            _scorePowerUpCount = System.Math.Min(2, _scorePowerUpCount);
                        }
                    }
                } else if (_scorePowerUpCount > 0) {
                    cube.AddPowerUp(PowerupTypes.Score);
                    _scorePowerUpCount--;
                }
            }

            _lastCubeCreated = cube;
            _nrOfCubesCreated++;
        }

        // After a fill power-up near the middle (at most one column from centre), past layer 25,
        // for players with a record above 50, a four-layer gap opens. Its chance is the layer
        // count in percent, so it is certain from layer 100 on.
        if (noBounceForOneRow && _nrOfLayersCreated > 25 && CalcDistToCenter(noBounceForOneRowX) <= 1 && Stats.instance.scoreRecord > 50 && NMRandom.Int(100) < _nrOfLayersCreated) {
            _nrOfEmptyRowsAllowed = 5;
        }

        _fullLayerCount--;
        if (_fullLayerCount < 0) {
            // The upper bound for the next full-layer interval grows by one every 20 layers, from
            // 4 up to 7.
            int nr = 4 + (int)(_nrOfLayersCreated * 0.05f);
            nr = System.Math.Min(nr, 7);
            _fullLayerCount = NMRandom.Range(3, nr);
        }

        _powerupCount--;
        if (_powerupCount < 0) {
            // The upper bound for the next power-up interval grows by one every 20 layers, from 15
            // up to 25.
            int nr = 15 + (int)(_nrOfLayersCreated * 0.05f);
            nr = System.Math.Min(nr, 25);
            _powerupCount = NMRandom.Range(5, nr);
        }

        // While dead-ends are being revealed, row 1 (the previous layer, whose status has just
        // been settled) is coloured, with a fade over the final three layers.
        UpdateDeadendInfo();
        for (int i = 0; i < MAX_CUBES_WIDE; i++) {
            if (_revealDeadendCount > 0) {
                Cube c = GetCube(i, 1);
                if (c != null && c.deadend) {
                    if (_revealDeadendCount < 4) {
                        float revealColorTime = _revealDeadendCount / 5f;
                        c.SetColor(UnityEngine.Color.Lerp(c.defaultColor, Defines.COLOR_DEADEND, revealColorTime), true); // transition
                    } else {
                        c.SetColor(Defines.COLOR_DEADEND, true);
                    }
                }
            }
        }
        _revealDeadendCount--;

        _fillCount--;

        // A chain of dead-ends more than four steps deep forces the whole new layer visible,
        // unless a gap is in progress.
        if (_maxDeadendHeight > 4 && _nrOfEmptyRowsAllowed <= 0) {
            for (int i = 0; i < nrOfCubesThisLayer; i++) {
                int x = i * 2 + (even ? 0 : 1);
                Cube c = GetInvisibleCube(x, 0);
                if (c != null) {
                    c.isVisible = true;
                }
            }
        }

        // Decoration runs only when not paused by a fill or bounce. Unreachable cubes get a themed
        // tree or pillar, the theme cycling every SECTION_SIZE layers through five kinds. Other
        // cubes get a chip 10% of the time.
        _noDecorationCount--;
        if (_noDecorationCount <= 0) {
            for (int i = 0; i < nrOfCubesThisLayer; i++) {
                int x = i * 2 + (even ? 0 : 1);
                Cube cube = GetCube(x, 0);
                int extraBounceRows = 0;
                if (cube != null) {                
                    if (cube.unreachable) {
                        if (_nrOfLayersCreated == 1 || NMRandom.Int(100) < 50) {
                            int nr = (_nrOfLayersCreated / Defines.SECTION_SIZE) % 5;
                            switch (nr) {
                                case 0: cube.AddDecoration(DecorationTypes.Tree_Summer); break;
                                case 1: cube.AddDecoration(DecorationTypes.Tree_Autum); break;
                                case 2: cube.AddDecoration(DecorationTypes.Tree_Fall); break;
                                case 3: cube.AddDecoration(DecorationTypes.Tree_Winter); break;
                                case 4: cube.AddDecoration(DecorationTypes.Pillar); break;
                            }
                        }
                    } else if (NMRandom.Int(100) < 10) {
                        switch (NMRandom.Int(4)) {
                        case 0: cube.AddDecoration(DecorationTypes.Chip1); break;
                        case 1: cube.AddDecoration(DecorationTypes.Chip2); break;
                        case 2: cube.AddDecoration(DecorationTypes.Chip3); break;
                        case 3: cube.AddDecoration(DecorationTypes.Chip4); break;
                        }
                    }

                    // Bounce cubes appear only during a bounce phase, on even-numbered layers, off
                    // the path, and on cubes that are neither dead-ends nor unreachable. Each one
                    // pauses decorations for three layers.
                    if (_noBounceCount <= 0 && !cube.unreachable && !cube.deadend && extraBounceRows < 2 && x != _pathX && _nrOfLayersCreated % 2 == 0 && NMRandom.Int(100) < _bounceChance) {
                        cube.AddBounce();
                        _noDecorationCount = 3;
                        extraBounceRows++;
                    }
                }
            }
        }

        // check if row is outside view, if so skip
        if (row.stage == null && row.y * _cubeStage.scale + offsetY > -Futile.screen.halfHeight - LAYER_OFFSET) {
            _cubesLayer.AddChild(row);
        }

        // The quiet countdown falls every layer. Once _bounceCount goes below 0, a new cycle rolls
        // the quiet length, the phase length and the chance.
        _noBounceCount--;
        if (_bounceCount < 0) {
            _noBounceCount = NMRandom.Range(10, 50);
            _bounceCount = NMRandom.Range(20, 80);
            _bounceChance = NMRandom.Range(15, 35);
        } else {
            _bounceCount--;
        }

        _nrOfLayersCreated++;
    }

    /// <summary>
    /// Iterates backwards because PutObject removes finished effects from the objects list.
    /// </summary>
    private void UpdateBlastsAndFlashes(float time) {
        int blastCount = _blasts.objects.Count;
        for (int i = blastCount - 1; i >= 0; i--) {
            Blast blast = _blasts.objects[i];
            blast.Update(time);
            if (blast.obsolete) {
                blast.Reset();
                blast.RemoveFromContainer();
                _blasts.PutObject(blast);
            }
        }
        int flashCount = _flashes.objects.Count;
        for (int i = flashCount - 1; i >= 0; i--) {
            Flash flash = _flashes.objects[i];
            flash.Update(time);
            if (flash.obsolete) {
                flash.Reset();
                flash.RemoveFromContainer();
                _flashes.PutObject(flash);
            }
        }
    }

    /// <summary>
    /// Per-frame driver. It handles the tutorial, layer creation, row visibility and recycling,
    /// scrolling, the timing of each jump, game over, and effects.
    /// </summary>
    public void Update(float time) {
        // tutorial
        if (_showTutorial) {
            if (_tutorialDelay > 0) {
                _tutorialDelay -= time;
            } else {
                if (_tutorialProgress < 1) {
                    _tutorialProgress += time * 5;
                    _tutorialProgress = Mathf.Clamp01(_tutorialProgress);
                    _tutorial.scale = NMMath.Lerp_clamp_ease(0, 1, _tutorialProgress, EaseMethods.easeMethodOutBack);
                }
            }
        }
        if (_ball.state != BallStates.OnCube) {
            _showTutorial = false;
            if (_tutorialProgress > 0) {
                _tutorialProgress -= time * 5;
                _tutorialProgress = Mathf.Clamp01(_tutorialProgress);
                _tutorial.scale = NMMath.Lerp_clamp_ease(0, 1, _tutorialProgress, EaseMethods.easeMethodOutBack);
                if (_tutorialProgress <= 0) {
                    _tutorial.RemoveFromContainer();
                }
            }
        }

        // create new cubes
        if (_lastCubeCreated.y * _cubeStage.scale + _offsetY > -Futile.screen.height * 2) {
            for (int i = 0; i < 1; i++) {
                CreateNewLayer();
            }
        }

        // add rows that become visible
        for (int i = 0; i < _cubeRows.objects.Count; i++) {
            CubeRow row = _cubeRows.objects[i];
            if (row.stage == null && row.y * _cubeStage.scale + _offsetY > -Futile.screen.halfHeight - LAYER_OFFSET * 2) {
                _cubesLayer.AddChild(row);
            }
        }

        // bounce animation
        _bounceProgress += time * 10;
        _bounceColor = UnityEngine.Color.Lerp(UnityEngine.Color.white, _bounceWarningColor, Mathf.Clamp01(Mathf.Sin(_bounceProgress) * 1));

        // update cubes
        for (int i = 0; i < _cubes.objects.Count; i++) {
            Cube cube = _cubes.objects[i];
            cube.Update(time);
            cube.bounceColor = _bounceColor;
        }

        // remove rows that are out of view
        for (int i = _cubeRows.objects.Count - 1; i >= 0; i--) {
            CubeRow row = _cubeRows.objects[i];
            if (row.y * _cubeStage.scale + _offsetY > Futile.screen.halfHeight + LAYER_OFFSET) {
                foreach (Cube cube in row.cubes) {
                    RemoveCube(cube);
                    _cubes.PutObject(cube);
                }
                row.RemovedFromStage();
                row.RemoveCubes();
                row.RemoveFromContainer();
                _cubeRows.PutObject(row);
            }
        }

        // update offset
        float newOffsetX = _offsetX;
        // The camera pans toward -0.15 × ball x. Vertical speed ramps toward the base speed while
        // jumping, drops to 0 on a cube, and eases to 0 after the game ends.
        if (_state == GameStates.Playing) {
            newOffsetX = -_ball.x * 0.15f;
            if (_ball.state == BallStates.Jumping) {
                _currentSpeedY = NMMath.Merge(_currentSpeedY, _currentSpeedBaseY, 2000 * time);
            } else {
                _currentSpeedY = 0;
                _currentSpeedBaseY = 225;
            }
        } else {
            _currentSpeedY = NMMath.Merge(_currentSpeedY, 0, 200 * time);
        }
        // Horizontal speed heads toward twice the remaining distance and is clamped at the target
        // so it never overshoots.
        if (_offsetX < newOffsetX) {
            _currentSpeedX = NMMath.Merge(_currentSpeedX, (newOffsetX - _offsetX) * 2, 25 * time);
            _offsetX += _currentSpeedX * time;
            if (_offsetX > newOffsetX) {
                _offsetX = newOffsetX;
                _currentSpeedX = 0;
            }
        } else if (_offsetX > newOffsetX) {
            _currentSpeedX = NMMath.Merge(_currentSpeedX, (newOffsetX - _offsetX) * 2, 25 * time);
            _offsetX += _currentSpeedX * time;
            if (_offsetX < newOffsetX) {
                _offsetX = newOffsetX;
                _currentSpeedX = 0;
            }
        }
        float prevOffsetY = _offsetY;
        _offsetY += _currentSpeedY * _currentSpeedYModifier * _cubeStage.scale * time;

        // move cubes
        _cubeStage.x = _offsetX;
        _cubeStage.y = _offsetY;

        // jump around the cubes
        float yOffset = LAYER_OFFSET * _cubeStage.scale;
        if (_ball.cubeSource != null && _ball.cubeSource.isBounce) {
            yOffset *= 2;
        }
        BallStates prevBallState = _ball.state;
        float prevOffset = RXMath.Mod(prevOffsetY - _startOffsetY, yOffset) / yOffset;
        float currentOffset = RXMath.Mod(_offsetY - _startOffsetY, yOffset) / yOffset;
        if (prevOffset > 0.5f && currentOffset < 0.5f && _state == GameStates.Playing) {
            _ball.Land();
            Jump();

            Stats.instance.jumpsGame++;
            Stats.instance.jumpsTotal++;

            // A power-up left on another column of the landed row counts as missed and breaks the
            // pick-up combo.
            for (int i = 0; i < MAX_CUBES_WIDE; i++) {
                Cube cube = GetCube(i, _ball.cube.cubeY);
                if (cube != null && cube.cubeX != _ball.cube.cubeX && cube.powerup != null) {
                    _powerupComboCount = 0;
                    Stats.instance.pickUpsMissedGame++;
                }
            }

            // Pitch climbs to 1.25 over ten same-direction jumps. The whoosh plays only when the
            // direction changes.
            float pitch = NMMath.Lerp_clamp_ease(1, 1.25f, _comboCount / 10f, EaseMethods.easeMethodLinear);
            SoundPlayer.instance.PlaySound("Score", pitch + NMRandom.Float(0.05f), 0.6f);
            if (_comboCount == 0) {
                SoundPlayer.instance.PlaySound("Whoosh", pitch, 0.8f);
            }
            if (_ball.cubeSource != null && _ball.cubeSource.isBounce) {
                SoundPlayer.instance.PlaySound("Bounce");
            }

            // Every jump nudges the base speed: +0.1 up to 275, +0.05 up to 300, +0.01 up to 325,
            // then it stays fixed. For example, 500 jumps take it from 225 to 275.
            if (_currentSpeedBaseY < 275) {
                _currentSpeedBaseY += 0.1f;
            } else if (_currentSpeedBaseY < 300) {
                _currentSpeedBaseY += 0.05f;
            } else if (_currentSpeedBaseY < 325) {
                _currentSpeedBaseY += 0.01f;
            }
        }
        // The ball gets the layer phase so its jump animation matches the scroll.
        _ball.Update(time, currentOffset);
        // The state check makes this run once per game over: save the ball's record if beaten,
        // then play the delayed sound.
        if (_ball.state == BallStates.Game_Over && _state != GameStates.Game_Over) {
            if (Stats.instance.scoreGame > _ball.ballInfo.record) {
                _ball.ballInfo.record = Stats.instance.scoreGame;
                BallData.instance.Save();
            }

            SoundPlayer.instance.PlaySoundDelayed("Game_Over", 0.25f);
            _state = GameStates.Game_Over;
        }

        // The screenshot is taken once, after the ball's progress passes 1.
        if (_state == GameStates.Game_Over && _ball.progress > 1 && !_screenshotMade) {
            // make screenshot
            Application.CaptureScreenshot(screenshotName);

            _screenshotMade = true;
        }

        for (int i = _floaters.objects.Count - 1; i >= 0; i--) {
            Floater floater = _floaters.objects[i];
            floater.Update(time);
            if (floater.state == FloaterStates.Done) {
                floater.RemoveFromContainer();
                _floaters.PutObject(floater);
            }
        }
        _spikes.Update(time);
        UpdateBlastsAndFlashes(time);

        // Markers follow the horizontal pan and are re-anchored to their layer height every frame
        // as the stage scrolls.
        for (int i = _scoreMarkers.objects.Count - 1; i >= 0; i--) {
            ScoreMarker scoreMarker = _scoreMarkers.objects[i];
            scoreMarker.x = _offsetX;
            scoreMarker.yBase = -(scoreMarker.score - _bonusPoints) * LAYER_OFFSET * _cubeStage.scale + _offsetY;
            scoreMarker.Update(time);
        }

        // shaking
        if (_shaking) {
            if (_shakeTime > 0) {
                _shakeTime -= time;
                _cubeStage.x = _offsetX + NMRandom.Range(-_shakeAmount, _shakeAmount);
                _cubeStage.y = _offsetY + NMRandom.Range(-_shakeAmount, _shakeAmount);
            } else {
                _shaking = false;
                _cubeStage.x = _offsetX;
                _cubeStage.y = _offsetY;
            }
        }
    }
}
