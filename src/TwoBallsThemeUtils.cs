/*
 * Singleton that manages the equipped ball skin in the "themes" category: it equips items through
 * the inventory theme manager and sends UIEvents.SendItemEquipped, which PlayerRotator answers by
 * rebuilding its balls. Init loads the saved list of themes already played with, then, if the
 * category has no equipped item yet, runs an inventory transaction for a default theme and equips
 * it; otherwise it equips any saved free trial skin again. A free trial saves the trial skin's ID
 * and the last owned skin, and TryUnequipFreeTrialSkin puts that owned skin (or the default) back
 * and clears the trial key. GameStartedThemeCheck reports each newly used theme to the quest
 * system once.
 */
using System.Collections.Generic;
using UnityEngine;

using Core.Utils;
using Kanga;
using Kanga.Market;
using Quests;
using KangaObjects;
using Core.Analytics;

public class TwoBallsThemeUtils : MonoSingleton<TwoBallsThemeUtils>
{
    /// <summary>
    /// Category under which every theme lookup and equip is made.
    /// </summary>
    public const string CATEGORY_ID = "themes";
    public const string DEFAULT_THEME = "hexagon";

    /// <summary>
    /// The list is wrapped in a class because JsonUtility serializes objects, not a bare list.
    /// </summary>
    private class UsedThemes
    {
        public List<string> m_usedThemesList;
    }

    private UsedThemes m_usedThemes;

    protected override void Init()
    {
        LoadUsedThemes();
        SetDefaults();
    }

    private void LoadUsedThemes()
    {
        m_usedThemes = new UsedThemes();
        m_usedThemes.m_usedThemesList = new List<string>();

        // When nothing is saved, the empty string leaves the fresh, empty list in place.
        string jsonThemes = SaveDataManager.GetString(BucketProgress.USED_THEMES, string.Empty);

        if (!string.IsNullOrEmpty(jsonThemes))
        {
            JsonUtility.FromJsonOverwrite(jsonThemes, m_usedThemes);
        }
    }

    private void SaveUsedThemes()
    {
        string jsonThemes = JsonUtility.ToJson(m_usedThemes);
        SaveDataManager.SetString(BucketProgress.USED_THEMES, jsonThemes);
    }

    public bool IsItemEquipped(InventoryItemAccessor data)
    {
        // Items are matched by their clientID.
        InventoryItem item = InventoryItemManager.Instance.GetInventoryItemWithClientID(data.clientID);
        return InventoryItemThemeManager.Instance.IsItemEquipped(item);
    }

    public bool IsItemUnlocked(InventoryItemAccessor item)
    {
        InventoryItem inventoryItem = InventoryItemManager.Instance.GetInventoryItemWithClientID(item.clientID);
        return InventoryItemManager.Instance.GetPlayerOwnsInventoryItem(inventoryItem);
    }

    public void EquipItem(InventoryItemAccessor item)
    {
        InventoryItem inventoryItem = InventoryItemManager.Instance.GetInventoryItemWithClientID(item.clientID);
        InventoryItemThemeManager.Instance.EquipItem(inventoryItem);

        // The event carries the ball equipped after the change, read back from the theme manager.
        UIEvents.SendItemEquipped(GetCurrentlyEquippedBall());
    }

    public void GameStartedThemeCheck()
    {
        BallThemeAccessor ball = GetCurrentlyEquippedBall();

        // The Contains check counts each theme only once towards PLAY_WITH_X_SKINS, and the list
        // is saved only when it grows.
        if (!m_usedThemes.m_usedThemesList.Contains(ball.clientID))
        {
            m_usedThemes.m_usedThemesList.Add(ball.clientID);

            QuestSystem.Instance.SendQuestObjectiveEvent(ObjectiveEvents.PLAY_WITH_X_SKINS, new TargetValueMetadata(1));
        
            SaveUsedThemes();
        }
    }

    public void EquipItem(string clientID)
    {
        InventoryItem inventoryItem = InventoryItemManager.Instance.GetInventoryItemWithClientID(clientID);
        InventoryItemThemeManager.Instance.EquipItem(inventoryItem);

        UIEvents.SendItemEquipped(GetCurrentlyEquippedBall());
    }

    public void UnlockTheme()
    {
        // Only reports the objective; ownership is not changed here.
        QuestSystem.Instance.SendQuestObjectiveEvent(ObjectiveEvents.UNLOCK_X_SKINS, new TargetValueMetadata(1));
    }

    private void SetDefaults()
    {
        // if not set, equip default
        if (!InventoryItemThemeManager.Instance.DoesCatagoryExist(CATEGORY_ID))
        {
            // Runs only when the category has no equipped item; the default ID comes from
            // TryGetDefaultTheme.
            InventoryItem defaultItem = InventoryItemManager.Instance.GetInventoryItemWithClientID(TryGetDefaultTheme());
            MutationHistoryManager.Instance.DoInventoryTransaction(defaultItem.code);
            InventoryItemThemeManager.Instance.EquipItem(defaultItem);

            UIEvents.SendItemEquipped(GetCurrentlyEquippedBall());
        }
        else
        {
            // equip the free trial
            string freeTrialClientID = SaveDataManager.GetString(BucketProgress.FREE_TRIAL_SKIN, string.Empty);

            if (!string.IsNullOrEmpty(freeTrialClientID))
            {
                // Equipped directly, not through EquipTryTrialSkin, so PREVIOUS_SKIN_BEFORE_TRIAL
                // keeps the skin from before the trial.
                EquipItem(freeTrialClientID);
            }
        }
    }

    /// <summary>
    /// Maps the configured theme type to a client ID; a type not listed keeps DEFAULT_THEME.
    /// </summary>
    private string TryGetDefaultTheme()
    {
        string themeID = TwoBallsThemeUtils.DEFAULT_THEME;

        switch (DefaultThemeManager.Instance.GetThemeType())
        {
            case DefaultThemeClientAB.ThemeType.STAR:
                themeID = "stars";
                break;

            case DefaultThemeClientAB.ThemeType.SQUARE:
                themeID = "square";
                break;
            
            case DefaultThemeClientAB.ThemeType.DIAMOND:
                themeID = "diamond";
                break;
            
            case DefaultThemeClientAB.ThemeType.HEXAGON:
                themeID = TwoBallsThemeUtils.DEFAULT_THEME;
                break;
            
            case DefaultThemeClientAB.ThemeType.BIRD:
                themeID = "bird";
                break;
            
            case DefaultThemeClientAB.ThemeType.HEART:
                themeID = "heart";
                break;
            
            case DefaultThemeClientAB.ThemeType.SPADE:
                themeID = "spade";
                break;
            
            case DefaultThemeClientAB.ThemeType.RING:
                themeID = "ring";
                break;
        }

        return themeID;
    }

    #region These modifications are for specific Two Balls - changes involve trialing skins

    /// <summary>
    /// The previous skin is stored before equipping, because once EquipItem runs the current skin
    /// is the trial one. During another trial the equipped skin is not owned, so the skin from
    /// before that trial is kept.
    /// </summary>
    public void EquipTryTrialSkin(string clientID)
    {
        SaveDataManager.SetString(BucketProgress.FREE_TRIAL_SKIN, clientID);
        BallThemeAccessor currentEquippedSkin = GetCurrentlyEquippedBall();
        if (IsItemUnlocked(currentEquippedSkin))
        {
            SaveDataManager.SetString(BucketProgress.PREVIOUS_SKIN_BEFORE_TRIAL, currentEquippedSkin.clientID);
        }

        EquipItem(clientID);

        // dispatch analytic
        Dispatcher.SendEvent(Events.PRODUCT_FREE_TRIAL, "product_id", clientID);
    }

    public void TryUnequipFreeTrialSkin()
    {
        string trialSkin = SaveDataManager.GetString(BucketProgress.FREE_TRIAL_SKIN, string.Empty);

        if (!string.IsNullOrEmpty(trialSkin))
        {
            // With no saved previous skin, the default theme is equipped instead.
            string previousSkin = SaveDataManager.GetString(BucketProgress.PREVIOUS_SKIN_BEFORE_TRIAL, TryGetDefaultTheme());

            EquipItem(previousSkin);

            // Clearing the key means SetDefaults will not equip the trial skin again at the next
            // Init.
            SaveDataManager.SetString(BucketProgress.FREE_TRIAL_SKIN, string.Empty);
        }
    }

    #endregion

    public BallThemeAccessor GetCurrentlyEquippedBall()
    {
        // The cast needs the category's equipped item to be a BallThemeAccessor; any other type
        // throws InvalidCastException.
        return (BallThemeAccessor)InventoryItemThemeManager.Instance.GetCurrentlyEquippeditemFromCatagory(CATEGORY_ID);
    }

    public string GetCurrentlyEquippedBallID()
    {
        BallThemeAccessor ball = (BallThemeAccessor)InventoryItemThemeManager.Instance.GetCurrentlyEquippeditemFromCatagory(CATEGORY_ID);

        // Same lookup and cast as GetCurrentlyEquippedBall, returning only the client ID.
        return ball.clientID;
    }
}
