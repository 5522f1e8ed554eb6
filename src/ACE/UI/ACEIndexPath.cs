/// <summary>
/// A cell position in a table: row, column and index (row * columns + column); -1 when unset.
/// </summary>
public struct ACEIndexPath
{
	public int row { get; private set; }
	public int column { get; private set; }
	public int index { get; private set; }

	public bool IsSet { get { return row >= 0 && column >= 0; } }

	public ACEIndexPath(int row, int column, int numberOfColumns) : this()
	{
		Set(row, column, numberOfColumns);
	}

	public void Set(int row, int column, int numberOfColumns)
	{
		this.row = row;
		this.column = column;
		index = (row < 0 || column < 0) ? -1 : row * numberOfColumns + column;
	}
}
