/*
 * Runs the game's start-up in two phases. Init, on Awake, calls the slow-device check hook. Start
 * then builds a fixed list of set-up steps, lets a subclass edit it, and runs every step in list
 * order. All steps are empty virtual methods here, so a game's subclass does the real work by
 * overriding them. The UseStatsManager instance is touched only after every step has run.
 */
using System;
using System.Collections.Generic;
using Core.Utils;

namespace Core
{
    /// <summary>
    /// Runs the start-up steps in order on Start; a game adds its own steps in AmmendInitList.
    /// </summary>
    public class Bootstrap : MonoSingleton<Bootstrap>
    {
        protected List<Action> m_initList;

        protected override void Init()
        {
            base.Init();
            CheckProjectEnableSlowDeviceCheck();
        }

        protected override void Start()
        {
            base.Start();
            m_initList = new List<Action>
            {
                InitDebugger,
                InitSaveDataManager,
                InitServer,
                InitGameSettings,
                InitClientAB,
                InitPlayerHandler,
                InitProductManager,
                InitAdsCanShowInterstitial,
                SetupBannerAdsEnabled
            };
            // Runs after the default list exists and before any step runs, so an override can
            // insert, remove or reorder steps.
            AmmendInitList();

            foreach (Action initStep in m_initList)
            {
                initStep();
            }

            UseStatsManager.Instance.Touch();
        }

        protected virtual void AmmendInitList()
        {
        }

        protected virtual void CheckProjectEnableSlowDeviceCheck()
        {
        }

        protected virtual void InitDebugger()
        {
        }

        protected virtual void InitSaveDataManager()
        {
        }

        protected virtual void InitServer()
        {
        }

        protected virtual void InitGameSettings()
        {
        }

        protected virtual void InitClientAB()
        {
        }

        protected virtual void InitPlayerHandler()
        {
        }

        protected virtual void InitProductManager()
        {
        }

        protected virtual void InitAdsCanShowInterstitial()
        {
        }

        protected virtual void SetupBannerAdsEnabled()
        {
        }
    }
}
