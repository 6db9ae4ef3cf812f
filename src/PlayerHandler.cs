/*
 * Singleton that gives the player a lasting id, created once and kept in save data under
 * PLAYER_ID.
 */
using System;
using Core.Utils;

public class PlayerHandler : MonoSingleton<PlayerHandler>
{
    private const string PLAYER_ID = "PLAYER_ID";

    private string m_playerID;

    protected override void Init()
    {
        base.Init();
        m_playerID = SaveDataManager.GetString(PLAYER_ID, string.Empty);
        // A missing or empty saved id is treated as a first run: a new GUID is made and saved, so
        // later runs read the same id.
        if (string.IsNullOrEmpty(m_playerID))
        {
            m_playerID = Guid.NewGuid().ToString();
            SaveDataManager.SetString(PLAYER_ID, m_playerID);
        }
    }

    public string GetPlayerID()
    {
        return m_playerID;
    }
}
