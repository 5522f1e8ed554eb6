using UnityEngine;

/// <summary>
/// The state a grid cell hands to the table cell showing it: where it is and if it is selected.
/// </summary>
public class ACECellState
{
	public ACEIndexPath IndexPath;
	public bool IsSelected;
}

/// <summary>
/// One position of an ACEGrid. Rects are in table space: x grows right, y grows up, so a rect
/// starts at its top-left corner with a negative height.
/// </summary>
public class ACEGridCell
{
	readonly ACECellState m_State = new ACECellState();

	public ACEGridCell(ACEIndexPath indexPath) { m_State.IndexPath = indexPath; }

	public ACECellState State { get { return m_State; } }
	public ACEIndexPath IndexPath { get { return m_State.IndexPath; } }
	public Rect Rect { get; set; }
	public bool IsVisible { get; set; }
	public ACEUITableCell TableCell { get; set; }

	public bool IsSelected
	{
		get { return m_State.IsSelected; }
		set { m_State.IsSelected = value; }
	}
}

/// <summary>
/// Rows and columns of cells with margins between them and paddings around them.
/// </summary>
public class ACEGrid
{
	ACEGridCell[,] m_Cells = new ACEGridCell[0, 0];

	public Vector2 Size { get; private set; }
	public Rect EnclosingRect { get; private set; }

	public ACEGrid() { }

	public ACEGrid(int[] columns, int[] rows, int marginX, int marginY)
	{
		SetupGrid(columns, rows, marginX, marginY, 0, 0, 0, 0);
	}

	public ACEGridCell GetCell(ACEIndexPath index) { return GetCell(index.row, index.column); }

	public ACEGridCell GetCell(int row, int column) { return m_Cells[row, column]; }

	/// <summary>
	/// Lays the cells out from the top-left corner; cells kept from an earlier setup of the same
	/// dimensions keep their state.
	/// </summary>
	public void SetupGrid(int[] columns, int[] rows, int marginX, int marginY, int leftPadding, int rightPadding, int topPadding, int bottomPadding)
	{
		if (m_Cells.GetLength(0) != rows.Length || m_Cells.GetLength(1) != columns.Length)
		{
			m_Cells = new ACEGridCell[rows.Length, columns.Length];
		}

		float y = topPadding;
		float x = leftPadding;
		for (int row = 0; row < rows.Length; row++)
		{
			x = leftPadding;
			for (int column = 0; column < columns.Length; column++)
			{
				if (m_Cells[row, column] == null)
				{
					m_Cells[row, column] = new ACEGridCell(new ACEIndexPath(row, column, columns.Length));
				}
				m_Cells[row, column].Rect = new Rect(x, -y, columns[column], -rows[row]);
				x += columns[column] + marginX;
			}
			y += rows[row] + marginY;
		}

		// the last margin of each axis is not part of the content
		float contentWidth = Mathf.Max(0, x - leftPadding - (columns.Length > 0 ? marginX : 0));
		float contentHeight = Mathf.Max(0, y - topPadding - (rows.Length > 0 ? marginY : 0));
		EnclosingRect = new Rect(leftPadding, -topPadding, contentWidth, -contentHeight);
		Size = new Vector2(leftPadding + contentWidth + rightPadding, topPadding + contentHeight + bottomPadding);
	}
}
