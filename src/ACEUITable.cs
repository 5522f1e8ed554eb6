using Frankfort.Threading;
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

using ACE.UI;
using ACE.UI.Layout;
using ACE.UI.Animation;
using ACE.Extensions.Unity;

/// <summary>
/// Represents a table made in Unity.
/// The appearance each cell can be manipulated ingame.
/// </summary>
/// <typeparam name="T">Type of cell to use with this table.</typeparam>
[RequireComponent(typeof(UIPanel))]
[RequireComponent(typeof(UIScrollView))]
public abstract class ACEUITable<T> : ACEMonoBehaviour where T : ACEUITableCell
{
    #region Inspector Fields

    #region Optional
    
    [SerializeField]
    private UnityEngine.Vector2 m_CellMargin = UnityEngine.Vector2.zero;

    [SerializeField]
    private bool m_AutosizeCells = true;

    [SerializeField]
    private UIScrollView[] m_ExtraScrollViewsDragged = new UIScrollView[0];

    #endregion

    #region Required

    /// <summary>
    /// The cell-object to use as a base cell.
    /// Must be set if this table will work correctly.
    /// </summary>
    [SerializeField]
    private T m_CellObject;

    /// <summary>
    /// The amount of cells that has been instantiated as reusable cells.
    /// </summary>
    [SerializeField]
    private int m_ReusableCount;

    /// <summary>
    /// How much padding to add between the top and the cells.
    /// </summary>
    [SerializeField]
    private int m_TopPadding;

    /// <summary>
    /// How much padding to add between the bottom and the cells.
    /// </summary>
    [SerializeField]
    private int m_BottomPadding;

    /// <summary>
    /// How much padding to add between the left side and the cells.
    /// </summary>
    [SerializeField]
    private int m_LeftPadding;

    /// <summary>
    /// How much padding to add between the right side and the cells.
    /// </summary>
    [SerializeField]
    private int m_RightPadding;

    /// <summary>
    /// The selection-mode of this table.
    /// </summary>
    [SerializeField]
    private ACEUITableSelectionMode m_Selection;

    /// <summary>
    /// Indicates if a cell must be selected.
    /// Only used and have effect on tables with selection-mode 'Single' or 'Multiple'.
    /// </summary>
    [SerializeField]
    private bool m_SelectionRequired;

    /// <summary>
    /// Indicates if the table should fade when reloaded.
    /// </summary>
    [SerializeField]
    private bool m_FadeOnReload;

    /// <summary>
    /// Indicates if this table should be reloaded after the cell(s) in this table has bee setup.
    /// Will automatically be reloaded if called before one or more cells are setup.
    /// </summary>
    [SerializeField]
    private bool m_ReloadOnStart;

    /// <summary>
    /// Indicates if the table will autosize each time new items are added to reuse.
    /// This means that in most cases, the containing panel will automatically be resized.
    /// </summary>
    [SerializeField, HideInInspector]
    private bool m_AutosizeTable;

    #endregion

    #endregion
    #region Private Fields / Constance

    /// <summary>
    /// False until the delayed Start callback runs; Reload before then only sets m_ReloadOnStart.
    /// </summary>
    private bool m_IsSetup;
    private bool m_BoundsChanged;
    [SerializeField, HideInInspector]
    private bool m_DragEnabled = true;
    private bool m_IterateAllCellsWithin;

    /// <summary>
    /// Compared with m_CellObject on each reload; a different template forces the pooled cells to
    /// be destroyed.
    /// </summary>
    private T m_LastCellObject;
    private UIScrollView m_ScrollView;
    private UIDragScrollView m_DragScrollview;
    private UIWidget m_ContentWidget;
    private UIPanel m_Panel;
    private UIPanel m_BackupPanel;
    private GameObject m_CellContainer;
    private GameObject m_ReusableObjectContainer;

    ACEGrid m_Grid = new ACEGrid();

    // lists

    List<ACEUITableCell> m_AllCells = new List<ACEUITableCell>();
    /// <summary>
    /// Holds cells parented under the inactive reusable container, ready to be popped and
    /// reparented.
    /// </summary>
    Stack<ACEUITableCell> m_ReusableCells = new Stack<ACEUITableCell>();
    List<ACEUITableCell> m_VisibleCells = new List<ACEUITableCell>();
    HashSet<ACEGridCell> m_SelectedGridCells = new HashSet<ACEGridCell>();

    // index

    ACEIndexPath m_FirstVisibleIndex = new ACEIndexPath(-1, -1, -1);
    /// <summary>
    /// Both indices are -1 while nothing has been placed; UpdateTable then rescans every cell.
    /// </summary>
    ACEIndexPath m_LastVisibleIndex = new ACEIndexPath(-1, -1, -1);

    // boundries and sizes

    /// <summary>
    /// Holds the current panel-bounds.
    /// </summary>
    Bounds m_TableBounds = new Bounds();

    /// <summary>
    /// Holds the current rect of the panel.
    /// </summary>
    Rect m_TableRect = new Rect();

    /// <summary>
    /// Only the difference from this position is used; it is refreshed after each update that moved
    /// the panel.
    /// </summary>
    Vector3 m_LastPosition = UnityEngine.Vector2.zero;
    Vector3 m_Movement = UnityEngine.Vector2.zero;

    /// <summary>
    /// Holds the smallest x and y position from every cell.
    /// </summary>
    Vector2 m_MinCellSize = UnityEngine.Vector2.one;

    /// <summary>
    /// The number of rows this table contains.
    /// </summary>
    int m_NrOfRows = -1;

    /// <summary>
    /// The number of columns this table contains.
    /// </summary>
    int m_NrOfColumns = -1;

    /// <summary>
    /// The number of cells(rows * columns) this table contains.
    /// </summary>
    int m_NrOfCells = -1;
    
    #endregion
    #region Properties

    /// <summary>
    /// Gets the amount of cells this table contains.
    /// </summary>
    public int Count { get { return m_NrOfCells; } }

    /// <summary>
    /// Gets and sets if this table should autosize its containing panel.
    /// </summary>
    [ACEExposeProperty]
    public bool AutosizeTable
    {
        get { return m_AutosizeTable; }
        set { m_AutosizeTable = value; }
    }

    /// <summary>
    /// Gets and sets if this table should be drag-able.
    /// </summary>
    [ACEExposeProperty]
    public bool DragEnabled
    {
        get { return m_DragEnabled; }
        set
        {
            if (m_DragEnabled == value)
            {
                return;
            }

            m_DragEnabled = value;
            ScrollView.enabled = value;

            if (m_ContentWidget != null)
            {
                m_ContentWidget.collider.enabled = value;
            }

            foreach (var cell in m_AllCells)
            {
                cell.SetDragEnabled(value);
            }

            // Update the parent to auto-move this table if needed.
            CachedGameObject.SendMessage("ParentHasChanged", UnityEngine.SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Gets the scrollview for this table.
    /// </summary>
    public UIScrollView ScrollView
    {
        get
        {
            if (m_ScrollView == null)
            {
                m_ScrollView = CachedGameObject.GetComponent<UIScrollView>();
            }

            return m_ScrollView;
        }
    }


    /// <summary>
    /// Gets and sets the contentGameObject for this table.
    /// </summary>
    public Vector2 ContentSize
    {
        get { return m_ContentWidget.localSize; }
        private set
        {
            // With autosizing the content takes its own size; otherwise it never shrinks below the
            // panel, e.g. content 300 high in a 500-high panel gives 500.
            int width = Mathf.RoundToInt((value.x > Panel.width || m_AutosizeTable) ? value.x : Panel.width);
            int height = Mathf.RoundToInt((value.y > Panel.height || m_AutosizeTable) ? value.y : Panel.height);
            m_ContentWidget.width = width;
            m_ContentWidget.height = height;

            if (m_AutosizeTable)
            {
                // The panel is resized on an axis only when it is not anchored on both sides of
                // that axis.
                if(!Panel.IsConstrained(ConstraintAttribute.Left) || !Panel.IsConstrained(ConstraintAttribute.Right))
                {
                    Panel.width = width;
                }

                if(!Panel.IsConstrained(ConstraintAttribute.Top) || !Panel.IsConstrained(ConstraintAttribute.Bottom))
                {
                    Panel.height = height;
                }
            }
        }
    }

    /// <summary>
    /// Gets which panel should be used to calculate things.
    /// The current panel will be choosen between the main panel and the backup panel depending on if the AutosizeTable property is currently false.
    /// </summary>
    public UIPanel CurrentPanel { get { return ((m_AutosizeTable == false) ? Panel : BackupPanel); } }

    /// <summary>
    /// Gets the current table-bounds.
    /// </summary>
    public Rect TableBoundsRect
    {
        get
        {
            Vector3[] sides = CurrentPanel.GetSides(CachedTransform);
            // Sides are left, top, right, bottom; the height is bottom minus top, so a panel from
            // y 100 to y -100 gives a rect at y 100 with height -200.
            m_TableRect.Set(sides[0].x, sides[1].y, (sides[2].x - sides[0].x), -(sides[1].y - sides[3].y));

            return m_TableRect;
        }
    }

    /// <summary>
    /// Gets the panel for this table.
    /// </summary>
    public UIPanel Panel
    {
        get
        {
            if (m_Panel == null)
            {
                m_Panel = CachedGameObject.GetComponent<UIPanel>();
                m_Panel.IgnoreIfDisabled = true;
            }

            return m_Panel;
        }
    }

    /// <summary>
    /// Gets the backup-panel for this cell.
    /// </summary>
    public UIPanel BackupPanel
    {
        get
        {
            if (m_BackupPanel == null)
            {
                // The nearest parent panel that clips is used when the table autosizes, because
                // its own panel then grows with the content.
                m_BackupPanel = CachedGameObject.FindInParents<UIPanel>(panel => { return panel.clipping != UIDrawCall.Clipping.None; });
            }

            return m_BackupPanel;
        }
    }
    
    /// <summary>
    /// Gets all visible cells for this table.
    /// </summary>
    public ACEUITableCell[] VisibleCells { get { return m_VisibleCells.ToArray(); } }

    /// <summary>
    /// Gets the GameObject where all instantiated cells are stored.
    /// </summary>
    private GameObject CellContainer { get { return m_CellContainer; } }

    /// <summary>
    /// Gets the container-GameObject where all reusable cells are stored.
    /// </summary>
    private GameObject ReusableObjectContainer { get { return m_ReusableObjectContainer; } }

    #endregion
    #region Methods

    /// <summary>
    /// Reloads this table and its cells.
    /// If this table is not yet setup, the reload-call will be deferred to Start().
    /// </summary>
    public void Reload()
    {
        // if we're no longer around, don't do nothing.
        // this can happen if the parent is being disabled/destroyed but we still got
        // update-calls to this script.
        if(CachedGameObject.GetComponent<UIPanel>() == null)
        {
            return;
        }

        if (m_IsSetup == false)
        {
            // The reload is deferred and run once the setup in Start finishes.
            m_ReloadOnStart = true;
            return;
        }

        ReloadTable();
    }

    #region Selection

    /// <summary>
    /// Selects the cell in the table on the given index.
    /// </summary>
    /// <param name="index">Index to select.</param>
    public void SelectCell(ACEIndexPath index) { SelectCell(index.row, index.column); }

    /// <summary>
    /// Selects the cell on the given row and column.
    /// </summary>
    /// <param name="row">A row.</param>
    /// <param name="column">A column.</param>
    public void SelectCell(int row, int column)
    {
        ACEGridCell cell = m_Grid.GetCell(row, column);

        // already selected or the cell was not valid?
        if (cell.IsSelected || RequestsCanSelectCell(this, cell.IndexPath) == false || cell.IsSelected)
        {
            return;
        }

        // Always true here since selected cells returned above; in None mode the callback is never
        // reached because that branch returns.
        bool shouldUseCallback = (cell.IsSelected == false);

        switch (m_Selection)
        {
            case ACEUITableSelectionMode.None:
                // don't select anything if the selection-mode is none, however but will deselect every cell.
                DeselectAll();
                return;

            case ACEUITableSelectionMode.Single:
                // add it to the list and update the visible cell, then deselect all other selected cells.
                m_SelectedGridCells.Add(cell);
                // The new cell is added before DeselectAll and is excluded from it, so with
                // SelectionRequired the list never drops to zero during the swap.
                DeselectAll(new ACEIndexPath[] { cell.IndexPath });
                cell.IsSelected = true;
                break;

            case ACEUITableSelectionMode.Multiple:
                // add it to the given list and update it.
                m_SelectedGridCells.Add(cell);
                cell.IsSelected = true;
                break;

            default:
                Debug.LogError(string.Format("Selection-type '{0}' is not supported!", m_Selection));
                break;
        }

        // see if we should call our delegate
        if (shouldUseCallback)
        {
            // The cell may be off screen, in which case GetVisibleCell gives null and the callback
            // receives a null cell.
            OnCellSelected(this, (T)GetVisibleCell(row, column), cell.IndexPath);
        }
    }

    /// <summary>
    /// Deselects the cell in the table on the given index.
    /// </summary>
    /// <param name="index">Index to deselect.</param>
    public void DeselectCell(ACEIndexPath index) { DeselectCell(index.row, index.column); }

    /// <summary>
    /// Deselects the cell at the given position.
    /// </summary>
    /// <param name="row">A row.</param>
    /// <param name="column">A column.</param>
    public void DeselectCell(int row, int column)
    {
        // see if we have anything selected
        if (m_SelectedGridCells.Count == 0)
        {
            return;
        }

        // see if we need to yield one cell as selected
        if (m_SelectionRequired && m_SelectedGridCells.Count == 1)
        {
            // With SelectionRequired the last selected cell stays selected, whichever cell was
            // asked for.
            return;
        }

        // get the cell on the index and see if it is selected.
        ACEGridCell cell = m_Grid.GetCell(row, column);
        // The callback fires only for a cell that was selected; deselecting an unselected cell
        // changes nothing visible.
        bool shouldUseCallback = cell.IsSelected;

        switch (m_Selection)
        {
            case ACEUITableSelectionMode.None:
                // don't do nothing
                break;

            case ACEUITableSelectionMode.Single:
                // remove it from the selected list and update it.
                m_SelectedGridCells.Remove(cell);
                cell.IsSelected = false;
                break;

            case ACEUITableSelectionMode.Multiple:
                // remove it from the selected list and update it.
                m_SelectedGridCells.Remove(cell);
                cell.IsSelected = false;
                break;

            default:
                Debug.LogError(string.Format("Selection-type '{0}' is not supported!", m_Selection));
                break;
        }

        // see if we should call our delegate
        if (shouldUseCallback)
        {
            // As with selection, the cell argument is null when the grid cell is not currently
            // loaded.
            OnCellDeselected(this, (T)GetVisibleCell(row, column), cell.IndexPath);
        }
    }

    /// <summary>
    /// Select every (visible / not excluded) cell in this table.
    /// </summary>
    /// <param name="excluded">Array of indexes to be excluded from this operation.</param>
    public void SelectAll(ACEIndexPath[] excluded = null)
    {
        // Every grid position is visited, not only loaded cells, so selection also reaches
        // off-screen cells.
        for (int row = 0; row < m_NrOfRows; row++)
        {
            for (int column = 0; column < m_NrOfColumns; column++)
            {
                // see if we should exclude this cell
                bool isExcluded = false;
                if (excluded != null)
                {
                    foreach (var index in excluded)
                    {
                        if (index.row == row && index.column == column)
                        {
                            isExcluded = true;
                            break;
                        }
                    }
                }

                if (isExcluded)
                {
                    continue;
                }

                // select the cell
                SelectCell(row, column);
            }
        }
    }

    /// <summary>
    /// Deselects every (visible / not excluded) cell in this table.
    /// </summary>
    /// <param name="excluded">Array of indexes to be excluded from this operation.</param>
    public void DeselectAll(ACEIndexPath[] excluded = null)
    {
        // DeselectCell keeps the last cell when SelectionRequired is set, so one cell may remain
        // selected afterwards.
        for (int row = 0; row < m_NrOfRows; row++)
        {
            for (int column = 0; column < m_NrOfColumns; column++)
            {
                // see if we should exclude this cell
                bool isExcluded = false;
                if (excluded != null)
                {
                    foreach (var index in excluded)
                    {
                        if (index.row == row && index.column == column)
                        {
                            isExcluded = true;
                            break;
                        }
                    }
                }

                if (isExcluded) { continue; }

                // select the cell at the given position
                DeselectCell(row, column);
            }
        }
    }

    #endregion
    #region Reload

    /// <summary>
    /// Used to reload the table,
    /// </summary>
    private void ReloadTable()
    {
        // fade if we should
        if (m_FadeOnReload)
        {
            // The alpha tween runs to 1 over a quarter second.
            TweenAlpha.Begin(Panel.cachedGameObject, 0.25f, 1f);
        }

        // Resetting the visible range makes the next UpdateTable rescan the whole grid.
        m_FirstVisibleIndex.Set(-1, -1, -1);
        m_LastVisibleIndex.Set(-1, -1, -1);

        if (m_CellObject == null)
        {
            Debug.LogError("No cellObject is specified!", CachedGameObject);
            return;
        }

        // as soon as a new cell-object is selected, remove all reusable cells from ourself and the refresh.
        if (m_CellObject != m_LastCellObject)
        {
            RemoveAllReusableCells();
        }
        m_LastCellObject = m_CellObject;

        // Unload all cells
        UnloadAllCells();
        // A reload always drops the selection, since the grid that held it is rebuilt.
        m_SelectedGridCells.Clear();


        // update important - the given cell-object MUST be the same as the object CellContainer uses, otherwise reusing will not work
        m_NrOfRows = RequestsNumberOfRows(this);
        m_NrOfColumns = RequestsNumberOfColumns(this);
        m_NrOfCells = RequestsNumberOfCells(this);

        // the number of cells can also tell us if there are anything to do here or not.
        if (m_NrOfCells == 0)
        {
            // Zero cells with rows and columns is reported but still ends the reload with nothing
            // shown.
            if(m_NrOfColumns > 0 && m_NrOfRows > 0)
            {
                Debug.LogError("There are no cells but there is one or more row or column!", CachedGameObject);
            }
            return;
        }

        // Starts at the maximum so the first row height and column width always replace it.
        m_MinCellSize = new UnityEngine.Vector2(float.MaxValue, float.MaxValue);
        T testCell = null;

        if (m_AutosizeCells)
        {
            // One pooled cell is set up for each row and each column only to measure; its size
            // decides the grid lines.
            testCell = GetReusableCell();
            testCell.ResetRect();
        }

        // get all rows and all columns first before setup
        int[] rows = new int[m_NrOfRows];
        int[] columns = new int[m_NrOfColumns];
        ACEIndexPath cellIndex = new ACEIndexPath();
        m_Grid = new ACEGrid(columns, rows, (int)m_CellMargin.x, (int)m_CellMargin.y);
        for (int row = 0; row < m_NrOfRows; row++)
        {
            int height = 0;

            // if we should auto-size, use the cell to calculate the height, else return the given height.
            if (m_AutosizeCells)
            {
                // Row heights are measured with column 0 and column widths with row 0, so other
                // cells in a row or column do not affect its size.
                cellIndex.Set(row, 0, m_NrOfColumns);
                RequestsSetupCell(this, testCell, cellIndex, false);
                height = Mathf.RoundToInt(testCell.Size.y);
            }
            else
            {
                height = RequestsHeightForRow(this, row);
            }

            rows[row] = height;

            if (height < m_MinCellSize.y)
            {
                m_MinCellSize.Set(m_MinCellSize.x, height);
            }
        }

        for (int column = 0; column < m_NrOfColumns; column++)
        {
            int width = 0;

            // if we should auto-size, use the cell to calculate the width, else return the given width.
            if (m_AutosizeCells)
            {
                cellIndex.Set(0, column, m_NrOfColumns);
                RequestsSetupCell(this, testCell, cellIndex, false);
                width = Mathf.RoundToInt(testCell.Size.x);
            }
            else
            {
                width = RequestsWidthForColumn(this, column);
            }

            columns[column] = width;

            if (width < m_MinCellSize.x)
            {
                m_MinCellSize.Set(width, m_MinCellSize.y);
            }
        }

        // The measuring cell goes back to the pool before real cells are loaded, so it can be
        // reused as the first visible cell.
        if (testCell != null)
        {
            // return the reusable object
            ReturnReusableCell(testCell);
        }

        // create the grid
        m_Grid.SetupGrid(columns, rows, (int)m_CellMargin.x, (int)m_CellMargin.y, m_LeftPadding, m_RightPadding, m_TopPadding, m_BottomPadding);

        // update sizes
        ContentSize = m_Grid.Size;

        // min size could be null if we're always getting width from cells.
        if (m_MinCellSize == UnityEngine.Vector2.one * float.MaxValue)
        {
            Debug.LogError("Failed to find a min-size greater than 1!", CachedGameObject);
            m_MinCellSize = UnityEngine.Vector2.one;
        }

        // update and visible cell
        UpdateTable(UnityEngine.Vector3.zero);
    }

    /// <summary>
    /// Gets a visible cell on the given index.
    /// </summary>
    /// <param name="row">A row.</param>
    /// <param name="column">A column.</param>
    /// <returns>The visible-cell if available, else null.</returns>
    private T GetVisibleCell(int row, int column)
    {
        T ret = null;
        // Matching is done on IndexPath equality, which includes the column count passed here.
        ACEIndexPath index = new ACEIndexPath(row, column, m_NrOfColumns);

        foreach (T cell in m_VisibleCells)
        {
            if (cell.IndexPath.Equals(index))
            {
                ret = cell;
                break;
            }
        }

        return ret;
    }

    #region Cell Stack Management

    /// <summary>
    /// Return a reusable cell from the stack, or instantiates a cell if non is available.
    /// Set the position of the cell before use.
    /// The position will be set to the given [position] parameter.
    /// </summary>
    /// <returns>A cell that is not currently used.</returns>
    private T GetReusableCell()
    {
        T cell = null;

        // if the stack is not empty, fetch an object from the stack.
        if (m_ReusableCells.Count > 0)
        {
            // Popped cells are parented back from the inactive container so they become active
            // again.
            cell = (T)m_ReusableCells.Pop();

            // update parent
            cell.SetParent(CellContainer.transform);
        }
        else
        {
            // otherwise create a new object
            cell = CellContainer.InstantiateChild<T>(m_CellObject.CachedGameObject, true);

            // update cell
            cell.Widget.depth = Panel.depth + 1;
            cell.Widget.alpha = 1;

            // update drag-status
            cell.SetDragEnabled(DragEnabled);

            // add scrollviews if we have any
            foreach (var scrollView in m_ExtraScrollViewsDragged)
            {
                if (scrollView != null)
                {
                    cell.CachedGameObject.AddComponent<UIDragScrollView>().scrollView = scrollView;
                }
            }

            // register callbacks
            cell.onCellClicked += OnCellClicked;

            // add it to all cells and increment instantiated count
            m_AllCells.Add(cell);
            // Counts every cell ever instantiated since Awake, not the current pool size.
            m_ReusableCount++;
        }

        // add it to the visible list
        m_VisibleCells.Add(cell);

        return cell;
    }

    /// <summary>
    /// Return a reusable cell back to the stack, so it can be used again.
    /// </summary>
    /// <param name="cell">The cell to reuse.</param>
    private void ReturnReusableCell(ACEUITableCell cell)
    {
        // update parent
        cell.SetParent(ReusableObjectContainer.transform);

        // add it to the stack
        m_ReusableCells.Push(cell);

        // remove it from the visible cells so we don't update it anymore.
        m_VisibleCells.Remove(cell);
    }

    /// <summary>
    /// Removes every reusable cell.
    /// Should only happen when there is an change in the cellObject, to avoid cell-reusing problems.
    /// </summary>
    private void RemoveAllReusableCells()
    {
        while (m_ReusableCells.Count > 0)
        {
            ACETools.Destroy(m_ReusableCells.Pop(), false);
        }

        // Visible cells are destroyed too, because they were built from the previous template.
        while (m_VisibleCells.Count > 0)
        {
            ACETools.Destroy(m_VisibleCells[0], false);
            m_VisibleCells.Remove(m_VisibleCells[0]);
        }

        // remove from lists should not be done after a destroy.
        m_ReusableCells.Clear();
        m_VisibleCells.Clear();
        m_AllCells.Clear();
    }

    #endregion
    #region Load / Unload

    /// <summary>
    /// Loads the cell with the given parameters.
    /// </summary>
    /// <param name="row">The row of this cell.</param>
    /// <param name="column">The column of this cell.</param>
    /// <param name="center">The center position of this cell.</param>
    private T LoadCell(int row, int column, Vector2 center, ACECellState state)
    {
        // setup the cell
        T cell = GetReusableCell();
        // The cell is placed at the rect center of its grid cell, so the cell prefab is expected
        // to be centered on its pivot.
        cell.CachedTransform.localPosition = center;

        // set cell state
        cell.SetState(state);

        // callback
        RequestsSetupCell(this, cell, cell.IndexPath, true);

        return cell;
    }

    /// <summary>
    /// Unload the cell with the given parameters.
    /// </summary>
    /// <param name="cell">Cell to unload.</param>
    private void UnloadCell(ACEUITableCell cell)
    {
        // callback
        OnCellUnloaded(this, (T)cell, cell.IndexPath);

        // reset rect and state.
        cell.ResetRect();
        cell.ResetState();

        // return the cell to the reusable-stack
        ReturnReusableCell(cell);
    }

    /// <summary>
    /// Unload all currently visible cells.
    /// </summary>
    private void UnloadAllCells()
    {
        while (m_VisibleCells.Count > 0)
        {
            // UnloadCell removes the cell from the visible list, so index 0 advances until the
            // list is empty.
            UnloadCell(m_VisibleCells[0]);
        }
    }

    #endregion
    #region Update Methods

    /// <summary>
    /// Updates the displayed grid with the given movement.
    /// </summary>
    /// <param name="movementDelta">How much movement it was, since the last update.</param>
    private void UpdateTable(UnityEngine.Vector2 movementDelta)
    {
        // With no known visible range, the whole grid is checked once; if the grid is not in view
        // at all nothing is loaded.
        if (m_FirstVisibleIndex.IsSet == false)
        {
            // see if we're visible at all
            if (IsRectVisible(m_Grid.EnclosingRect) == false)
            {
                return;
            }

            // if we have any cells, and we're now visible - decide which to indexes are visible
            if (m_NrOfCells > 0)
            {
                m_FirstVisibleIndex.Set(0, 0, m_NrOfColumns);
                m_LastVisibleIndex.Set(m_NrOfRows - 1, m_NrOfColumns - 1, m_NrOfColumns);
                // Forces every cell in the range to be updated this pass instead of only the
                // edges.
                m_IterateAllCellsWithin = true;
                UnloadAllCells();
            }
        }

        // calculate how many rows and columns to update
        float tempValue = movementDelta.y / m_MinCellSize.y;
        tempValue = tempValue < 0 ? -(tempValue) : tempValue;
        int nrOfYRows = Mathf.CeilToInt(tempValue);
        tempValue = movementDelta.x / m_MinCellSize.x;
        tempValue = tempValue < 0 ? -(tempValue) : tempValue;
        int nrOfXColumns = Mathf.CeilToInt(tempValue);

        // calculate the indexes we should start with
        int startRow = (m_FirstVisibleIndex.row >= nrOfYRows) ? m_FirstVisibleIndex.row - nrOfYRows : 0;
        int startColumn = (m_FirstVisibleIndex.column >= nrOfXColumns) ? m_FirstVisibleIndex.column - nrOfXColumns : 0;
        int endRow = (m_LastVisibleIndex.row < m_NrOfRows - nrOfYRows) ? m_LastVisibleIndex.row + nrOfYRows : m_NrOfRows - 1;
        int endColumn = (m_LastVisibleIndex.column < m_NrOfColumns - nrOfXColumns) ? m_LastVisibleIndex.column + nrOfXColumns : m_NrOfColumns - 1;

        // update directions
        int intervalRow = 1;
        int intervalColumn = 1;
        // Negative movement walks the range backwards, so the first visible cell found is at the
        // far end and is swapped back below.
        if (movementDelta.y < 0)
        {
            var temp = startRow;
            startRow = endRow;
            endRow = temp;
            intervalRow = -1;
        }
        if (movementDelta.x < 0)
        {
            var temp = startColumn;
            startColumn = endColumn;
            endColumn = temp;
            intervalColumn = -1;
        }
        
        // save temp indexes and reset our visible indexes
        ACEIndexPath oldFirstVisibleIndex = m_FirstVisibleIndex;
        ACEIndexPath oldLastVisibleIndex = m_LastVisibleIndex;
        oldFirstVisibleIndex.Set(oldFirstVisibleIndex.row + nrOfYRows, oldFirstVisibleIndex.column + nrOfXColumns, m_NrOfColumns);
        oldLastVisibleIndex.Set(oldLastVisibleIndex.row - nrOfYRows, oldLastVisibleIndex.column - nrOfXColumns, m_NrOfColumns);
        m_FirstVisibleIndex.Set(-1, -1, m_NrOfColumns);
        m_LastVisibleIndex.Set(-1, -1, m_NrOfColumns);

        bool isIndexAvailable = false;

        // update!
        for (int row = startRow; IsIndexValid(row, endRow, intervalRow); row += intervalRow)
        {
            for (int column = startColumn; IsIndexValid(column, endColumn, intervalColumn); column += intervalColumn)
            {
                // Positions past the cell count in the last row have no cell and are never loaded
                // or unloaded.
                isIndexAvailable = (row * m_NrOfColumns + column) < m_NrOfCells;

                // skip this index if we're not iterating, and it's inside bounds of the previously visible area - just to be safe
                if (m_IterateAllCellsWithin == false && 
                    ((m_NrOfRows <= 1 && m_NrOfColumns > 1) || (row > oldFirstVisibleIndex.row && row < oldLastVisibleIndex.row)) &&
                    ((m_NrOfColumns <= 1 && m_NrOfRows > 1) || (column > oldFirstVisibleIndex.column && column < oldLastVisibleIndex.column)))
                {
                    continue;
                }

                UpdateCell(row, column, isIndexAvailable);
            }
        }

        // in the case of opposite directions, swap the indexes.
        if (intervalRow < 0)
        {
            int temp = m_FirstVisibleIndex.row;
            m_FirstVisibleIndex.Set(m_LastVisibleIndex.row, m_FirstVisibleIndex.column, m_NrOfColumns);
            m_LastVisibleIndex.Set(temp, m_LastVisibleIndex.column, m_NrOfColumns);
        }
        if (intervalColumn < 0)
        {
            int temp = m_FirstVisibleIndex.column;
            m_FirstVisibleIndex.Set(m_FirstVisibleIndex.row, m_LastVisibleIndex.column, m_NrOfColumns);
            m_LastVisibleIndex.Set(m_LastVisibleIndex.row, temp, m_NrOfColumns);
        }


        // Full iteration applies to one pass only; later passes update just the edges.
        m_IterateAllCellsWithin = false;
    }

    /// <summary>
    /// Updates the cell on the given position.
    /// </summary>
    /// <param name="row">Row value.</param>
    /// <param name="column">Column value.</param>
    /// <param name="isAvailable">Indicates if a cell is available on the given position.</param>
    private void UpdateCell(int row, int column, bool isAvailable)
    {
        ACEGridCell gridCell = m_Grid.GetCell(row, column);

        // The first and last visible indices are taken from the scan order, which is reversed when
        // moving backwards.
        if (IsRectVisible(gridCell.Rect))
        {
            // save the first found first visible index
            if(m_FirstVisibleIndex.IsSet == false)
            {
                m_FirstVisibleIndex.Set(row, column, m_NrOfColumns);
            }

            // always save the last found visible index
            m_LastVisibleIndex.Set(row, column, m_NrOfColumns);

            // A cell is loaded only when it enters view and unloaded only when it leaves, so cells
            // already shown are not set up again.
            if (gridCell.IsVisible == false && isAvailable)
            {
                gridCell.IsVisible = true;
                gridCell.TableCell = LoadCell(row, column, gridCell.Rect.center, gridCell.State);
            }
        }
        else if (gridCell.IsVisible && isAvailable)
        {
            UnloadCell(gridCell.TableCell);
            gridCell.IsVisible = false;
            gridCell.TableCell = null;
        }
    }

    /// <summary>
    /// Indicates if the current index, compared with the given end-index and direction, is valid.
    /// </summary>
    /// <param name="index">The index to compare with.</param>
    /// <param name="end">The end-comparison index.</param>
    /// <param name="direction">The direction we're moving in.</param>
    /// <returns>True if the index is inside the compared bounds, false if not.</returns>
    private bool IsIndexValid(int index, int end, int direction)
    {
        if (direction > 0)
        {
            // The end index is inclusive in either direction: going up the loop runs while index
            // is below end plus 1, going down while above end minus 1.
            return index < end + direction;
        }
        else
        {
            return index > end + direction;
        }
    }

    #endregion
    #region Utility Methods

    /// <summary>
    /// Indicates if the given cell-rect is inside of the current table-bounds.
    /// </summary>
    /// <param name="cellRect">Bounds of the cell.</param>
    /// <returns>True if the cell is visible, otherwise false.</returns>
    private bool IsRectVisible(Rect cellRect)
    {
        return TableBoundsRect.Intersects(cellRect);
    }

    #endregion

    #endregion
    #region Unity Events
    
    /// <summary>
    /// Called when this script is being initialized.
    /// </summary>
    protected override void OnAwake()
	{
        // see if we lack anything - if so, disable this script and skip then out
        if(m_CellObject == null)
        {
            Debug.LogError("No cellObject is specified! Disabling table...", CachedGameObject);
            // Without a template the table cannot make cells, so the object is disabled instead of
            // failing later.
            DisableGO();
            return;
        }

        // drag: the setter skips an unchanged value, so the saved one is applied from its opposite
        m_DragEnabled = !m_DragEnabled;
        DragEnabled = !m_DragEnabled;

        // instantiate a hidden copy of the cell-object
        m_CellObject = CachedGameObject.InstantiateChild<T>(m_CellObject.CachedGameObject, true);
        m_CellObject.Widget.alpha = 0f;

        // update vars
        m_ReusableCount = 0;
        m_LastPosition = CurrentPanel.cachedTransform.localPosition;

        // setup scrollview
        SetupScrollview();
    }

    /// <summary>
    /// Called when this script is being initialized.
    /// </summary>
    protected virtual void Start()
    {
        // Perform the setup one thread to decrease frame-lag
        Loom.StartSingleThread(() =>
        {
            // wait a few frames to avoid lag-spikes when loading many tables at the same scene.
            Loom.WaitForNextFrame(3);

            // update mains-thread
            Loom.DispatchToMainThread(() =>
            {
                // disable cell object
                m_CellObject.DisableGO();

                // mark us as setup
                m_IsSetup = true;

                // see if we're still not loaded and does no longer have a lock - reload if so.
                if (m_ReloadOnStart)
                {
                    // Runs the reload that was requested before setup finished, or that was set in
                    // the inspector.
                    Reload();
                }
            }, false, true);
        }, System.Threading.ThreadPriority.Normal, true);

        // register delegates
        Panel.onRectChanged += OnBoundsChanged;
    }

    /// <summary>
    /// Called when this script is being destructed.
    /// </summary>
    protected virtual void OnDestroy()
    {
        // Only the cached panel is checked, so the Panel getter is not used to look it up during
        // destroy.
        if(m_Panel)
        {
            m_Panel.onRectChanged -= OnBoundsChanged;
        }
    }
    
    /// <summary>
    /// Called when this script is being updated in the engine.
    /// </summary>
	private void Update()
	{
        // no cells, no update.
        if (m_NrOfCells < 1)
        {
            return;
        }

        // calculate our current movement.
        m_Movement = CurrentPanel.cachedTransform.localPosition - m_LastPosition;

        // if we've moved, update!
        if (m_Movement.sqrMagnitude > 0.0001f && m_Grid != null)
        {
            UpdateTable(m_Movement);
            m_LastPosition = CurrentPanel.cachedTransform.localPosition;
        }
    }

    /// <summary>
    /// Called when all updates has been invoked for the current frame in the engine.
    /// </summary>
    private void LateUpdate()
    {
        if (m_BoundsChanged && m_IsSetup)
        {
            m_BoundsChanged = false;
            // The reload after a size change is delayed by 0.1 seconds; the flag is cleared first
            // so one change queues one reload.
            ACETools.RunAfterDelay(() => { Reload(); }, .1F);
        }
    }

    #endregion
    #region Setup

    /// <summary>
    /// Sets up requirements for the scrollview to work.
    /// </summary>
    private void SetupScrollview()
    {
        // containers
        m_CellContainer = CachedGameObject.AddUniqueChild("_VisibleCells");
        m_ReusableObjectContainer = CachedGameObject.AddUniqueChild("_ReusableCells");
        // The reusable container is inactive, so pooled cells parented to it are neither drawn nor
        // updated.
        m_ReusableObjectContainer.SetActive(false);

        // content
        m_ContentWidget = CachedGameObject.AddUniqueChild("_ContentWidget").AddComponent<UIWidget>();
        NGUITools.AddWidgetCollider(m_ContentWidget.cachedGameObject);
        m_ContentWidget.cachedGameObject.AddComponent<UIDragScrollView>();
        m_ContentWidget.pivot = UIRect.Pivot.TopLeft;
        m_ContentWidget.cachedTransform.localPosition = Vector3.zero;
        m_ContentWidget.autoResizeBoxCollider = true;
        // The content collider that catches drags is off when the table autosizes.
        m_ContentWidget.collider.enabled = !AutosizeTable;
        ContentSize = new Vector2(Panel.width, Panel.height);

        // add extra scrollview if existing
        foreach (var scrollView in m_ExtraScrollViewsDragged)
        {
            if (scrollView != null)
            {
                m_ContentWidget.cachedGameObject.AddComponent<UIDragScrollView>().scrollView = scrollView;
            }
        }
    }

    #endregion
    #region Events

    /// <summary>
    /// Called when a cell is clicked.
    /// </summary>
    /// <param name="cell">The cell clicked.</param>
    private void OnCellClicked(ACEUITableCell cell)
    {
        // A click toggles the cell's selection, and the click callback runs after selection has
        // changed.
        ACEGridCell gridCell = m_Grid.GetCell(cell.IndexPath);

        // selection-status
        bool isSelected = gridCell.IsSelected;
        if (!isSelected)
        {
            SelectCell(cell.IndexPath.row, cell.IndexPath.column);
        }
        else
        {
            DeselectCell(cell.IndexPath.row, cell.IndexPath.column);
        }

        // do some end-work
        OnCellClicked(this, (T)cell, cell.IndexPath);
    }

    /// <summary>
    /// Called when the bounds for this table has been changed.
    /// </summary>
    /// <param name="rect">The rect that was changed.</param>
    private void OnBoundsChanged(UIRect rect, ChangeType changes)
    {
        // Only size changes mark the bounds as changed; moves alone do not cause a reload.
        if ((changes & ChangeType.Size) == 0)
        {
            return;
        }

        m_BoundsChanged = true;
    }

    #endregion
    #region Delegates

    /// <summary>
    /// Requests the height for a row.
    /// </summary>
    /// <param name="table">Table to request from.</param>
    /// <param name="row">The row (index).</param>
    /// <returns>The height at the given row.</returns>
    protected virtual int RequestsHeightForRow(ACEUITable<T> table, int row)
    {
        if (m_AutosizeCells == false)
        {
            Debug.LogWarning("If AutosizeCells is off, RequestsHeightForRow must be overridden.", this);
        }

        // Returning 0 makes the row zero high when neither autosizing nor an override supplies a
        // height.
        return 0;
    }

    /// <summary>
    /// Requests the width for a column.
    /// </summary>
    /// <param name="table">Table to request from.</param>
    /// <param name="column">The column (index).</param>
    /// <returns>The width at the given column.</returns>
    protected virtual int RequestsWidthForColumn(ACEUITable<T> table, int column)
    {
        if (m_AutosizeCells == false)
        {
            Debug.LogWarning("If AutosizeCells is off, RequestsWidthForColumn must be overridden.", this);
        }

        // Returning 0 makes the column zero wide when neither autosizing nor an override supplies
        // a width.
        return 0;
    }

    /// <summary>
    /// Abstract-implementation, must implement.
    /// Sets the number of cells this table displays.
    /// </summary>
    /// <param name="table">Table to request from.</param>
    /// <returns>The number of cells this table displays.</returns>
    protected abstract int RequestsNumberOfCells(ACEUITable<T> table);

    /// <summary>
    /// Abstract-implementation, must implement.
    /// Sets the number of rows this table displays.
    /// </summary>
    /// <param name="table">Table to request from.</param>
    /// <returns>The number of rows this table displays.</returns>
    protected abstract int RequestsNumberOfRows(ACEUITable<T> table);

    /// <summary>
    /// Abstract-implementation, must implement.
    /// Sets the number of columns this table displays.
    /// </summary>
    /// <param name="table">Table to request from.</param>
    /// <returns>The number of columns this table displays.</returns>
    protected abstract int RequestsNumberOfColumns(ACEUITable<T> table);

    /// <summary>
    /// Requests the setup of the cell.
    /// </summary>
    /// <param name="table">Table to request from.</param>
    /// <param name="cell">The cell to setup.</param>
    /// <param name="cellIndex">The index of the cell.</param>
    /// <param name="isVisible">Indicates if the cell is visible or not.</param>
    protected abstract void RequestsSetupCell(ACEUITable<T> table, T cell, ACEIndexPath cellIndex, bool isVisible);

    /// <summary>
    /// Requests if the given cell from the table can be selected - on the given index.
    /// </summary>
    /// <param name="table">Table to request from.</param>
    /// <param name="cellIndex">The index of the cell.</param>
    /// <returns>True if the cell at the given index can be selected, else false.</returns>
    protected virtual bool RequestsCanSelectCell(ACEUITable<T> table, ACEIndexPath cellIndex) { return true; }

    /// <summary>
    /// Called when the given cell is clicked on the given index.
    /// </summary>
    /// <param name="table">The table that was selected.</param>
    /// <param name="cell">The cell that was selected.</param>
    /// <param name="cellIndex">The index of the cell.</param>
    protected virtual void OnCellClicked(ACEUITable<T> table, T cell, ACEIndexPath cellIndex) { }

    /// <summary>
    /// Called when the given cell is selected on the given index.
    /// </summary>
    /// <param name="table">The table that was selected.</param>
    /// <param name="cell">The cell that was selected.</param>
    /// <param name="cellIndex">The index of the cell.</param>
    protected virtual void OnCellSelected(ACEUITable<T> table, T cell, ACEIndexPath cellIndex) { }

    /// <summary>
    /// Called when the given cell is deselected on the given index.
    /// </summary>
    /// <param name="table">The table that was deselected.</param>
    /// <param name="cell">The cell that was deselected.</param>
    /// <param name="cellIndex">The index of the cell.</param>
    protected virtual void OnCellDeselected(ACEUITable<T> table, T cell, ACEIndexPath cellIndex) { }

    /// <summary>
    /// Called when a cell is unloaded for the given table.
    /// </summary>
    /// <param name="table">Table to request from.</param>
    /// <param name="cell">The cell that was unloaded.</param>
    /// <param name="cellIndex">The index of the cell.</param>
    protected virtual void OnCellUnloaded(ACEUITable<T> table, T cell, ACEIndexPath cellIndex) { }

    #endregion
    #endregion
}
