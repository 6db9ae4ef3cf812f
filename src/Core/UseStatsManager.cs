using Core.Utils;

namespace Core
{
    /// <summary>
    /// Counts each run of the game as one boot, saved across runs.
    /// </summary>
    public class UseStatsManager : MonoSingleton<UseStatsManager>
    {
        private const string NUMBER_OF_BOOTS = "NUMBER_OF_BOOTS";

        private int m_numberOfBoots;

        protected override void Init()
        {
            base.Init();
            m_numberOfBoots = SaveDataManager.GetInt(NUMBER_OF_BOOTS, 0) + 1;
            SaveDataManager.SetInt(NUMBER_OF_BOOTS, m_numberOfBoots);
        }

        public int GetNumberOfBoots()
        {
            return m_numberOfBoots;
        }
    }
}
