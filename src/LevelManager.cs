using System.Collections;
using System.Collections.Generic;
using Core.Analytics;
using Core.Utils;
using Kanga;
using Quests;
using UnityEngine;

/// <summary>
/// Holds the level documents and the prefabs a level is built from, builds the current level out of
/// chunks and moves the saved level on when it is completed.
/// </summary>
public class LevelManager : MonoSingleton<LevelManager>, LevelServer.IDelegate
{
    #region Variables

    // Each chunk prefab is named by the client id that override_client_ids use.
    [SerializeField] private List<Level> m_levelChunks;
    [SerializeField] private PlayerRotator m_playerPrefab;
    [SerializeField] private GameObject m_prefabCrack;
    [SerializeField] private CollisionParticles m_collisionParticles;
    [SerializeField] private GameObject m_prefabWinnerBlock;

    public GameObject m_prefablevelStartNumber;

    private List<TwoBallsServerObject.Level> m_levels = new List<TwoBallsServerObject.Level>();
    private List<Level> m_chunks = new List<Level>();

    private bool m_levelComplete;
    private bool m_gameOver;

    #endregion

    #region Init

    protected override void Awake()
    {
        base.Awake();
        GameEvents.LevelComplete += HandleLevelComplete;
        GameEvents.GameOver += HandleGameOver;
        GameEvents.LevelStarted += ResetGameOver;
        GameEvents.Revive += ResetGameOver;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GameEvents.LevelComplete -= HandleLevelComplete;
        GameEvents.GameOver -= HandleGameOver;
        GameEvents.LevelStarted -= ResetGameOver;
        GameEvents.Revive -= ResetGameOver;
    }

    #endregion

    #region Level Server

    public void FetchLevels()
    {
        new LevelServer(this).GetLevels();
    }

    /// <summary>
    /// Keeps the level documents in the order the level order document lists them.
    /// </summary>
    public void GetLevelsSuccess(ResponseObjectHandler objHandler)
    {
        List<TwoBallsServerObject.Level> levels = objHandler.GetObjects<TwoBallsServerObject.Level>();
        KangaObjects.LevelOrder order = objHandler.GetObjects<KangaObjects.LevelOrder>()[0];

        m_levels = new List<TwoBallsServerObject.Level>();
        foreach (string id in order.levels)
        {
            m_levels.Add(levels.Find(level => level.id == id));
        }
    }

    public void GetLevelsFail(Hashtable error)
    {
    }

    #endregion

    #region Level

    public int GetCurrentLevelIndex()
    {
        return SaveDataManager.GetInt(BucketProgress.CURRENT_LEVEL, 0);
    }

    public void RegisterLevelChunk(Level level)
    {
        m_chunks.Add(level);
    }

    /// <summary>
    /// Builds the level's chunks from the origin upward, each starting at the end of the one
    /// before: the override ids first, then chunks picked and flipped by the level's seed.
    /// </summary>
    public void LoadCurrentLevel()
    {
        foreach (Level chunk in m_chunks)
        {
            Destroy(chunk.gameObject);
        }
        m_chunks.Clear();
        m_levelComplete = false;

        TwoBallsServerObject.Level level = m_levels[GetCurrentLevelIndex() % m_levels.Count];
        System.Random random = new System.Random(level.seed);
        List<Level> randomChunks = m_levelChunks.FindAll(chunk => chunk.GetComponentInChildren<Tutorial>(true) == null);

        Vector3 position = Vector3.zero;
        for (int i = 0; i < level.targetLength; i++)
        {
            bool overridden = level.overrideClientIDs != null && i < level.overrideClientIDs.Length;
            Level prefab = overridden ? m_levelChunks.Find(chunk => chunk.name == level.overrideClientIDs[i]) : randomChunks[random.Next(randomChunks.Count)];
            bool flip = !overridden && random.Next(2) == 1;

            Level chunk = Instantiate(prefab);
            chunk.transform.position = position;
            chunk.Initialise(i == 0, i == level.targetLength - 1, m_playerPrefab.gameObject, flip);

            position = chunk.GetEndTransform().position;
        }
    }

    public void DoLevelFailedTransition()
    {
        GameEvents.SendRestartLevelEvent();
        m_chunks[0].CreatePlayerObjectForRestart(m_playerPrefab.gameObject);
    }

    public PlayerRotator GetPlayer()
    {
        return m_chunks[0].GetPlayer();
    }

    /// <summary>
    /// The player's height above the level start over the finish's, 0 at the start and 1 at the end.
    /// </summary>
    public float GetPlayerDistanceMovedFactor()
    {
        float start = m_chunks[0].transform.position.y;
        float finish = m_chunks[m_chunks.Count - 1].GetEndTransform().position.y;

        return Mathf.Clamp01((GetPlayer().GetRotatorPosition().y - start) / (finish - start));
    }

    #endregion

    #region Prefabs

    public GameObject GetPrefabCrack()
    {
        return m_prefabCrack;
    }

    public CollisionParticles GetCollisionParticles()
    {
        return m_collisionParticles;
    }

    public GameObject GetPrefabWinnerBlock()
    {
        return m_prefabWinnerBlock;
    }

    #endregion

    #region Events

    /// <summary>
    /// Both balls reach the winner block, so only the first LevelComplete of a level counts.
    /// </summary>
    private void HandleLevelComplete()
    {
        if (m_levelComplete)
        {
            return;
        }
        m_levelComplete = true;

        int nextLevelIndex = GetCurrentLevelIndex() + 1;
        SaveDataManager.SetInt(BucketProgress.CURRENT_LEVEL, nextLevelIndex);
        SaveDataManager.SetBool(BucketGameplay.FTUE_COMPLETE, true);

        ObjectiveEvents.GameOverCountPerLevel = 0;
        QuestSystem.Instance.SendQuestObjectiveEvent(ObjectiveEvents.GET_TO_LEVEL_X, new TargetValueMetadata(nextLevelIndex + 1));
    }

    /// <summary>
    /// Each dead ball sends GameOver; only the first of a life is reported.
    /// </summary>
    private void HandleGameOver()
    {
        if (m_gameOver)
        {
            return;
        }
        m_gameOver = true;

        int percent = Mathf.RoundToInt(GetPlayerDistanceMovedFactor() * 100f);
        AnalyticHelper.SetFinishPercent(percent);

        Dispatcher.SendEvent(Events.GAME_OVER, new Dispatcher.Param[] { new Dispatcher.Param("level", GetCurrentLevelIndex() + 1), new Dispatcher.Param("percent", percent) });
    }

    private void ResetGameOver()
    {
        m_gameOver = false;
    }

    public void SendOneLastChanceAnalyticEvent()
    {
        Dispatcher.SendEvent(Events.ONE_LAST_CHANCE, "level", GetCurrentLevelIndex() + 1);
    }

    #endregion
}
