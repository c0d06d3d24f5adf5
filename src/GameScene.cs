/*
 * Drives an endless runner scene. Init builds the HUD, the object pools and a holder with 30 rows
 * of five tiles, and then each ProgressGame call scores one step, recycles the oldest row and, on
 * every fifth call, spawns five new rows and merges their meshes into one. Row layouts come from a
 * five-row int grid in which -1 means undecided, 0 a gap, 1 a tile and 2 a trampoline: SpawnTiles
 * turns the current grid row into GameObjects through CreateNewTile, and CalculateNextProcedural
 * plans the following rows so a walkable path continues. Trampolines, coins and punch boxes go
 * back to queues capped at 25, while other extras are destroyed. EndGame, the continue buttons,
 * CountdownToStart and the pause button move gameState between END, PAUSED and PLAY, and only PLAY
 * lets UpdateScript advance the runner.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using HoppyRunners;

public class GameScene : BaseScene
{
    /// <summary>
    /// NONE is set by Init and becomes START on the next UpdateScript. START waits for a touch
    /// release in CheckInput, PLAY runs the runner, END is set by EndGame and PAUSED is set by the
    /// pause button.
    /// </summary>
    public enum GAME_STATE
    {
        NONE,
        START,
        PLAY,
        END,
        PAUSED
    }
    /// <summary>
    /// Ordered to match the season index. CreateNewTile casts season 0 to 4 straight to this enum
    /// to pick the UV set, so reordering the members changes which season gets which texture.
    /// </summary>
    enum TILE
    {
        GRASS,
        GROUND,
        ICE,
        SAND,
        CEMENT
    }
    /// <summary>
    /// The extra placed on one tile element. FAST, COIN, FOOD and NONE are drawn for tile cells
    /// (1); OBSTACLE, TRAP and PUNCH for gap cells (0); TRAMPOLINE goes on cells marked 2.
    /// </summary>
    enum SPECIAL
    {
        NONE,
        TRAMPOLINE,
        FAST,
        COIN,
        OBSTACLE,
        TRAP,
        PUNCH,
        FOOD
    }

    /// <summary>
    /// . . .
    /// Grass is 60%
    /// Hard is 20%
    /// Trampoline is 20%
    /// . . .
    /// </summary>
    int tileRate = 60;

    ///<summary>
    /// . . .
    /// Obstacle is 33%
    /// Trap is 10%
    /// Punch is 25%
    /// Nothing is 32%
    /// . . .
    /// </summary>

    int generalObstacleRate = 20;
    /// <summary>
    /// ReturnRandomizedTile reads generalObstacleRate, tileRate and this field as consecutive
    /// percent bands. ProgressGame only moves points from tileRate to generalObstacleRate, so the
    /// three keep summing to 100, for example 20+60+20 and then 26+54+20.
    /// </summary>
    int trampolineRate = 20;
    /// <summary>
    /// obstacleRate, trapRate and punchRate are stacked percent bands for gap cells in SpawnTiles.
    /// With 33, 10 and 25, a draw of 0-32 gives an obstacle, 33-42 a trap, 43-67 a punch box and
    /// 68-99 nothing. punchRate grows by 5 at each score milestone, up to 50.
    /// </summary>
    int obstacleRate = 33;
    int trapRate = 10;
    int punchRate = 25;

    /// <summary>
    /// Live rows in spawn order: index 0 is the next row to be recycled and the last entry is the
    /// newest. ProgressGame needs at least seven entries when it reads tiles[6].
    /// </summary>
    public List<GameObject> tiles;
    /// <summary>
    /// Pooled tile elements, each returned untagged, with its collider off and parked at x -2000.
    /// Unlike the three extras queues below, this one has no size cap.
    /// </summary>
    public Queue<GameObject> tileQueue;
    public Queue<GameObject> trampolineQueue;
    public Queue<GameObject> coinQueue;
    public Queue<GameObject> punchBoxQueue;

    Runner runner;
    GameObject holderObject;
    RunnerSkyScript runnerSkyScript;
    Vector3 holderPosition;
    SceneManager sceneManager;
    /// <summary>
    /// Look-ahead grid of five rows by five columns. proceduralIndex is the row SpawnTiles builds
    /// next, and the rows after it hold plans; ShiftProceduralArray keeps the indexes from running
    /// past 4.
    /// </summary>
    int[][] procedural = new int[5][];
    /// <summary>
    /// Row counter that sets each new row's z to -270 + tileIndex * 180 and times the season
    /// changes every 30 rows. ProgressGame lowers it by 300 whenever it shifts the world back, so
    /// new rows still land right after the existing ones.
    /// </summary>
    public int tileIndex = 0;
    /// <summary>
    /// Counts every row created, starting with the eight plain rows in Init. Unlike tileIndex,
    /// nothing here lowers it.
    /// </summary>
    public int recordIndex = 0;
    /// <summary>
    /// Obstacle prefab names, one array per season, indexed by season and then by entry;
    /// CreateObstacle picks from the current season's array.
    /// </summary>
    string[][] obstacleTypes = new string[][] { new string[] { "Tree", "PinkTree" }, new string[] { "DeadTree" }, new string[] { "Snowman", "IceTower" }, new string[] { "Cactus", "SandTower", "PalmTree" }, new string[] { "StreetLamp", "Bin", "StopSign" } };
    public float score = 0;
    public Text scoreText;
    public Text coinText;
    /// <summary>
    /// Season 0 to 4, advanced every 30 rows in SpawnTiles and wrapping back to 0. It selects the
    /// tile UVs, obstacles, food and the camera color.
    /// </summary>
    int season = 0;
    int proceduralIndex = 0;
    /// <summary>
    /// coinRate, fastRate and foodRate are per-mille bands for tile cells, drawn against
    /// Random.Range(0, 1000). Init fills the first two from upgrade values times 10 and sets
    /// foodRate to 200, which ProgressGame lowers toward 125.
    /// </summary>
    int coinRate;
    int fastRate;
    int foodRate;
    public GAME_STATE gameState = GAME_STATE.NONE;
    /// <summary>
    /// InitButtons creates all four buttons, but continueAdButton is only put on the canvas by
    /// EndGame on the first failure, and ContinueGame destroys it after any continue.
    /// </summary>
    Button menuButton, continueAdButton, continueCoinButton, pausePlayButton;
    /// <summary>
    /// Added to score on every ProgressGame call; Init takes it from the mission script.
    /// </summary>
    float scoreMultiplier = 1f;
    /// <summary>
    /// Number of ProgressGame calls. It drives the 300-step world shift, the skip on the first two
    /// calls and the five-row spawn cycle.
    /// </summary>
    public int progressCount;
    /// <summary>
    /// Number of continues used so far. It doubles the coin price each time and decides whether the
    /// ad option is offered.
    /// </summary>
    public int tryCount;
    /// <summary>
    /// Number of completed five-season cycles. CreateObstacle uses it to show each season's
    /// obstacle types in order during the early cycles.
    /// </summary>
    int seasonLoopCount;
    /// <summary>
    /// Reset to 0 when SpawnTiles starts a new season and counted up once per ProgressGame call.
    /// The camera tween fires only on the call where it equals exactly 21.
    /// </summary>
    int colorChangeCount;
    GameObject gameEndText;
    MissionScript missionScript;

    //update the game
    //1-) Spawn tiles if needed and manage position of the elements. Finally, add the tile to the tiles stack.
    //2-) Change the color of the background if needed
    //3-) Move the runner to origin point and tell the sky script to move sky to origin point of runner to be able to reset precision error. This just in every 300 progress
    //4-) Probabilistically, decide tiles should be obstacle, coin or fast in 5 column in a row. Also create a plan if the next tile is above
    //5-) If there are any publick index in this array, generate positions for these. For instance, [[5,5,5,0,0], [-1,-1,-1,-1,-1], [-1,-1,-1,-1,-1]] third array is default, second has blank spaces and first one has a tile. This funcitons creates the second element of the array
    //6-) Create gameObjects and destroy the element when it's not interactable anymore.
    public void ProgressGame()
    {
        // The camera color tween (3 seconds) starts 21 calls after SpawnTiles switched the season,
        // so it lags the spawning of the first new-season rows. The case 0 color is the same one
        // Init sets at the start.
        colorChangeCount++;
        if (colorChangeCount == 21)
        {
            switch (season)
            {
                case 0:
                    Camera.main.DOColor(new Color(0.00f, 0.6313f, 0.5137f), 3);
                    break;
                case 1:
                    Camera.main.DOColor(new Color(0.0235f, 0.3059f, 0.3098f), 3);
                    break;
                case 2:
                    Camera.main.DOColor(new Color(0.6863f, 0.9176f, 0.9176f), 3);
                    break;
                case 3:
                    Camera.main.DOColor(new Color(0.0f, 0.549f, 0.251f), 3);
                    break;
                case 4:
                    Camera.main.DOColor(new Color(0.2471f, 0.3294f, 0.3922f), 3);
                    break;
                default:
                    break;
            }
        }
        progressCount++;
        score += scoreMultiplier;
        scoreText.text = ((int)score).ToString();

        // Difficulty step, taken only when the float score is an exact multiple of 50 (every 50th
        // call with multiplier 1). tileRate loses a tenth of itself, which goes to
        // generalObstacleRate: 60 -> 54 (obstacles 26), 54 -> 49 (31), 49 -> 45 (35), stopping
        // once tileRate is 15 or below. punchRate rises by 5 to a cap of 50, and foodRate falls by
        // 5 to a floor of 125.
        if (score % 50 == 0)
        {
            if (tileRate > 15)
            {
                int reduce = tileRate / 10;
                tileRate -= reduce;
                generalObstacleRate += reduce;
            }
            if (punchRate < 50)
            {
                punchRate += 5;
            }
            if (foodRate > 125)
            {
                foodRate -= 5;
            }
        }

        // Every 300 calls the whole world moves back by 54000 units, which is 300 rows of 180, so
        // z values do not keep growing. The tiles move, the runner and sky jump to the origin, and
        // tileIndex drops by 300 so new rows keep landing right after the shifted ones. Because
        // 300 is a multiple of 30, the season timing in SpawnTiles stays aligned.
        if (progressCount % 300 == 0)
        {
            float moveValue = 54000;
            for (int i = 0; i < tiles.Count; i++)
            {
                Vector3 pos = tiles[i].transform.position;
                pos.z -= moveValue;
                tiles[i].transform.position = pos;
            }
            runner.MoveRunnerToOrigin();
            runnerSkyScript.SetPositionToRunner();
            tileIndex -= 300;
        }

        // The first two calls only update score and visuals; recycling and spawning start on the
        // third call.
        if (progressCount < 3) return;
        //set previous tile collider

        GameObject previousTileSet = tiles[6];
        // Turns on the colliders of the seventh row, so a row only becomes solid when it gets this
        // close. Elements spawned or reused by CreateNewTile start with their colliders off.
        for (int i = previousTileSet.transform.childCount - 1; i >= 0; i--)
        {
            previousTileSet.transform.GetChild(i).GetComponent<BoxCollider>().enabled = true;
        }

        //In here all elements returns to pool and destroyed
        GameObject tileSetFirstElement = tiles[0];
        // Dismantles the oldest row. Each tile element leaves the row, its extras are pooled or
        // destroyed, and the element itself is reset and queued for reuse. The loops walk children
        // from last to first because SetParent removes each child from the list being walked.
        tiles.RemoveAt(0);

        for (int i = tileSetFirstElement.transform.childCount - 1; i >= 0; i--)
        {
            GameObject element = tileSetFirstElement.transform.GetChild(i).gameObject;
            element.transform.SetParent(holderObject.transform);
            for (int j = element.transform.childCount - 1; j >= 0; j--)
            {
                Transform child = element.transform.GetChild(j);
                //element changes parent to holder
                child.SetParent(holderObject.transform);
                //return to pool but need to check pool is full or not
                //trampoline return to pool
                if (child.name == "Trampoline(Clone)")
                {
                    // Each pool holds at most 25 objects and any beyond that are destroyed. Pooled
                    // objects are parked at x -2000, and coins and punch boxes also get their
                    // scale set back to 1.
                    if (trampolineQueue.Count < 25)
                    {
                        child.position = new Vector3(-2000, 0, 0);
                        trampolineQueue.Enqueue(child.gameObject);
                    }
                    else
                    {
                        Destroy(child.gameObject);
                    }
                }
                //coin return to pool
                else if (child.name == "Coin(Clone)")
                {
                    if (coinQueue.Count < 25)
                    {
                        child.position = new Vector3(-2000, 0, 0);
                        child.localScale = new Vector3(1, 1, 1);
                        coinQueue.Enqueue(child.gameObject);
                    }
                    else
                    {
                        Destroy(child.gameObject);
                    }
                }
                //punchBox return to pool
                else if (child.name == "PunchBox(Clone)")
                {
                    if (punchBoxQueue.Count < 25)
                    {
                        child.position = new Vector3(-2000, 0, 0);
                        child.localScale = new Vector3(1, 1, 1);
                        punchBoxQueue.Enqueue(child.gameObject);
                    }
                    else
                    {
                        Destroy(child.gameObject);
                    }
                }
                //other elements destroyed because of creating different element on each instance
                else
                {
                    Destroy(child.gameObject);
                }
            }
            // A pooled element goes back untagged and with its collider off, which is the state
            // CreateNewTile expects; only special tiles get a new tag.
            element.tag = "Untagged";
            element.GetComponent<BoxCollider>().enabled = false;
            element.transform.position = new Vector3(-2000, 0, 0);
            tileQueue.Enqueue(element);
        }
        // Only the newest row of each batch of five carries a combined mesh, hence the null check.
        // That mesh was made with new Mesh(), and Unity does not free mesh assets along with their
        // GameObject, so it is destroyed explicitly.
        MeshFilter combinedFilter = tileSetFirstElement.GetComponent<MeshFilter>();
        if (combinedFilter != null)
        {
            Destroy(combinedFilter.mesh);
        }
        Destroy(tileSetFirstElement);

        // Every fifth call adds five rows, which balances the one row removed per call. The five
        // new rows are then drawn as one mesh on the newest row: each tile element and each
        // trampoline on it adds one mesh, and their own renderers are switched off.
        if (progressCount % 5 == 0)
        {
            for (int i = 0; i < 5; i++)
            {
                SpawnTiles();
            }
            //combine underneath
            GameObject combineTileSet = tiles[tiles.Count - 1];

            MeshFilter mf = combineTileSet.AddComponent<MeshFilter>();
            MeshRenderer mr = combineTileSet.AddComponent<MeshRenderer>();

            int count = 0;
            // The first pass sizes the arrays: one entry per tile element, plus one when the
            // element's first child is tagged TrampolineObject. Five full rows with two
            // trampolines give 25 + 2 = 27.
            for (int i = 0; i < 5; i++)
            {
                int child = tiles[tiles.Count - 1 - i].transform.childCount;
                count += child;
                for (int j = 0; j < child; j++)
                {
                    if (tiles[tiles.Count - 1 - i].transform.GetChild(j).childCount != 0)
                    {
                        Transform tileObject = tiles[tiles.Count - 1 - i].transform.GetChild(j).GetChild(0);

                        if (tileObject.CompareTag("TrampolineObject"))
                        {
                            count += 1;
                        }
                    }
                }
            }

            //create combine array and counter
            MeshFilter[] mfs = new MeshFilter[count];
            CombineInstance[] cis = new CombineInstance[mfs.Length];
            int counter = 0;
            // This pass must match the counting pass exactly, or counter overruns the arrays or
            // leaves combine slots empty. Each transform is converted into the newest row's local
            // space, because that row's renderer draws the combined mesh.
            for (int i = 0; i < 5; i++)
            {
                for (int j = 0; j < tiles[tiles.Count - 1 - i].transform.childCount; j++)
                {
                    mfs[counter] = tiles[tiles.Count - 1 - i].transform.GetChild(j).GetComponent<MeshFilter>();
                    cis[counter].mesh = mfs[counter].mesh;
                    cis[counter].transform = mfs[counter].transform.localToWorldMatrix * combineTileSet.transform.worldToLocalMatrix;
                    mfs[counter].GetComponent<MeshRenderer>().enabled = false;
                    counter++;
                    if (tiles[tiles.Count - 1 - i].transform.GetChild(j).childCount != 0 && tiles[tiles.Count - 1 - i].transform.GetChild(j).GetChild(0).CompareTag("TrampolineObject"))
                    {
                        mfs[counter] = tiles[tiles.Count - 1 - i].transform.GetChild(j).GetChild(0).GetComponent<MeshFilter>();
                        cis[counter].mesh = mfs[counter].mesh;
                        cis[counter].transform = mfs[counter].transform.localToWorldMatrix * combineTileSet.transform.worldToLocalMatrix;
                        mfs[counter].GetComponent<MeshRenderer>().enabled = false;
                        counter++;
                    }
                }
            }

            mf.mesh = new Mesh();
            mf.mesh.CombineMeshes(cis);

            // The material is copied from the newest row's first element, or from the previous
            // row's first element when the newest row has no children.
            if (combineTileSet.transform.childCount != 0)
            {
                mr.material = combineTileSet.transform.GetChild(0).GetComponent<MeshRenderer>().material;
            }
            else
            {
                mr.material = tiles[tiles.Count - 2].transform.GetChild(0).GetComponent<MeshRenderer>().material;
            }
        }
    }

    private void SpawnTiles()
    {
        // A new season starts on every row index divisible by 30. Init leaves tileIndex at 30, so
        // the first row spawned during play already uses season 1; after season 4 the season wraps
        // to 0 and one completed loop is counted.
        if (tileIndex % 30 == 0)
        {
            colorChangeCount = 0;
            season++;
            if (season == 5)
            {
                season = 0;
                seasonLoopCount++;
            }

        }

        // Rows are 180 apart in z, which matches the 54000 = 300 * 180 shift in ProgressGame.
        GameObject newTileSet = new GameObject("T");
        newTileSet.transform.SetParent(holderObject.transform);
        newTileSet.transform.localPosition = new Vector3(0, 0, -270 + tileIndex * 180);

        // Limits each row to at most one punch box.
        bool punchSet = false;
        for (int i = 0; i < 5; i++)
        {

            // Cells still at -1 match no case and stay empty, the same as a gap that drew nothing.
            switch (procedural[proceduralIndex][i])
            {
                case 1:
                    // Tile cell: one draw in 0-999 against stacked per-mille bands. With fastRate
                    // 30, coinRate 50 and foodRate 200, a draw below 30 gives fast, 30-79 a coin,
                    // 80-279 food, and 280 or more a plain tile.
                    int rnd = Random.Range(0, 1000);
                    if (rnd < fastRate)
                    {
                        CreateNewTile(newTileSet, i, SPECIAL.FAST);
                    }
                    else if (rnd < coinRate + fastRate)
                    {
                        CreateNewTile(newTileSet, i, SPECIAL.COIN);
                    }
                    else if (rnd < coinRate + fastRate + foodRate)
                    {
                        CreateNewTile(newTileSet, i, SPECIAL.FOOD);
                    }
                    else
                    {
                        CreateNewTile(newTileSet, i, SPECIAL.NONE);
                    }
                    break;
                case 2:
                    CreateNewTile(newTileSet, i, SPECIAL.TRAMPOLINE);
                    break;
                case 0:
                    // Gap cell: a percent draw against the obstacle, trap and punch bands. A draw
                    // above all the bands, or in the punch band after a punch box was already
                    // placed in this row, leaves the cell empty.
                    int rnd2 = Random.Range(0, 100);
                    if (rnd2 < obstacleRate)
                    {
                        CreateNewTile(newTileSet, i, SPECIAL.OBSTACLE);
                    }
                    else if (rnd2 < (obstacleRate + trapRate))
                    {
                        CreateNewTile(newTileSet, i, SPECIAL.TRAP);
                    }
                    else if (rnd2 < (obstacleRate + trapRate + punchRate) && !punchSet)
                    {
                        CreateNewTile(newTileSet, i, SPECIAL.PUNCH);
                        punchSet = true;
                    }
                    break;
            }
        }

        // Planning has to happen before proceduralIndex moves on, because CalculateNextProcedural
        // reads the current row and writes the rows after it.
        CalculateNextProcedural();

        proceduralIndex++;

        // After three rows the grid is compacted, so the +1 and +2 look-ahead in
        // CalculateNextProcedural stays inside the five rows.
        if (proceduralIndex == 3)
        {
            ShiftProceduralArray();
        }
        tiles.Add(newTileSet);
        this.tileIndex++;
        recordIndex++;
    }

    /// <summary>
    /// Plans the rows after the current one. Each tile (1) fills its own column and its neighbours
    /// in the next row with random values, and each trampoline (2) marks the same columns two rows
    /// ahead as tiles. Only cells still at -1 are written, so earlier plans such as these landing
    /// tiles survive. Example: [0,0,1,0,0] fills columns 1, 2 and 3 of the next row, and
    /// [2,0,0,0,0] sets columns 0 and 1 two rows ahead to 1.
    /// </summary>
    private void CalculateNextProcedural()
    {
        for (int i = 0; i < 5; i++)
        {
            switch (procedural[proceduralIndex][i])
            {
                case 1:
                    switch (i)
                    {
                        case 0:
                            if (procedural[proceduralIndex + 1][0] == -1)
                            {
                                procedural[proceduralIndex + 1][0] = ReturnRandomizedTile();
                            }
                            if (procedural[proceduralIndex + 1][1] == -1)
                            {
                                procedural[proceduralIndex + 1][1] = ReturnRandomizedTile();
                            }
                            break;
                        case 4:
                            if (procedural[proceduralIndex + 1][3] == -1)
                            {
                                procedural[proceduralIndex + 1][3] = ReturnRandomizedTile();
                            }
                            if (procedural[proceduralIndex + 1][4] == -1)
                            {
                                procedural[proceduralIndex + 1][4] = ReturnRandomizedTile();
                            }
                            break;
                        default:
                            if (procedural[proceduralIndex + 1][i - 1] == -1)
                            {
                                procedural[proceduralIndex + 1][i - 1] = ReturnRandomizedTile();
                            }
                            if (procedural[proceduralIndex + 1][i] == -1)
                            {
                                procedural[proceduralIndex + 1][i] = ReturnRandomizedTile();
                            }
                            if (procedural[proceduralIndex + 1][i + 1] == -1)
                            {
                                procedural[proceduralIndex + 1][i + 1] = ReturnRandomizedTile();
                            }
                            break;
                    }
                    break;
                case 2:
                    switch (i)
                    {
                        case 0:
                            if (procedural[proceduralIndex + 2][0] == -1)
                            {
                                procedural[proceduralIndex + 2][0] = 1;
                            }
                            if (procedural[proceduralIndex + 2][1] == -1)
                            {
                                procedural[proceduralIndex + 2][1] = 1;
                            }
                            break;
                        case 4:
                            if (procedural[proceduralIndex + 2][3] == -1)
                            {
                                procedural[proceduralIndex + 2][3] = 1;
                            }
                            if (procedural[proceduralIndex + 2][4] == -1)
                            {
                                procedural[proceduralIndex + 2][4] = 1;
                            }
                            break;
                        default:
                            if (procedural[proceduralIndex + 2][i - 1] == -1)
                            {
                                procedural[proceduralIndex + 2][i - 1] = 1;
                            }
                            if (procedural[proceduralIndex + 2][i] == -1)
                            {
                                procedural[proceduralIndex + 2][i] = 1;
                            }
                            if (procedural[proceduralIndex + 2][i + 1] == -1)
                            {
                                procedural[proceduralIndex + 2][i + 1] = 1;
                            }
                            break;
                    }
                    break;
                default:
                    break;
            }
        }

        // The cell right after a trampoline is forced to a gap, even over an earlier plan. Then,
        // if the next row has no tile or trampoline at all, every tile column of the current row
        // is copied forward, so a walkable column continues whenever the current row has one.
        bool tile = false;
        bool trampoline = false;
        for (int i = 0; i < 5; i++)
        {
            if (procedural[proceduralIndex][i] == 2)
            {
                procedural[proceduralIndex + 1][i] = 0;
            }
            if (procedural[proceduralIndex + 1][i] == 1)
            {
                tile = true;
            }
            else if (procedural[proceduralIndex + 1][i] == 2)
            {
                trampoline = true;
            }
        }

        if (!tile && !trampoline)
        {
            for (int i = 0; i < 5; i++)
            {
                if (procedural[proceduralIndex][i] == 1)
                {
                    procedural[proceduralIndex + 1][i] = 1;

                }
            }
        }
    }

    /// <summary>
    /// Draws one planned cell from percent bands: below generalObstacleRate a gap (0), then
    /// tileRate a tile (1), then trampolineRate a trampoline (2). With 20/60/20, draws 0-19 give a
    /// gap, 20-79 a tile and 80-99 a trampoline. The final return of 0 only applies when the three
    /// rates add up to less than 100.
    /// </summary>
    private int ReturnRandomizedTile()
    {
        int rnd2 = Random.Range(0, 100);
        if (rnd2 < generalObstacleRate)
        {
            return 0;
        }
        else if (rnd2 < generalObstacleRate + tileRate)
        {
            return 1;
        }
        else if (rnd2 < generalObstacleRate + tileRate + trampolineRate)
        {
            return 2;
        }
        return 0;
    }

    /// <summary>
    /// Rows 3 and 4 hold the plans for the next two rows, so they become rows 0 and 1 and building
    /// resumes at row 0. Rows 2 to 4 get fresh arrays of -1 instead of sharing the moved arrays.
    /// </summary>
    private void ShiftProceduralArray()
    {
        procedural[0] = procedural[3];
        procedural[1] = procedural[4];
        for (int i = 2; i < 5; i++)
        {
            procedural[i] = new int[] { -1, -1, -1, -1, -1 };
        }
        proceduralIndex = 0;
    }

    /// <summary>
    /// Builds one element in column columnIndex of the row parent. x is -360 + columnIndex * 180,
    /// so the columns sit at -360, -180, 0, 180 and 360. New instances get their collider turned
    /// off to match pooled ones, and ProgressGame turns it on later.
    /// </summary>
    private void CreateNewTile(GameObject parent, int columnIndex, SPECIAL type)
    {
        GameObject newTileSetElement;
        if (tileQueue.Count != 0)
        {
            newTileSetElement = tileQueue.Dequeue();
        }
        else
        {
            newTileSetElement = (GameObject)Instantiate(Resources.Load("Tile"));
            newTileSetElement.GetComponent<BoxCollider>().enabled = false;
        }

        newTileSetElement.transform.SetParent(parent.transform);
        newTileSetElement.transform.localPosition = new Vector3(-360 + (columnIndex * 180), 0, 0);
        // Every element gets the current season's UVs, including reused elements that still carry
        // an older season's.
        ChangeTileTexture((TILE)season, newTileSetElement);
        switch (type)
        {
            //first if Trampoline
            case SPECIAL.TRAMPOLINE:
                newTileSetElement.tag = "TrampolineTile";
                GameObject trampoline;
                if (trampolineQueue.Count == 0)
                {
                    trampoline = (GameObject)Instantiate(Resources.Load("Trampoline"));
                    trampoline.transform.SetParent(newTileSetElement.transform);
                    trampoline.transform.localPosition = new Vector3(0, 0, 0);
                }
                else
                {
                    trampoline = trampolineQueue.Dequeue();
                    trampoline.transform.SetParent(newTileSetElement.transform);
                    trampoline.transform.localPosition = new Vector3(0, 0, 0);
                }
                break;
            case SPECIAL.FAST:
                newTileSetElement.tag = "FastTile";
                GameObject fast = (GameObject)Instantiate(Resources.Load("FastPowerup"));
                fast.transform.SetParent(newTileSetElement.transform);
                fast.transform.localPosition = new Vector3(0, 0, 0);
                break;
            case SPECIAL.COIN:
                newTileSetElement.tag = "CoinTile";
                GameObject coin;
                if (coinQueue.Count == 0)
                {
                    coin = (GameObject)Instantiate(Resources.Load("Coin"));
                    coin.transform.SetParent(newTileSetElement.transform);
                    coin.transform.localPosition = new Vector3(0, 0, 0);
                }
                else
                {
                    coin = coinQueue.Dequeue();
                    coin.transform.SetParent(newTileSetElement.transform);
                    coin.transform.localPosition = new Vector3(0, 0, 0);
                }
                break;
            case SPECIAL.OBSTACLE:
                CreateObstacle(newTileSetElement);
                break;
            case SPECIAL.TRAP:
                newTileSetElement.tag = "TrapTile";
                GameObject trapObject = (GameObject)Instantiate(Resources.Load("FakeCoin"));
                trapObject.transform.SetParent(newTileSetElement.transform);
                trapObject.transform.localPosition = new Vector3(0, 0, 0);
                break;
            // A punch box goes on a gap next to a tile. It is parented to the gap element, offset
            // 180 toward the neighbouring tile column and turned to face it. Edge columns can only
            // use their one inner neighbour, and middle columns try the left neighbour first, then
            // the right. Without a tile neighbour the gap element is destroyed. The coroutine gets
            // the neighbour's x; for example, column 0 passes -180, the x of column 1.
            case SPECIAL.PUNCH:
                if (columnIndex == 0)
                {
                    if (procedural[proceduralIndex][1] == 1)
                    {
                        newTileSetElement.tag = "PunchTile";
                        GameObject pb = CreatePunchBox(newTileSetElement);
                        pb.transform.localPosition = new Vector3(180, 0, 0);
                        pb.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                        pb.transform.GetChild(2).localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                        StartCoroutine(PutFoodOnPunchBox(parent, -180));
                    }
                    else
                    {
                        // Reparenting takes the element out of the row at once, because Destroy
                        // only takes effect later in the frame; this keeps the row's child list
                        // and the later mesh combine from seeing it.
                        newTileSetElement.transform.SetParent(holderObject.transform);
                        Destroy(newTileSetElement);
                    }
                }
                else if (columnIndex == 4)
                {
                    if (procedural[proceduralIndex][3] == 1)
                    {
                        newTileSetElement.tag = "PunchTile";
                        GameObject pb = CreatePunchBox(newTileSetElement);
                        pb.transform.localPosition = new Vector3(-180, 0, 0);
                        pb.transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
                        pb.transform.GetChild(2).localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
                        StartCoroutine(PutFoodOnPunchBox(parent, 180));
                    }
                    else
                    {
                        newTileSetElement.transform.SetParent(holderObject.transform);
                        Destroy(newTileSetElement);
                    }
                }
                else if (procedural[proceduralIndex][columnIndex - 1] == 1)
                {
                    newTileSetElement.tag = "PunchTile";
                    GameObject pb = (GameObject)Instantiate(Resources.Load("PunchBox"));
                    pb.transform.SetParent(newTileSetElement.transform);
                    pb.transform.localPosition = new Vector3(-180, 0, 0);
                    pb.transform.localRotation = Quaternion.Euler(0, 180, 0);
                    pb.transform.GetChild(2).localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
                    StartCoroutine(PutFoodOnPunchBox(parent, -360 + (columnIndex - 1) * 180));
                }
                else if (procedural[proceduralIndex][columnIndex + 1] == 1)
                {
                    newTileSetElement.tag = "PunchTile";
                    GameObject pb = (GameObject)Instantiate(Resources.Load("PunchBox"));
                    pb.transform.SetParent(newTileSetElement.transform);
                    pb.transform.localPosition = new Vector3(180, 0, 0);
                    StartCoroutine(PutFoodOnPunchBox(parent, -360 + (columnIndex + 1) * 180));
                }
                else
                {
                    newTileSetElement.transform.SetParent(holderObject.transform);
                    Destroy(newTileSetElement);
                }
                break;
            // Food prefabs are indexed by season. In season 1 nothing is placed and no FoodTile
            // tag is set, so the cell acts as a plain tile.
            case SPECIAL.FOOD:
                string[] foodNames = { "Apple", "", "Icecream", "Water", "Hamburger" };
                switch (season)
                {
                    case 1:
                        break;
                    default:
                        newTileSetElement.tag = "FoodTile";
                        GameObject food = (GameObject)Instantiate(Resources.Load(foodNames[season]));
                        food.transform.SetParent(newTileSetElement.transform);
                        food.transform.localPosition = new Vector3(0, 0, 0);
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// Rewrites the UVs of this element's mesh so it shows the given season's area of its texture.
    /// Reading MeshFilter.mesh gives this tile its own mesh copy, so other tiles are not affected.
    /// Unity requires the uv array to be as long as the mesh's vertex count, so the tile mesh must
    /// have 20 vertices.
    /// </summary>
    private void ChangeTileTexture(TILE type, GameObject tile)
    {
        Mesh theMesh = tile.GetComponent<MeshFilter>().mesh;
        Vector2[] uvs = new Vector2[20];
        //change UV co-ordinates to match the desired face
        switch (type)
        {
            case TILE.GRASS:
                uvs[0] = new Vector2(1, 0.921875f);
                uvs[4] = new Vector2(0.84375f, 0.921875f);
                uvs[1] = new Vector2(0.84375f, 0.921875f);
                uvs[5] = new Vector2(0.84375f, 1);
                uvs[2] = new Vector2(0.84375f, 1);
                uvs[6] = new Vector2(1, 1);
                uvs[3] = new Vector2(1, 1);
                uvs[7] = new Vector2(1, 0.921875f);
                uvs[8] = new Vector2(0.8683497f, 0.4827752f);
                uvs[12] = new Vector2(1, 1);
                uvs[9] = new Vector2(0.8683497f, 0.6f);
                uvs[13] = new Vector2(1, 0.9218f);
                uvs[10] = new Vector2(0.9832f, 0.6f);
                uvs[14] = new Vector2(0.84375f, 1);
                uvs[11] = new Vector2(0.9832f, 0.4827752f);
                uvs[15] = new Vector2(0.84375f, 1);
                uvs[16] = new Vector2(1, 1);
                uvs[17] = new Vector2(1, 0.9218f);
                uvs[18] = new Vector2(0.84375f, 0.9218f);
                uvs[19] = new Vector2(0.84375f, 1);
                break;
            case TILE.GROUND:
                uvs[0] = new Vector2(1, 0.828125f);
                uvs[4] = new Vector2(0.84375f, 0.828125f);
                uvs[1] = new Vector2(0.84375f, 0.828125f);
                uvs[5] = new Vector2(0.84375f, 0.90625f);
                uvs[2] = new Vector2(0.84375f, 0.90625f);
                uvs[6] = new Vector2(1, 0.90625f);
                uvs[3] = new Vector2(1, 0.90625f);
                uvs[7] = new Vector2(1, 0.828125f);
                uvs[8] = new Vector2(0.69256f, 0.8597f);
                uvs[12] = new Vector2(1, 0.90625f);
                uvs[9] = new Vector2(0.69256f, 0.977f);
                uvs[13] = new Vector2(1, 0.828125f);
                uvs[10] = new Vector2(0.80743f, 0.977f);
                uvs[14] = new Vector2(0.84375f, 0.828125f);
                uvs[11] = new Vector2(0.80743f, 0.8597f);
                uvs[15] = new Vector2(0.84375f, 0.90625f);
                uvs[16] = new Vector2(1, 0.90625f);
                uvs[17] = new Vector2(1, 0.828125f);
                uvs[18] = new Vector2(0.84375f, 0.828125f);
                uvs[19] = new Vector2(0.84375f, 0.90625f);
                break;
            case TILE.ICE:
                uvs[0] = new Vector2(1, 0.640625f);
                uvs[4] = new Vector2(0.84375f, 0.640625f);
                uvs[1] = new Vector2(0.84375f, 0.640625f);
                uvs[5] = new Vector2(0.84375f, 0.71875f);
                uvs[2] = new Vector2(0.84375f, 0.71875f);
                uvs[6] = new Vector2(1, 0.71875f);
                uvs[3] = new Vector2(1, 0.71875f);
                uvs[7] = new Vector2(1, 0.640625f);
                uvs[8] = new Vector2(0.703125f, 0.5078125f);
                uvs[12] = new Vector2(1, 0.71875f);
                uvs[9] = new Vector2(0.703125f, 0.5859375f);
                uvs[13] = new Vector2(1, 0.640625f);
                uvs[10] = new Vector2(0.78125f, 0.5859375f);
                uvs[14] = new Vector2(0.84375f, 0.640625f);
                uvs[11] = new Vector2(0.78125f, 0.5078125f);
                uvs[15] = new Vector2(0.84375f, 0.71875f);
                uvs[16] = new Vector2(1, 0.71875f);
                uvs[17] = new Vector2(1, 0.640625f);
                uvs[18] = new Vector2(0.84375f, 0.640625f);
                uvs[19] = new Vector2(0.84375f, 0.71875f);
                break;
            case TILE.SAND:
                uvs[0] = new Vector2(1, 0.734375f);
                uvs[4] = new Vector2(0.84375f, 0.734375f);
                uvs[1] = new Vector2(0.84375f, 0.734375f);
                uvs[5] = new Vector2(0.84375f, 0.8125f);
                uvs[2] = new Vector2(0.84375f, 0.8125f);
                uvs[6] = new Vector2(1, 0.8125f);
                uvs[3] = new Vector2(1, 0.8125f);
                uvs[7] = new Vector2(1, 0.734375f);
                uvs[8] = new Vector2(0.7117378f, 0.7036908f);
                uvs[12] = new Vector2(1, 0.8125f);
                uvs[9] = new Vector2(0.7117378f, 0.7818158f);
                uvs[13] = new Vector2(1, 0.734375f);
                uvs[10] = new Vector2(0.7898628f, 0.7818158f);
                uvs[14] = new Vector2(0.84375f, 0.734375f);
                uvs[11] = new Vector2(0.7898628f, 0.7036908f);
                uvs[15] = new Vector2(0.84375f, 0.8125f);
                uvs[16] = new Vector2(1, 0.8125f);
                uvs[17] = new Vector2(1, 0.734375f);
                uvs[18] = new Vector2(0.84375f, 0.734375f);
                uvs[19] = new Vector2(0.84375f, 0.8125f);
                break;
            case TILE.CEMENT:
                uvs[0] = new Vector2(1, 0);
                uvs[4] = new Vector2(0.4296875f, 0);
                uvs[1] = new Vector2(0.71875f, 0);
                uvs[5] = new Vector2(0.4296875f, 0.140625f);
                uvs[2] = new Vector2(0.71875f, 0.140625f);
                uvs[6] = new Vector2(0.7109375f, 0.140625f);
                uvs[3] = new Vector2(1, 0.140625f);
                uvs[7] = new Vector2(0.7109375f, 0);
                uvs[8] = new Vector2(0.71875f, 0.1484375f);
                uvs[12] = new Vector2(0.7109375f, 0.140625f);
                uvs[9] = new Vector2(0.71875f, 0.4296875f);
                uvs[13] = new Vector2(0.7109375f, 0);
                uvs[10] = new Vector2(1, 0.4296875f);
                uvs[14] = new Vector2(0.4296875f, 0);
                uvs[11] = new Vector2(1, 0.1484375f);
                uvs[15] = new Vector2(0.4296875f, 0.140625f);
                uvs[16] = new Vector2(1, 0.140625f);
                uvs[17] = new Vector2(1, 0);
                uvs[18] = new Vector2(0.71875f, 0);
                uvs[19] = new Vector2(0.71875f, 0.140625f);
                break;
            default:
                break;

        }
        //Send modified UV to mesh
        theMesh.uv = uvs;
    }

    #region End Game
    /// <summary>
    /// Ends the run. cause picks the message (Fall, Punch, Trap, Energy or Hit; any other value
    /// keeps the prefab's text). It records the score, sets END, slides the holder back over 2
    /// seconds and lays out the continue options, which ShowButtons then animates in.
    /// </summary>
    public void EndGame(string cause)
    {
        gameEndText = (GameObject)Instantiate(Resources.Load("Texts/GameEndText"));
        gameEndText.transform.SetParent(GameObject.Find("Canvas").transform);
        RectTransform rt = gameEndText.GetComponent<RectTransform>();
        rt.anchoredPosition = new Vector2(0, 0);
        rt.localScale = new Vector3(1, 1, 1);

        Text endCause = gameEndText.GetComponent<Text>();
        switch (cause)
        {
            case "Fall":
                endCause.text = "Oops!";
                break;
            case "Punch":
                endCause.text = "Punched into Oblivion";
                break;
            case "Trap":
                endCause.text = "Baited!";
                break;
            case "Energy":
                endCause.text = "Out of Energy!";
                break;
            case "Hit":
                endCause.text = "BUMP";
                break;
            default: break;
        }
        gameEndText.GetComponent<RectTransform>().DOAnchorMin(new Vector2(0.5f, 0.5f), 0.66f);
        gameEndText.GetComponent<RectTransform>().DOAnchorMax(new Vector2(0.5f, 0.5f), 0.66f);

        pausePlayButton.gameObject.SetActive(false);

        runner.StopAnimation();

        GameManager.SetRecord((int)score);
        gameState = GAME_STATE.END;

        // holderPosition stays at the origin, so the holder slides to z -300; ContinueGame puts it
        // back at holderPosition.
        float zPos = holderPosition.z - 300;

        holderObject.transform.DOMoveZ(zPos, 2f);

        // Listeners are cleared before adding, so after a continue and a second failure only the
        // newest cause reaches OnMenuButtonClicked.
        menuButton.onClick.RemoveAllListeners();
        menuButton.onClick.AddListener(() => { OnMenuButtonClicked(cause); });

        // The ad continue is offered only on the first failure, with the menu button anchored at
        // the bottom centre and the coin button at the bottom right. Later failures show only the
        // menu and coin buttons, a quarter and three quarters of the way across.
        if (tryCount == 0)
        {
            Transform canvasTransform = GameObject.FindWithTag("Canvas").transform;
            continueAdButton.transform.SetParent(canvasTransform);
            RectTransform rt2 = continueAdButton.GetComponent<RectTransform>();
            rt2.anchoredPosition = new Vector2(0, 0);
            rt2.localScale = new Vector3(1, 1, 1);

            // This listener is only added here, and the ad button is destroyed on the first
            // continue, so it cannot be added twice.
            continueAdButton.onClick.AddListener(() => { OnAdButtonClicked(); });

            rt2 = menuButton.GetComponent<RectTransform>();
            rt2.anchorMin = new Vector2(1f / 2, 0f);
            rt2.anchorMax = new Vector2(1f / 2, 0f);

            rt2 = continueCoinButton.GetComponent<RectTransform>();
            rt2.anchorMin = new Vector2(1, 0);
            rt2.anchorMax = new Vector2(1, 0);
            rt2.pivot = new Vector2(1, 1);
        }
        else
        {
            rt = menuButton.GetComponent<RectTransform>();
            rt.anchorMin = new Vector2(1f / 4, 0f);
            rt.anchorMax = new Vector2(1f / 4, 0f);

            rt = continueCoinButton.GetComponent<RectTransform>();
            rt.anchorMin = new Vector2(3f / 4, 0);
            rt.anchorMax = new Vector2(3f / 4, 0);
            rt.pivot = new Vector2(1, 1);
        }

        // Each continue doubles the price: 250 coins for the first, 500 for the second, 1000 for
        // the third. OnCoinButtonClicked works it out the same way.
        int price = (int)(Mathf.Pow(2, tryCount) * 250);
        continueCoinButton.transform.GetChild(0).GetComponent<Text>().text = price.ToString();

        StartCoroutine(ShowButtons());
    }

    /// <summary>
    /// Slides the buttons in by moving their pivots from y 1 to 0 in steps of 0.025, which takes 40
    /// fixed-update steps. The loop stops early if tryCount changes, which happens when a continue
    /// is used, so it cannot override the pivot reset in ContinueGame. The ad button is only
    /// animated when it was shown, at tryCount 0.
    /// </summary>
    IEnumerator ShowButtons()
    {
        float newY = 1;
        int _tryCount = tryCount;
        RectTransform ad = null;
        if (_tryCount == 0)
        {
            ad = continueAdButton.GetComponent<RectTransform>();
        }
        RectTransform coin = continueCoinButton.GetComponent<RectTransform>();
        RectTransform menu = menuButton.GetComponent<RectTransform>();
        while (newY > 0 && _tryCount == tryCount)
        {
            newY -= 0.025f;
            if (ad != null)
            {
                ad.pivot = new Vector2(0, newY);
            }
            coin.pivot = new Vector2(1, newY);
            menu.pivot = new Vector2(0.5f, newY);
            yield return new WaitForFixedUpdate();
        }
    }

    /// <summary>
    /// Leaves for the menu. The score goes to the leaderboard when the player is logged in, the
    /// missions are checked, and the end buttons are destroyed. The ad button may already be gone
    /// after a continue; Unity's == treats a destroyed object as null, so the check covers that
    /// case.
    /// </summary>
    private void OnMenuButtonClicked(string cause)
    {
        if (GameManager.gplayLogged)
        {
            Social.ReportScore((long)score, GPGSIds.leaderboard_best_scores, (bool success) => { });
        }

        //mission operations before going to menu
        missionScript.GameOverCheckMissions((int)score);

        sceneManager.ShowMenuScreen(cause, (int)score);
        Destroy(menuButton.gameObject);
        Destroy(continueCoinButton.gameObject);
        if (continueAdButton != null)
        {
            Destroy(continueAdButton.gameObject);
        }
    }

    /// <summary>
    /// tryCount is raised only after ContinueGame, so ContinueGame still sees the old count, and
    /// the change also stops a running ShowButtons loop. Without enough coins a message panel is
    /// shown and nothing else changes.
    /// </summary>
    private void OnCoinButtonClicked()
    {
        int price = (int)(Mathf.Pow(2, tryCount) * 250);
        if (GameManager.GetCoin() >= price)
        {
            GameManager.DecreaseCoinBy(price);
            ContinueGame();
            tryCount++;
        }
        else
        {
            GameObject messagePanel = (GameObject)Instantiate(Resources.Load("MessagePanel"));
            messagePanel.transform.SetParent(GameObject.FindWithTag("Canvas").transform);
            messagePanel.GetComponent<MessageBoxScript>().Init(null, false);
        }
    }
    #endregion

    /// <summary>
    /// Only requests the ad; this method does not resume the run, which VideoAdCompleted does.
    /// </summary>
    private void OnAdButtonClicked()
    {
        sceneManager.ShowVideoAd();
    }

    /// <summary>
    /// Revives the run. It counts progress on the continue missions, stops the holder's end slide
    /// and puts the holder back at holderPosition, returns the runner to its last position and
    /// resets the UI, and then a three-second countdown restarts play. The runner is moved directly
    /// under the scene object first, so resetting the holder cannot carry it along.
    /// </summary>
    private void ContinueGame()
    {
        switch (missionScript.GetMissionIndex())
        {
            case (int)MissionScript.MISSION.CONTINUE_1:
            case (int)MissionScript.MISSION.CONTINUE_3:
                missionScript.IncreaseIncrementalObjectiveCount();
                break;
        }

        // DOKill stops the slide tween started by EndGame, so it cannot keep moving the holder
        // after the reset below.
        holderObject.transform.DOKill();
        holderObject.transform.DOComplete();
        runner.transform.SetParent(this.transform);
        holderObject.transform.position = holderPosition;
        runner.ReturnToLastPosition();
        runnerSkyScript.SetPositionToRunner();

        // The buttons are anchored to the bottom edge, so pivot y 1 places them just below it, the
        // same start point ShowButtons animates from.
        menuButton.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 1f);
        continueCoinButton.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 1f);
        if (continueAdButton != null)
        {
            Destroy(continueAdButton.gameObject);
        }
        if (gameEndText != null)
        {
            Destroy(gameEndText);
        }
        StartCoroutine(CountdownToStart());
    }

    /// <summary>
    /// In the early season cycles the obstacle list is used in order: season 3 has three entries,
    /// so loops 0, 1 and 2 use entries 0, 1 and 2. Once seasonLoopCount reaches a season's entry
    /// count, entries are picked at random. Season 1 has only one entry, so it always uses that
    /// one.
    /// </summary>
    void CreateObstacle(GameObject newTileSetElement)
    {
        GameObject obstacle;
        if (seasonLoopCount < obstacleTypes[season].Length)
        {
            obstacle = (GameObject)Instantiate(Resources.Load(obstacleTypes[season][seasonLoopCount]));
            obstacle.transform.SetParent(newTileSetElement.transform);
            obstacle.transform.localPosition = new Vector3(0, 0, 0);
        }
        else
        {
            int rnd = Random.Range(0, obstacleTypes[season].Length);
            obstacle = (GameObject)Instantiate(Resources.Load(obstacleTypes[season][rnd]));
            obstacle.transform.SetParent(newTileSetElement.transform);
            obstacle.transform.localPosition = new Vector3(0, 0, 0);
        }
    }

    /// <summary>
    /// The same revive as the coin continue but without the charge; tryCount is raised after
    /// ContinueGame for the same reason.
    /// </summary>
    public void VideoAdCompleted()
    {
        ContinueGame();
        tryCount++;
    }


    /// <summary>
    /// Counts down three seconds, showing the whole seconds left rounded up and shrinking the text
    /// during each second. With 2.4 s left it prints 3 at scale 2.4 - 3 + 1 = 0.4. The loop ends
    /// once the time left is no more than the last frame time.
    /// </summary>
    IEnumerator CountdownToStart()
    {
        Text countdownText = ((GameObject)Instantiate(Resources.Load("Texts/CountdownText"))).GetComponent<Text>();
        countdownText.transform.SetParent(GameObject.FindWithTag("Canvas").transform);
        countdownText.rectTransform.anchoredPosition = new Vector2(0, 0);
        countdownText.rectTransform.sizeDelta = new Vector2(0, 0);
        float timerStart = 3;
        float delta = Time.deltaTime;
        while (timerStart > delta)
        {
            timerStart -= delta;
            delta = Time.deltaTime;
            int timeToPrint = (int)Mathf.Floor(timerStart) + 1;
            countdownText.text = timeToPrint.ToString();

            float scale = timerStart - timeToPrint + 1;
            countdownText.rectTransform.localScale = new Vector3(scale, scale);

            yield return new WaitForFixedUpdate();
        }
        Destroy(countdownText.gameObject);
        // The old state is read before PLAY is set. After a pause the runner simply carries on;
        // otherwise, as after a continue, it is landed and its animation restarted.
        GAME_STATE oldState = this.gameState;
        gameState = GAME_STATE.PLAY;
        if (oldState != GAME_STATE.PAUSED)
        {
            runner.LandingFunction();
            runner.StartAnimation();
        }
        pausePlayButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// Returns a punch box parented to the element, taking one from the pool when it can. A reused
    /// box has its colliders and child scales set to the values below to clear state from its last
    /// use. The caller sets the position and rotation.
    /// </summary>
    GameObject CreatePunchBox(GameObject newTileSetElement)
    {
        GameObject punchBox;
        if (punchBoxQueue.Count == 0)
        {
            punchBox = (GameObject)Instantiate(Resources.Load("PunchBox"));
            punchBox.transform.SetParent(newTileSetElement.transform);
        }
        else
        {
            punchBox = punchBoxQueue.Dequeue();
            punchBox.GetComponent<BoxCollider>().enabled = true;
            punchBox.transform.SetParent(newTileSetElement.transform);
            punchBox.transform.GetChild(1).GetComponent<BoxCollider>().enabled = false;
            punchBox.transform.GetChild(1).localScale = new Vector3(0, 1, 1);
            punchBox.transform.GetChild(2).localScale = new Vector3(0, 1, 0);
        }
        return punchBox;
    }

    /// <summary>
    /// Creates the four buttons once per run. The ad button is not put on the canvas here; EndGame
    /// does that on the first failure. EndGame also attaches the menu button's click handler,
    /// because the handler needs the cause.
    /// </summary>
    private void InitButtons()
    {//in game buttons
        menuButton = ((GameObject)Instantiate(Resources.Load("Buttons/MenuButton"))).GetComponent<Button>();
        continueCoinButton = ((GameObject)Instantiate(Resources.Load("Buttons/ContinueCoinButton"))).GetComponent<Button>();
        continueAdButton = ((GameObject)Instantiate(Resources.Load("Buttons/ContinueAdButton"))).GetComponent<Button>();
        pausePlayButton = ((GameObject)Instantiate(Resources.Load("Buttons/PausePlayButton"))).GetComponent<Button>();

        Transform canvasTransform = GameObject.FindWithTag("Canvas").transform;
        menuButton.transform.SetParent(canvasTransform);
        menuButton.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);

        continueCoinButton.transform.SetParent(canvasTransform);
        continueCoinButton.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);

        continueCoinButton.onClick.AddListener(() => { OnCoinButtonClicked(); });

        pausePlayButton.transform.SetParent(canvasTransform);
        pausePlayButton.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);

        pausePlayButton.onClick.AddListener(OnPausePlayButtonClicked);
        // As the first sibling, the pause button is drawn before, and so underneath, UI added to
        // the canvas later.
        pausePlayButton.transform.SetAsFirstSibling();

        menuButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        continueCoinButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        pausePlayButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
    }

    /// <summary>
    /// Waits one frame so the whole row exists, including elements created after the punch cell in
    /// the same SpawnTiles loop. It then finds the element whose world x equals xPosition; this
    /// matches the column x because the holder and rows stay at x 0. If that element holds food,
    /// the food is lifted by 50. Food is recognised by the first letter of its name, matching the
    /// Apple, Icecream, Water and Hamburger prefabs.
    /// </summary>
    IEnumerator PutFoodOnPunchBox(GameObject tileSet, float xPosition)
    {
        yield return null;
        int elementIndex = -1;
        for (int i = 0; i < tileSet.transform.childCount; i++)
        {
            if (tileSet.transform.GetChild(i).position.x == xPosition)
            {
                elementIndex = i;
                break;
            }
        }
        if (elementIndex != -1)
        {
            Transform foodParent = tileSet.transform.GetChild(elementIndex);
            if (foodParent.childCount != 0)
            {
                string objName = foodParent.GetChild(0).name;
                if (objName[0] == 'A' || objName[0] == 'I' || objName[0] == 'W' || objName[0] == 'H')
                {
                    Vector3 pos = foodParent.GetChild(0).position;
                    pos.y += 50;
                    foodParent.GetChild(0).position = pos;
                }
            }
        }
    }

    /// <summary>
    /// Only PLAY and PAUSED react. Pausing only changes gameState, which stops UpdateScript from
    /// moving the runner. Resuming hides the button and runs the countdown, which shows the button
    /// again and sets PLAY.
    /// </summary>
    private void OnPausePlayButtonClicked()
    {
        switch (gameState)
        {
            case GAME_STATE.PLAY:
                gameState = GAME_STATE.PAUSED;
                pausePlayButton.image.sprite = Resources.Load<Sprite>("PlayButton");
                break;
            case GAME_STATE.PAUSED:
                pausePlayButton.gameObject.SetActive(false);
                StartCoroutine(CountdownToStart());
                pausePlayButton.image.sprite = Resources.Load<Sprite>("PauseButton");
                break;
        }
    }

    #region Initialization

    /// <summary>
    /// Sets up a run. The eight rows built here are plain tiles with the prefab texture and no
    /// extras, at z -270 to 990. The 22 SpawnTiles calls then add planned rows, leaving 30 rows
    /// with tileIndex at 30. The runner and sky are created after the tiles.
    /// </summary>
    public void Init(SceneManager _sceneManager, MissionScript ms)
    {
        missionScript = ms;
        scoreMultiplier = missionScript.GetScoreMultiplier();

        Camera.main.backgroundColor = new Color(0.00f, 0.6313f, 0.5137f);
        GameManager.collectedCoins = 0;
        // Upgrade values are multiplied by 10 into the per-mille bands used in SpawnTiles, so a
        // value of 5 becomes 50, a 5% chance per tile cell.
        coinRate = (int)(GameManager.GetUpgradeValue(GameManager.UPGRADE.COIN_CHANCE) * 10);
        fastRate = (int)(GameManager.GetUpgradeValue(GameManager.UPGRADE.FAST_CHANCE) * 10);

        InitButtons();

        foodRate = 200;
        tryCount = 0;
        // The first grid row is all tiles, so planning starts from a full row; the other rows
        // start undecided (-1).
        for (int i = 0; i < 5; i++)
        {
            if (i == 0)
            {
                procedural[i] = new int[] { 1, 1, 1, 1, 1 };
            }
            else
            {
                procedural[i] = new int[] { -1, -1, -1, -1, -1 };
            }
        }

        scoreText = ((GameObject)Instantiate(Resources.Load("Texts/ScoreText"))).GetComponent<Text>();
        scoreText.transform.SetParent(GameObject.FindWithTag("Canvas").transform);
        scoreText.transform.SetAsFirstSibling();
        scoreText.rectTransform.anchoredPosition = new Vector2(0, 0);
        scoreText.rectTransform.localScale = new Vector3(1, 1);

        GameObject go = (GameObject)Instantiate(Resources.Load("CoinImage"));
        go.transform.SetParent(GameObject.FindWithTag("Canvas").transform);
        go.transform.SetAsFirstSibling();
        go.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        go.GetComponent<RectTransform>().localScale = new Vector3(1, 1);
        coinText = go.transform.GetChild(0).GetComponent<Text>();

        tileQueue = new Queue<GameObject>();
        trampolineQueue = new Queue<GameObject>(25);
        coinQueue = new Queue<GameObject>(25);
        punchBoxQueue = new Queue<GameObject>(25);
        this.sceneManager = _sceneManager;
        holderPosition = new Vector3(0, 0, 0);

        holderObject = new GameObject("Holder");
        holderObject.transform.SetParent(this.transform);

        Camera.main.transform.position = new Vector3(250, 1000, -350);
        Camera.main.transform.rotation = Quaternion.Euler(new Vector3(45, -20, 0));
        tiles = new List<GameObject>();
        for (int i = 0; i < 8; i++)
        {
            GameObject tileSet = new GameObject();
            tileSet.transform.position = new Vector3(0, 0, -270 + i * 180);
            tileSet.transform.SetParent(holderObject.transform);
            for (int j = 0; j < 5; j++)
            {
                GameObject tile = (GameObject)Instantiate(Resources.Load("Tile"));
                tile.transform.SetParent(tileSet.transform);
                tile.transform.localPosition = new Vector3(-360 + j * 180, 0, 0);
            }
            tiles.Add(tileSet);
            tileIndex++;
            recordIndex++;
        }

        for (int i = 0; i < 22; i++)
        {
            SpawnTiles();
        }

        GameObject runnerObject = new GameObject("Runner");
        runnerObject.transform.SetParent(this.transform);
        runner = runnerObject.AddComponent<Runner>();
        runner.Init(this, missionScript);

        GameObject skyObject = (GameObject)Instantiate(Resources.Load("sky2"));
        skyObject.transform.SetParent(this.transform);
        runnerSkyScript = skyObject.AddComponent<RunnerSkyScript>();
        runnerSkyScript.Init(runnerObject.transform, this);

        // NONE lets the next UpdateScript move to START, where CheckInput waits for the first
        // touch release.
        gameState = GAME_STATE.NONE;
    }
    #endregion

    #region Update
    /// <summary>
    /// Only PLAY advances the runner, so START, END and PAUSED all hold it still.
    /// </summary>
    public override void UpdateScript()
    {
        switch (gameState)
        {
            case GAME_STATE.PLAY:
                runner.UpdateScript();
                break;
            case GAME_STATE.NONE:
                gameState = GAME_STATE.START;
                break;
        }
    }

    #endregion
    #region Input
    /// <summary>
    /// In START, a finished touch begins the run. In PLAY, the arrow keys or a horizontal drag of
    /// more than 50 units from the touch start turn the runner. Setting inputPhase to NONE through
    /// the ref consumes the gesture, so one drag turns only once.
    /// </summary>
    public override void CheckInput(ref SceneManager.INPUT_PHASE inputPhase, Vector2 beganVec, Vector2 stationaryVec, Vector2 movingVec, Vector2 endedVec, float timeDifference)
    {
        switch (gameState)
        {
            case GAME_STATE.START:
                if (inputPhase == SceneManager.INPUT_PHASE.ENDED)
                {
                    inputPhase = SceneManager.INPUT_PHASE.NONE;
                    gameState = GAME_STATE.PLAY;
                    runner.StartAnimation();
                }
                break;
            case GAME_STATE.PLAY:
                if (Input.GetKeyDown(KeyCode.LeftArrow))
                {
                    runner.TurnLeft();
                }
                else if (Input.GetKeyDown(KeyCode.RightArrow))
                {
                    runner.TurnRight();
                }

                if (inputPhase == SceneManager.INPUT_PHASE.MOVING)
                {
                    if (movingVec.x - beganVec.x > 50)
                    {
                        runner.TurnRight();
                        inputPhase = SceneManager.INPUT_PHASE.NONE;
                    }
                    else if (movingVec.x - beganVec.x < -50)
                    {
                        runner.TurnLeft();
                        inputPhase = SceneManager.INPUT_PHASE.NONE;
                    }
                }
                else if (inputPhase == SceneManager.INPUT_PHASE.ENDED)
                {
                    inputPhase = SceneManager.INPUT_PHASE.NONE;
                }
                break;
        }
    }
    #endregion
}
