/*
 * Runs the level's waves. Awake collects numbered goal and spawn points, and Start reads the level
 * name and loads the waves from XML. StartNextWave picks the next WaveMajor and starts
 * StartNextSubwave, which launches SpawnEnemyOnSpawnPoint coroutines that take enemies from a
 * per-prefab pool. FixedUpdate watches enemiesSpawned and enemiesOnLevel to start further
 * sub-waves. When a wave runs out of sub-waves, its bonus is paid and the game is won after the
 * last wave; otherwise the release button returns.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WaveHandler : MonoBehaviour {

    public int levelId;
    public string levelName;
    public int startGold;
    public int totalDefensePoints;
    [HideInInspector]
    public int currentDefensePoints;
    public GameObject[] enemiesPrefabs;
    public TextAsset xmlWaves;
    public TextAsset xmlMonsters;
    public TextAsset xmlLevelsInfo;
    private Transform goalPoint;
    /// <summary>
    /// Filled in Awake from children named GoalPoint1, GoalPoint2 and so on; spawnPoints is filled
    /// the same way from SpawnPoint children.
    /// </summary>
    public List<Transform> goalPoints = new List<Transform>();
    public List<Transform> spawnPoints = new List<Transform>();
    /// <summary>
    /// Incremented for each enemy spawned here and compared against release thresholds in
    /// FixedUpdate.
    /// </summary>
    public int enemiesOnLevel = 0;
    /// <summary>
    /// wavesCount counts waves started. subwavesCount counts sub-waves started over the whole
    /// level, and subwavesTotal sums the sub-wave counts of all waves.
    /// </summary>
    private int wavesCount;
    private int wavesTotal;
    private int subwavesCount;
    private int subwavesTotal;
    private bool waveStarted;
    /// <summary>
    /// WaveMajor objects in play order, filled by SetupWaves.
    /// </summary>
    ArrayList wavesLoaded = new ArrayList();
    private bool allowSubwave = false;

    public Transform enemiesParent;
    /// <summary>
    /// One list per entry of enemiesPrefabs, at the same index.
    /// </summary>
    private List<List<GameObject>> pooledEnemies = new List<List<GameObject>>();

    private WaveMajor currentWave = null;

    /// <summary>
    /// Units spawned in the running sub-wave; reset to 0 when the next sub-wave is started.
    /// </summary>
    public int enemiesSpawned = 0;
    
    public delegate void EventTriggerCallback(GameObject obj, int eventCode);
    /// <summary>
    /// Fires code 2 when a wave starts, code 3 when a sub-wave starts, and code 1 with each spawned
    /// enemy.
    /// </summary>
    public EventTriggerCallback onTriggerEvent;

    private InputHandler inputHandler;

    private GameController game;
    private TrapHandler trapHandler;
    private GUIController guiController;
    private CameraMinimap minimap;

    // Use this for initialization
    void Awake()
    {
        game = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        trapHandler = game.GetComponent<TrapHandler>();
        guiController = GameObject.FindGameObjectWithTag("GuiController").GetComponent<GUIController>();

        minimap = GetComponentInChildren<CameraMinimap>();
        inputHandler = game.GetComponent<InputHandler>();

        SetupSpawnPoints();

    }

    void Start()
    {

        XMLHandler xmlHandler = new XMLHandler(xmlLevelsInfo);
        List<List<string>> levelsInfoList = xmlHandler.GetAllLevelsInfoFromXml();

        // levelId is 1-based, and column 1 of the level's row holds its name.
        levelName = levelsInfoList[(levelId - 1)][1];

        currentDefensePoints = totalDefensePoints;

        SetupWaves();

        wavesTotal = wavesLoaded.Count;

        SetupObjPool();
    }

    public void SetupObjPool()
    {
        for (int i = 0; i < enemiesPrefabs.Length; i++)
        {
            pooledEnemies.Add(new List<GameObject>());
        }
    }

    /// <summary>
    /// Reads numbered children until the first missing number, so a gap ends the search;
    /// GoalPoint1, GoalPoint2 and GoalPoint4 would register only two goals. Each goal point's
    /// TriggerArea reports "Enemy" colliders to OnEnterGoalPoint.
    /// </summary>
    private void SetupSpawnPoints()
    {
        GameObject spGoalPools = GameObject.FindGameObjectWithTag("SpawnPoints");

        bool readGoal = true;
        int ind = 0;
        while (readGoal)
        {
            Transform goalTrans = spGoalPools.transform.FindChild("GoalPoint" + (ind + 1));
            if (goalTrans != null)
            {
                goalTrans.GetComponent<TriggerArea>().Init(OnEnterGoalPoint, "Enemy");
                goalPoints.Add(goalTrans);
                ind++;
            }
            else
                readGoal = false;
        }

        bool readSpawn = true;
        int ind2 = 0;
        while (readSpawn)
        {
            Transform spawnTrans = spGoalPools.transform.FindChild("SpawnPoint" + (ind2 + 1));
            if (spawnTrans != null)
            {
                spawnPoints.Add(spawnTrans);
                ind2++;
            }
            else
                readSpawn = false;
        }
    }

    void FixedUpdate()
    {
        #region WAVE CALLS
        // Wave progress pauses while the game is paused or input is blocked.
        if (GameController.isPaused)
            return;

        if (!inputHandler.allowInput)
            return;

        if(waveStarted)
		{
			if(subwavesCount < subwavesTotal)
			{
                // CurrentSubWave is 1-based, so index CurrentSubWave-1 gives the running
                // sub-wave's unit total and index CurrentSubWave gives the next sub-wave's release
                // threshold. With totals [10, 8] and thresholds [0, 3], once all 10 of sub-wave 1
                // have spawned, sub-wave 2 starts as soon as 3 or fewer enemies remain.
                if (enemiesSpawned >= currentWave.totalUnitsSubwaves[currentWave.CurrentSubWave-1])
                {
                    if (currentWave.HasMoreSubWaves())
                    {
                        if (enemiesOnLevel <= currentWave.releaseAmountSubwaves[currentWave.CurrentSubWave])
                        {
                            enemiesSpawned = 0;
                            StartCoroutine("StartNextSubwave");
                        }
                    }
                    else
                    {
                        // With no sub-wave left in this wave, StartNextSubwave starts only once
                        // the level is empty; it then finds no sub-wave, pays the bonus and ends
                        // the wave.
                        if (enemiesOnLevel <= 0)
                        {
                            enemiesSpawned = 0;
                            StartCoroutine("StartNextSubwave");
                        }
                    }
                    
                }
			}
			else
			{
                // The last sub-wave ends once all its units have spawned and none is left.
                if (enemiesOnLevel <= 0 && enemiesSpawned >= currentWave.totalUnitsSubwaves[currentWave.CurrentSubWave-1])
                {
                    // This branch is reached only during the level's last sub-wave.
                    waveStarted = false;
                    StartCoroutine("StartNextSubwave");
                }
			}
        }
        #endregion 
    }

    /// <summary>
    /// Ignored while a wave is running. The first call takes wavesLoaded[0]; later calls use the
    /// current wave's numeric id as the index, so a wave with id 1 is followed by wavesLoaded[1].
    /// </summary>
    public void StartNextWave()
    {
        if (waveStarted == true)
            return;

        if (currentWave == null)
        {
            currentWave = wavesLoaded[0] as WaveMajor;
        }
        else
        {
            int nextWaveId = currentWave.WaveId;
            currentWave = wavesLoaded[nextWaveId] as WaveMajor;
        }

        currentWave.Activated = true;

        waveStarted = true;

        guiController.ShowReleaseBtn(false);

        if (game.audioController != null)
            game.audioController.PlayAnnouncer("NextWave", 0);

        wavesCount++;
        if (onTriggerEvent != null)
            onTriggerEvent(gameObject, 2);

        // waveStarted is already true here, so this call can only leave sell mode, not enter it.
        trapHandler.RemoveTraps();

        StartCoroutine("StartNextSubwave");
    }

    /// <summary>
    /// Takes the current wave's next sub-wave. When none is left, it pays the wave's bonus and then
    /// either wins the game, if the number of waves started equals the number loaded, or ends the
    /// wave and shows the release button.
    /// </summary>
    public IEnumerator StartNextSubwave()
    {
        string storedId = string.Empty;
        int spPoint = 1;
        float waitTime = 0.0f;

        ArrayList currentSubwave = currentWave.GetNextSubWave();

        if (currentSubwave == null)
        {
            game.goldAmount += currentWave.bonus;
            if (wavesCount == wavesLoaded.Count)
                game.GameOver("Win");
            else
            {
                waveStarted = false;
                guiController.ShowReleaseBtn(true);
            }
            yield break;
        }

        subwavesCount++;

        if (onTriggerEvent != null)
            onTriggerEvent(gameObject, 3);

        guiController.ShowNextWaveWarning();

        // Each entry is one spawn point's list, in order: the first list uses spawn point 1, the
        // second uses 2, and so on. Inside each list, strings alternate between enemy id and
        // amount, so "2","5" spawns five of enemy 2.
        foreach (ArrayList unit in currentSubwave)
        {
            if (unit == null)
                continue;

            foreach (string enemyInd in unit)
            {
                if (storedId == string.Empty)
                    storedId = enemyInd;
                else
                {
                    StartCoroutine(SpawnEnemyOnSpawnPoint(spPoint, System.Convert.ToInt32(storedId), System.Convert.ToInt32(enemyInd), waitTime));
                    // Each pair's coroutine waits 1.2 s longer than the previous pair's, on top of
                    // this loop's 1 s pause per pair.
                    waitTime = waitTime + 1.2f;
                    storedId = string.Empty;
                    yield return new WaitForSeconds(1f);
                }
            }
            spPoint++;
        }

        yield return new WaitForSeconds(1f);

    }

    /// <summary>
    /// spawnNum and enemyId are 1-based. All units from one call share a single position, jittered
    /// by up to 0.3 on x, and appear one per second.
    /// </summary>
    public IEnumerator SpawnEnemyOnSpawnPoint(int spawnNum, int enemyId, int amount, float waitTime) {
        yield return new WaitForSeconds(waitTime);

        Vector3 pos = new Vector3(UnityEngine.Random.Range(-0.3f, 0.3f), 0, 0);
        pos += spawnPoints[spawnNum - 1].position;

        for (int i = 0; i < amount; i++)
        {
            GameObject go = GetPooledEnemy(enemyId - 1);
            go.SetActive(true);

            Enemy enemy = go.GetComponent<Enemy>();
            // The NavMeshAgent is switched off while the transform is moved, then turned back on
            // at the new position.
            enemy.GetComponent<NavMeshAgent>().enabled = false;
            go.transform.position = pos;
            enemy.GetComponent<NavMeshAgent>().enabled = true;

            go.rigidbody.isKinematic = true;

            //Verifica se existe inicialização, caso exista, reseta recomeça dados
            if (enemy.configured)
            {
                enemy.ResetEnemy();
            }
            else
            {
                enemy.Init(enemyId.ToString(), goalPoints, game.OnUnitEvent, xmlMonsters);
            }

            enemiesOnLevel++;
            enemiesSpawned++;

            if (onTriggerEvent != null)
                onTriggerEvent(go, 1);

            yield return new WaitForSeconds(1f);
        }
    }

    /// <summary>
    /// Returns an inactive instance of the prefab at enemyIndex if the pool has one. Otherwise it
    /// instantiates a new one, parents it under enemiesParent, adds it to the pool and registers
    /// its minimap marker.
    /// </summary>
    public GameObject GetPooledEnemy(int enemyIndex)
    {
        for (int i = 0; i < pooledEnemies[enemyIndex].Count; i++)
        {
            if (pooledEnemies[enemyIndex][i].activeInHierarchy == false)
                return pooledEnemies[enemyIndex][i];
        }

        //no free enemy instance was found, so we should instanciate a new one, add it to the pool and return it
        GameObject go = Instantiate(enemiesPrefabs[enemyIndex]) as GameObject;
        go.transform.parent = enemiesParent;
        pooledEnemies[enemyIndex].Add(go);

        //add the minimap indicator to the item as well
        minimap.markers.Add(go.transform.FindChild("MiniMap_Circle"));

        return go;
    }

    /// <summary>
    /// Method OnEnterGoalPoint
    /// Triggered by the targeted GoalPoint
    /// Verify if the triggered object by the GoalPoint is an enemy or something.
    /// If the criteria is match by enemy then call OnUnitEvent on GameController
    /// In case of not match, no processing occur
    /// </summary>
    private void OnEnterGoalPoint(Collider other, bool eventCode)
    {
        Enemy enemy = other.GetComponent<Enemy>();

        if (enemy != null)
        {
            game.OnUnitEvent(enemy, (int)EnemyEvent.REACH);
        }
    }

    #region Getters & Setters
    public int WaveCurrentNum
    {
        get
        {
            // Number of waves started so far.
            return wavesCount;
        }
    }

    public int WaveTotalNum
    {
        get
        {
            return wavesTotal;
        }
    }

    public int SubWaveCurrentNum
    {
        get
        {
            return subwavesCount;
        }
    }

    public int SubWaveTotalNum
    {
        get
        {
            return subwavesTotal;
        }
    }

    public bool WaveStarted
    {
        get { return waveStarted; }
    }

    #endregion

    public Transform GetRandomSpawnPoint()
    {
        // The int overload of Random.Range excludes its upper bound, so the index stays inside the
        // list; the list needs at least one spawn point.
        int index = Random.Range(0, spawnPoints.Count);
        return spawnPoints[index];

    }

    public void SetupWaves()
    {
        XMLHandler xmlHandler = new XMLHandler(xmlWaves);

        wavesLoaded = xmlHandler.GetWavesFromXml();

        for (int i = 0; i < wavesLoaded.Count; i++)
        {
            WaveMajor wave = wavesLoaded[i] as WaveMajor;
            // subwavesTotal adds each wave's sub-wave count, so two waves with 3 and 2 sub-waves
            // give 5.
            subwavesTotal = subwavesTotal + wave.totalSubwaves;
        }
    }



}
