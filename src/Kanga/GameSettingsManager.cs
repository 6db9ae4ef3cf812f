/*
 * Starts from the settings Initialize creates, which a subclass may override. It swaps in the
 * first GameSettings object from Server when m_gameSettings.IsNewer returns true for it.
 */
using Core.Utils;
using KangaObjects;

namespace Kanga
{
    public class GameSettingsManager : MonoSingleton<GameSettingsManager>
    {
        protected GameSettings m_gameSettings;

        protected override void Init()
        {
            base.Init();
            Initialize();

            // Reads index 0 directly, so Server must hold at least one GameSettings object.
            GameSettings serverSettings = Server.Instance.GetObjects<GameSettings>()[0];
            if (m_gameSettings.IsNewer(serverSettings))
            {
                m_gameSettings = serverSettings;
            }
        }

        protected virtual void Initialize()
        {
            m_gameSettings = new GameSettings();
        }

        public GameSettings GetGameSettings()
        {
            return m_gameSettings;
        }
    }
}
