/*
 * Customise screen that lists every theme item in a scrollable grid with an unlocked-out-of-total
 * counter. Start collects cell data from the "themes" shop products, instantiates one cell per
 * item, sizes the grid's content and scrolls to a relevant cell. Each cell gets Refresh as its
 * callback, so any press or popup reward re-evaluates every cell and the counter. Leaving the
 * screen refreshes local notifications, may show an interstitial and pops the screen.
 */
using System.Collections.Generic;
using System.Linq;
using Core.Ads;
using Core.Analytics;
using Core.Audio;
using Core.Notifications;
using Core.Utils;
using KangaObjects;
using UI;
using UnityEngine;
using UnityEngine.UI;

public class TwoBallsCustomiseScreen : UI.Screen
{
    #region Constants

    /// <summary>
    /// Offset and threshold passed to the scroll helper when scrolling to the chosen cell.
    /// </summary>
    private const float SCROLL_OFFSET = 0.1f;
    private const float SCROLL_THRESEHOLD = 0.4f;

    #endregion

    #region Variables

    [SerializeField]
    private TwoBallsCustomiseCell m_customiseCell;

    [SerializeField]
    private GridLayoutGroup m_grid;

    [SerializeField]
    private ScrollViewHelpers m_scrollViewHelpers;

    [SerializeField]
    private Text m_skinCountText;

    /// <summary>
    /// Parallel to m_cellData: the cell at each index was configured from the data at that index.
    /// </summary>
    private List<TwoBallsCustomiseCell> m_cells;
    private TwoBallsCustomiseCell m_selectedCell;
    private List<TwoBallsCustomiseCell.CellData> m_cellData;

    #endregion

    #region Data

    /// <summary>
    /// Lists are created before GetData and CreateGrid fill them, and scrolling runs only after all
    /// cells exist.
    /// </summary>
    protected override void Start()
    {
        m_cellData = new List<TwoBallsCustomiseCell.CellData>();
        m_cells = new List<TwoBallsCustomiseCell>();
        m_scrollViewHelpers.Config(ScrollFinished, 1);

        GetData();
        CreateGrid();

        ScrollToEquipped();
    }

    private void SnapToTop()
    {
        m_scrollViewHelpers.SnapToSiblingIndex(0, m_cells.Count);
    }

    // Empty methos in order to avoid a lambda/anonymous function causing garbage collection
    private void ScrollFinished()
    {
    }

    /// <summary>
    /// Snaps to the top first, then picks a target cell. The first cell with a notification wins
    /// and stops the search; failing that, the last equipped cell found is used. With no match the
    /// view stays at the top.
    /// </summary>
    private void ScrollToEquipped()
    {
        SnapToTop();

        // scroll to first cell with notification else scroll to last selected cell
        TwoBallsCustomiseCell lastSelectedCell = null;
        if (m_cells != null)
        {
            for (int i = 0; i < m_cells.Count; i++)
            {
                if (m_cells[i].HasNotification())
                {
                    lastSelectedCell = m_cells[i];
                    break;
                }

                if (m_cells[i].IsCellEquipped())
                {
                    lastSelectedCell = m_cells[i];
                }
            }
        }

        if (lastSelectedCell != null)
        {
            m_scrollViewHelpers.ScrollToSiblingIndex(lastSelectedCell.transform.GetSiblingIndex(), m_cells.Count, SCROLL_OFFSET, true, SCROLL_THRESEHOLD);
        }
    }

    /// <summary>
    /// Only items whose accessor exists and has the "themes" category become cells; a product with
    /// several item codes gives several cells.
    /// </summary>
    private void GetData()
    {
        // Get all theme products
        List<Product> products = ProductManager.Instance.GetAllShopProducts("themes");

        // Sort products in order of order
        products.Sort((Product x, Product y) =>
        {
            // Ascending order value; List.Sort is not stable, so products with equal order may
            // swap.
            return x.order.CompareTo(y.order);
        });

        foreach (Product prod in products)
        {
            string[] itemCodes = prod.GetInventoryItemCodes();

            for (int i = 0; i < itemCodes.Length; i++)
            {
                InventoryItem invItem = InventoryItemManager.Instance.GetInventoryItem(itemCodes[i]);

                // Get data accessor
                InventoryItemAccessor accessor = InventoryItemThemeManager.Instance.GetItemInformation(invItem.clientID);

                if (accessor && accessor.category == "themes")
                {
                    m_cellData.Add(new TwoBallsCustomiseCell.CellData(prod, accessor));
                }
            }
        }
    }

    /// <summary>
    /// Instantiates and configures one cell per data entry under the grid and counts the unlocked
    /// ones for the counter. It then sets the grid's height from its rows.
    /// </summary>
    private void CreateGrid()
    {
        TwoBallsCustomiseCell cell = null;

        Transform gridTransform = m_grid.transform;
        float cellHeight = m_grid.cellSize.y;
        float verticalSpace = m_grid.spacing.y;
        float gridHeight = 0;
        int unlockedCount = 0;

        for (int i = 0; i < m_cellData.Count; i++)
        {
            cell = Instantiate(m_customiseCell, gridTransform);
            cell.Config(Refresh, m_cellData[i]);

            gridHeight += cellHeight;

            m_cells.Add(cell);

            if (cell.IsCellUnlocked())
            {
                unlockedCount++;
            }
        }

        SetUnlockCount(unlockedCount);

        // Rows round up: 10 cells in a 3-column grid give 4 rows.
        int numRows = Mathf.CeilToInt((float)m_cellData.Count / m_grid.constraintCount);
        // Cell heights plus spacing between rows only: 4 rows of height 100 with spacing 20 give
        // 460.
        float gridSize = (numRows * cellHeight + (numRows - 1) * verticalSpace);
        RectTransform parentRectTransform = m_grid.transform.parent.transform as RectTransform;
        RectTransform gridRectTransform = m_grid.GetComponent<RectTransform>();
        // Only the vertical size delta changes; it becomes the content height minus the parent's
        // visible height.
        gridRectTransform.sizeDelta = new Vector2(gridRectTransform.sizeDelta.x, (gridSize - parentRectTransform.rect.height));
    }

    /// <summary>
    /// The data argument is not used; every cell is refreshed and the counter recounted.
    /// </summary>
    private void Refresh(TwoBallsCustomiseCell.CellData data)
    {
        int unlockedCount = 0;

        foreach (TwoBallsCustomiseCell cell in m_cells)
        {
            cell.Refresh();
            if (cell.IsCellUnlocked())
            {
                unlockedCount++;
            }
        }

        SetUnlockCount(unlockedCount);
    }

    #endregion

    #region Score

    /// <summary>
    /// Shows unlocked over total cells, for example "3/12".
    /// </summary>
    private void SetUnlockCount(int unlockCount)
    {
        m_skinCountText.text = unlockCount.ToString() + "/" + m_cells.Count;
    }

    #endregion

    #region Button Handling

    /// <summary>
    /// Refreshes local notifications and may show the customise interstitial before the back sound
    /// plays and the screen is popped.
    /// </summary>
    public void OnBackButtonPressed()
    {
        NotificationRefresher.Instance.RefreshLocalNotifications();

        AdsManager.Instance.TryToShowInterstitial(TwoBallsGameSettingsManager.INTERSTITAL_CUSTOMISE);

        AudioManager.Instance.PlayOneShot(AudioClips.BUTTON_NEGATIVE);
        ScreenManager.Instance.PopScreen();
    }
    #endregion
}
