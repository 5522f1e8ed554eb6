/// <summary>
/// Gives objects an Id and makes equality and hashing depend on that Id alone, so two instances
/// with equal Ids match in lists, sets and dictionaries.
/// </summary>
public class PersistableString
{
    private string m_ID = string.Empty;

    public PersistableString()
    {
    }

    /// <summary>
    /// Unique ID for server
    /// </summary>
    /// <value>The server ID.</value>
    public string Id
    {
        get { return m_ID; }
        set { m_ID = value; }
    }

	public override bool Equals(object obj)
	{
		PersistableString otherPersistable = obj as PersistableString;
		if (otherPersistable == null)
		{
			return false;
		}
		return this.Id.Equals(otherPersistable.Id);
	}
	
	public override int GetHashCode()
	{
		return Id.GetHashCode();
	}
}
